/*
 * Lets COM callers use a session-based WCF application server. Each data and utility method
 * forwards its call to the one channel held in com. Along the way it turns COM variants and DBNull
 * into the object[] shapes the contract expects, and turns service failures into COMException.
 * Set_Appserver has to be called before anything else, because com starts null; it also stores the
 * host and port. ProgramLogin keeps its input so that InicializaServer can rebuild the channel,
 * log in again, and let a method retry once after a CommunicationException. ProgramLogin and
 * Procesar report communication failures and timeouts through their out parameters and a return of
 * 0, while the other methods throw.
 */
using System;

namespace AppServerClient
{
    /// <summary>
    /// Interface defining the methods and properties for AppServerProxy functionality.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("0E669E86-0106-4E15-B16F-82A9B7F1BA7D")]
    public interface IAppServerProxy
    {
        /// <summary>
        /// Sets the application server connection values.
        /// </summary>
        void Set_Appserver(string host, string port);

        /// <summary>
        /// Logs in a program and retrieves session data.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Executes a generic program command with input/output data.
        /// </summary>
        int Generic(object pDataIN, out object pDataOUT);

        /// <summary>
        /// Gets the server's current date and time.
        /// </summary>
        DateTime BuscarFechaServidor();

        /// <summary>
        /// Updates program exits on the server.
        /// </summary>
        void ActualizarSalidas(string pStCodProg);

        /// <summary>
        /// Finds program paths for an array of programs.
        /// </summary>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        /// <summary>
        /// Generates RMT on the server.
        /// </summary>
        int GenerarRMT(object pDataIN);

        /// <summary>
        /// Assigns a company to the current program session.
        /// </summary>
        void AsignaEmpresa(object pDataIN);

        /// <summary>
        /// Executes SQL query with specified parameters.
        /// </summary>
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        /// <summary>
        /// Processes a request on the server and returns its result.
        /// </summary>
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
    }

    /// <summary>
    /// Main class implementing AppServerProxy functionality with COM interop support.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("A6DD8C2F-E197-4EDF-BB41-328C3B599DF0")]
    [System.Runtime.InteropServices.ProgId("KNmCpblaBD.KNmCpbla")]
    public class AppServerProxy : IAppServerProxy, Midas.IAppServer, IDisposable
    {
        // WCF service client instance
        private AppServerClient.ServiceReference.IAppServerService com;
        /// <summary>
        /// Text added after an exception's type name when a communication failure or timeout
        /// becomes a COMException. It tells the user the inactivity period was exceeded and asks
        /// them to sign in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        // Stored login data for automatic re-login
        private object g_data_in;
        /// <summary>
        /// Receives the output of the automatic re-login in InicializaServer; no other member reads
        /// it.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Filled by the re-login; when that login returns 1, this text becomes the COMException
        /// message.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Last endpoint given to Set_Appserver. InicializaServer passes host and port back to it
        /// to build a new channel for the same server.
        /// </summary>
        private string g_host;
        private string g_port;

        /// <summary>
        /// Initializes a new instance of the AppServerProxy class.
        /// </summary>
        public AppServerProxy()
        {
        }

        #region Private Methods

        /// <summary>
        /// Initializes server connection parameters and performs program login.
        /// </summary>
        private void InicializaServer()
        {
            // Builds a fresh channel for the stored endpoint, which aborts the old one. It then
            // replays the input of the last ProgramLogin, so the new session is logged in before
            // the caller retries its operation.
            this.Set_Appserver(this.g_host, this.g_port);
            // Only a return of 1 counts as a failed re-login. ProgramLogin returns 0 on
            // communication errors and timeouts, so those cases do not throw here, and the caller
            // goes on to its retry on the new channel.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                // The server's login error text becomes the COMException message. The caller's
                // operation is then not retried, because this throw leaves its catch block.
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        #endregion

        #region Public Methods - Server Connection

        /// <summary>
        /// Sets the WCF service endpoint configuration.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            // Stored before the channel is built, so InicializaServer can recreate a channel for
            // this endpoint later.
            this.g_host = host;
            this.g_port = port;
            // Aborts the previous channel, which after a failure is faulted or dead, before it is
            // replaced. Dispose closes the newest one.
            if (this.com != null)
            {
                ((System.ServiceModel.IClientChannel)this.com).Abort();
            }
            // The proxy taken from ServiceWrapper.Channel is used by every forwarding method. It
            // is cast to IClientChannel whenever Abort, Close or State is needed.
            this.com = new KactusDiscovery.ServiceWrapper<AppServerClient.ServiceReference.IAppServerService>(host, port).Channel;
        }

