// Plain stand-in for the application server, which can't be had here. It serves the contract
// AppServerClient.ServiceReference.IAppServerService and computes each answer from what the call
// receives; it runs no SQL and keeps its data in memory.
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.ServiceModel.Description;
using AppServerClient.ServiceReference;

namespace AppServerStub
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class AppServerService : IAppServerService
    {
        // Deltas kept by AS_ApplyUpdates under their provider name, shared by all sessions.
        private static readonly ConcurrentDictionary<string, object> Kept = new ConcurrentDictionary<string, object>();

        private string user;
        private object company;

        /// <summary>
        /// Hosts serviceType, this class or one derived from it, on net.tcp://localhost:{port}/
        /// and opens it.
        /// </summary>
        public static ServiceHost Open(Type serviceType, int port)
        {
            ServiceHost host = new ServiceHost(serviceType);
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/");
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        private void RequireLogin()
        {
            if (this.user == null)
            {
                throw new FaultException("No user has logged in on this session");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(name))
            {
                pDataOUT = null;
                pStError = "Login refused: no user given";
                return 1;
            }
            this.user = name;
            pDataOUT = new object[] { name };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.RequireLogin();
            Kept[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.RequireLogin();
            object records;
            RecsOut = Kept.TryGetValue(ProviderName, out records) ? 1 : 0;
            return records;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.RequireLogin();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            this.RequireLogin();
            return string.Join(",", Kept.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.RequireLogin();
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.RequireLogin();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.RequireLogin();
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.RequireLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            this.RequireLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.RequireLogin();
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("No program code given");
            }
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.RequireLogin();
            pDataOUT = Array.ConvertAll(pArrPrograma, program => (object)(program + pStParams));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.RequireLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.RequireLogin();
            this.company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.RequireLogin();
            if (pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pDataOUT = null;
                pStError = "No SQL statement given";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            this.RequireLogin();
            pDataOut = pDataIn;
            pStError = "";
            return pDataIn.Length;
        }
    }
}