        /// <summary>
        /// Handles channel faulted event.
        /// </summary>
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the WCF service connection properly.
        /// </summary>
        public void Dispose()
        {
            // Does nothing if Set_Appserver was never called. A faulted WCF channel throws on
            // Close, so it is aborted instead; any other state is closed normally, which ends the
            // server session.
            if (this.com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }

        #endregion

        #region Public Methods - Authentication

        /// <summary>
        /// Performs program login authentication on the server.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the call, so even a login that fails leaves this input as the one
                // InicializaServer replays later.
                this.g_data_in = p_data_in;
                object[] aux_p_data_out;
                // The COM caller passes a variant that must hold an array. Any other type makes
                // the cast throw InvalidCastException, which the last catch turns into a
                // COMException.
                int result = this.com.ProgramLogin((object[])p_data_in, out aux_p_data_out, out p_txtError);
                // The contract's out object[] is received into a local first, because an out
                // object parameter cannot be passed where out object[] is expected.
                p_data_out = aux_p_data_out;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // above the CommunicationException one in this method and the others. The server's
                // fault message is passed on without change.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication failures are reported rather than thrown. p_data_out becomes the
                // boxed integer 0, p_txtError gets the exception message, and the method returns
                // 0.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                // A timeout is handled like a communication failure: output 0, the message goes to
                // p_txtError, and the method returns 0.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.Exception ex)
            {
                // Any other failure, such as a bad cast of p_data_in, becomes a COMException that
                // carries only the message.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        #endregion

        #region Public Methods - Data Operations

        /// <summary>
        /// Executes a generic program command with input/output data.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] aux;
            
            // A COM null variant arrives as DBNull. It is replaced with a one-element array
            // holding an empty string, so the contract always receives an array.
            if (pDataIN is System.DBNull)
            {
                aux = new object[1];
                aux[0] = "";
            }
            else
            {
                // This cast runs before the try, so a value that is not an array escapes as an
                // InvalidCastException rather than a COMException.
                aux = (object[])pDataIN;
            }

            try
            {
                object[] aux_p_data_out;
                int result = this.com.Generic(aux, out aux_p_data_out);
                pDataOUT = aux_p_data_out;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Generic never retries. The message is the exception type name joined directly to
                // the inactivity text with no separator, for example
                // "System.ServiceModel.CommunicationException" followed at once by that sentence.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (System.Exception ex)
            {
                // Unexpected failures keep their type name in front of their own message, so the
                // COM caller can tell what kind of exception it was.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Performs database updates (insert, update, delete) on the server.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // Declared outside the try so the retry branch can assign it too.
            object result;
            
            try
            {
                result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reply is returned as DBNull.Value, which COM receives as a null variant
                // instead of an empty object reference.
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // After a communication failure, the method re-logs in and sends the same delta
                // once more. An exception from InicializaServer or from this second call is not
                // caught by the clauses below and reaches the caller unwrapped.
                this.InicializaServer();
                result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (TimeoutException ex)
            {
                // A timeout is not retried: the server may already have applied the delta.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Retrieves records from the server based on provider name and count.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            
            // DBNull Params become an empty string, which the next step wraps into a one-element
            // array.
            if (Params is System.DBNull)
            {
                Params = "";
            }

            object[] _Params;
            // A Params value that is already an object[] is sent unchanged. Anything else,
            // including the empty string from above, is wrapped, so a single integer 5 is sent as
            // { 5 }.
            object[] Params_atr = Params as object[];
            if (Params_atr != null)
            {
                _Params = Params_atr;
            }
            else
            {
                _Params = new object[1];
                _Params[0] = Params;
            }

            object result = null;
            
            try
            {
                // _Params is passed by ref, so the service can write values back into it.
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                // After a successful call, Params holds the values the service wrote back.
                Params = _Params;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                // The retry also copies the values written back into Params. If it fails, Params
                // keeps the caller's value or the DBNull replacement, since this assignment never
                // runs.
                Params = _Params;
                return result;
            }
            catch (TimeoutException)
            {
                // Unlike the other AS_ methods, a timeout here also leads to a re-login and one
                // more call.
                this.InicializaServer();
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = _Params;
                return result;
            }
            catch (System.Exception ex)
            {
                // This also catches a NullReferenceException when Set_Appserver was never called,
                // because com is still null.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Retrieves data from the server based on provider name and data array.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] aux;
            
            // Same DBNull handling as Generic. The cast below is also outside the try, so an
            // argument that is not an array raises InvalidCastException directly.
            if (!(Data is System.DBNull))
            {
                aux = (object[])Data;
            }
            else
            {
                aux = new object[1];
                aux[0] = "";
            }

            try
            {
                return this.com.AS_DataRequest(ProviderName, aux);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Retried once on the rebuilt, logged-in channel. The reply is returned as it
                // comes, with no conversion of null to DBNull.
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, aux);
            }
            catch (TimeoutException ex)
            {
                // Timeouts are not retried here; they become a COMException with the inactivity
                // text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Gets a list of all registered provider names on the server.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reading the provider list is repeated once after re-login when the channel has
                // failed.
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Gets parameters for a specific provider on the server.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry passes OwnerData by ref, so on success the caller sees whatever the
                // second call wrote into it.
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Executes a row request with specific request type on the server.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same single retry after re-login as the other AS_ reads. A timeout still throws
                // without retrying.
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Executes a command on the server with no return value required.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Unlike the other AS_ methods, a communication failure here is neither retried
                // nor given the inactivity text; only its own message is passed on.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region Public Methods - Utilities

        /// <summary>
        /// Gets the server's current date and time.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Methods from here on put two spaces between the exception type name and the text
                // in their COMException messages.
                return this.com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Server time is never retried. A lost channel becomes a COMException, and the
                // next call uses the same channel until Set_Appserver or a retrying method
                // replaces it.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Updates program exits on the server.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // pStCodProg is sent as is, including null. Failures are translated but not
                // retried.
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Finds program paths for an array of programs.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] aux_p_data_out;
                
                // Here the cast sits inside the try, so an argument that is not an array becomes a
                // COMException whose message starts with InvalidCastException's type name.
                this.com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out aux_p_data_out);
                // pDataOUT is assigned only after the call succeeds; every failure path throws
                // instead.
                pDataOUT = aux_p_data_out;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Generates RMT on the server.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The integer returned by the service is passed through unchanged. The cast inside
                // the try means a bad argument is reported as a COMException.
                return this.com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Assigns a company to the current program session.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Nothing is returned. A failure reaches the caller only as a COMException and is
                // never retried.
                this.com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Executes SQL query with specified parameters.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] aux_p_data_out;
                
                // pStError is filled by the service on success. This method keeps no copy of the
                // SQL input for later reuse.
                int result = this.com.EjecutarSQL((object[])pDataIN, out aux_p_data_out, out pStError);
                pDataOUT = aux_p_data_out;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // After a communication failure, the method re-logs in and runs the same input
                // once more on the new channel. Failures inside this branch reach the caller
                // unwrapped.
                this.InicializaServer();
                object[] aux_p_data_out;
                int result = this.com.EjecutarSQL((object[])pDataIN, out aux_p_data_out, out pStError);
                pDataOUT = aux_p_data_out;
                return result;
            }
            catch (TimeoutException ex)
            {
                // A timeout is not retried: the statement may already have run on the server.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Processes a request on the server and returns its result.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] aux_p_data_out;
                
                // Procesar never retries and never re-logs in.
                int result = this.com.Procesar((object[])pDataIn, out aux_p_data_out, out pStError);
                pDataOut = aux_p_data_out;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Like ProgramLogin, communication failures and timeouts are returned rather than
                // thrown: pDataOut is 0, pStError holds the message, and the method returns 0, so
                // callers must check the return value.
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (System.Exception ex)
            {
                // A bad cast of pDataIn or a null channel ends up here as a COMException.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion
    }
}
