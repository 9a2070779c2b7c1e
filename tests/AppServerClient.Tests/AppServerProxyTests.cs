using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServerClient.ServiceReference;
using AppServerStub;
using Xunit;

namespace AppServerClient.Tests
{
    /// <summary>
    /// The stand-in service, recording what AS_GetRecords and AS_DataRequest receive so that a
    /// test can see what reached the server. When DropReply is set, the next AS_ApplyUpdates or
    /// EjecutarSQL runs, then drops the connection instead of replying; Ran counts those runs.
    /// </summary>
    public class RecordingService : AppServerService, IAppServerService
    {
        /// <summary>
        /// These are static because each session gets its own service instance; every AS_GetRecords
        /// or AS_DataRequest call overwrites them.
        /// </summary>
        public static object[] ReceivedParams;
        public static string ReceivedCommandText;
        public static object[] ReceivedData;
        public static bool DropReply;
        public static int Ran;

        /// <summary>
        /// Runs only after the base method has done its work, so Ran counts calls the server
        /// carried out even when the caller never sees the reply.
        /// </summary>
        private static void AfterRun()
        {
            Ran++;
            if (DropReply)
            {
                // Clearing the flag before aborting limits the lost reply to one call. Aborting
                // the session channel keeps the call's effect but loses its reply.
                DropReply = false;
                OperationContext.Current.Channel.Abort();
            }
        }

        /// <summary>
        /// The class names IAppServerService again, and the base methods are not virtual, so these
        /// new methods replace the base ones as the interface implementation the host dispatches
        /// to.
        /// </summary>
        public new object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result = base.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            AfterRun();
            return result;
        }

        public new int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            int result = base.EjecutarSQL(pDataIN, out pDataOUT, out pStError);
            AfterRun();
            return result;
        }

        public new object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ReceivedParams = Params;
            ReceivedCommandText = CommandText;
            return base.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params, ref OwnerData);
        }

        public new object AS_DataRequest(string ProviderName, object[] Data)
        {
            ReceivedData = Data;
            return base.AS_DataRequest(ProviderName, Data);
        }
    }

    /// <summary>
    /// Drives AppServerProxy as the desktop client does, against the stand-in hosted in-process.
    /// </summary>
    public class AppServerProxyTests : IDisposable
    {
        /// <summary>
        /// The text that ends the proxy's COMException message when a reply is lost or the server
        /// is gone; some tests also require two spaces before it.
        /// </summary>
        private const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        private readonly int port;
        private ServiceHost host;

        public AppServerProxyTests()
        {
            // Binding to port 0 lets the system pick a free port. The listener is stopped at once
            // so the host can take that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            this.host = AppServerService.Open(typeof(RecordingService), this.port);
        }

        public void Dispose()
        {
            this.host.Abort();
        }

        private AppServerProxy Connected()
        {
            AppServerProxy proxy = new AppServerProxy();
            proxy.Set_Appserver("localhost", this.port.ToString());
            return proxy;
        }

        private AppServerProxy LoggedIn()
        {
            AppServerProxy proxy = this.Connected();
            Assert.Equal(0, proxy.ProgramLogin(new object[] { "ana" }, out _, out _));
            return proxy;
        }

        private void RestartHost()
        {
            // Reopening on the same port ends every session, so existing proxy channels go stale,
            // while the static delta store keeps its entries.
            this.host.Close();
            this.host = AppServerService.Open(typeof(RecordingService), this.port);
        }

        [Fact]
        public void LogIn()
        {
            AppServerProxy proxy = this.Connected();
            object dataOut;
            string error;
            Assert.Equal(0, proxy.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal(1, proxy.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Login refused: no user given", error);
        }

        [Fact]
        public void ReadRecords()
        {
            Midas.IAppServer server = this.LoggedIn();
            object ownerData = null;
            server.AS_ApplyUpdates("ReadRecords", "row", 0, out _, ref ownerData);
            object parameters = "p";
            int recsOut;
            Assert.Equal("row", server.AS_GetRecords("ReadRecords", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            // A single Params value reaches the server wrapped in a one-element array, and a null
            // CommandText arrives as an empty string. That array then comes back through the ref
            // argument.
            Assert.Equal(new object[] { "p" }, RecordingService.ReceivedParams);
            Assert.Equal("", RecordingService.ReceivedCommandText);
            Assert.Equal(new object[] { "p" }, parameters);
        }

        [Fact]
        public void ApplyUpdates()
        {
            Midas.IAppServer server = this.LoggedIn();
            object ownerData = null;
            int errorCount = -1;
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("ApplyUpdates", new byte[] { 1, 2 }, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            object parameters = DBNull.Value;
            Assert.Equal(new byte[] { 1, 2 }, server.AS_GetRecords("ApplyUpdates", -1, out _, 0, "", ref parameters, ref ownerData));
            // Under Mono a reply lost after the server ran the call fails as a timeout: not resent.
            RecordingService.DropReply = true;
            // Resetting Ran just before the call makes the check below count only this call.
            RecordingService.Ran = 0;
            Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => server.AS_ApplyUpdates("ApplyUpdates", new byte[] { 3 }, 0, out errorCount, ref ownerData)).Message);
            Assert.Equal(1, RecordingService.Ran);
        }

        [Fact]
        public void ProviderCalls()
        {
            Midas.IAppServer server = this.LoggedIn();
            object ownerData = null;
            server.AS_ApplyUpdates("ProviderCalls", "row", 0, out _, ref ownerData);
            Assert.Equal("", server.AS_DataRequest("ProviderCalls", DBNull.Value));
            Assert.Equal(new object[] { "" }, RecordingService.ReceivedData);
            Assert.Equal("a,b", server.AS_DataRequest("ProviderCalls", new object[] { "a", "b" }));
            // The names are split and searched because the store is shared, so other tests'
            // provider names may be listed too.
            Assert.Contains("ProviderCalls", ((string)server.AS_GetProviderNames()).Split(','));
            Assert.Equal("ProviderCalls", server.AS_GetParams("ProviderCalls", ref ownerData));
            Assert.Equal("r1", server.AS_RowRequest("ProviderCalls", "r1", 0, ref ownerData));
            object parameters = "";
            server.AS_Execute("ProviderCalls", "delete", ref parameters, ref ownerData);
            Assert.Equal("delete", ownerData);
        }

        [Fact]
        public void GenericSqlAndProcesar()
        {
            AppServerProxy proxy = this.LoggedIn();
            object dataOut;
            string error;
            Assert.Equal(1, proxy.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            Assert.Equal(2, proxy.Generic(new object[] { "a", 5 }, out dataOut));
            Assert.Equal(new object[] { "a", 5 }, dataOut);
            Assert.Equal(0, proxy.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, dataOut);
            Assert.Equal("", error);
            Assert.Equal(3, proxy.Procesar(new object[] { "x", "y", "z" }, out dataOut, out error));
            Assert.Equal(new object[] { "x", "y", "z" }, dataOut);
            RecordingService.DropReply = true;
            RecordingService.Ran = 0;
            // Unlike the AS_ApplyUpdates case, this message must have two spaces before the
            // inactivity text.
            Assert.EndsWith("  " + Inactivity, Assert.Throws<COMException>(() => proxy.EjecutarSQL(new object[] { "insert" }, out dataOut, out error)).Message);
            Assert.Equal(1, RecordingService.Ran);
        }

        [Fact]
        public void Utilities()
        {
            AppServerProxy proxy = this.LoggedIn();
            Assert.InRange(proxy.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            proxy.ActualizarSalidas("P1");
            object dataOut;
            proxy.BuscarPathProgramaArreglo(new object[] { "a", "b" }, "-x", "T", "U", out dataOut);
            Assert.Equal(new object[] { "a-x", "b-x" }, dataOut);
            Assert.Equal(3, proxy.GenerarRMT(new object[] { 1, 2, 3 }));
            proxy.AsignaEmpresa(new object[] { "E1" });
        }

        [Fact]
        public void Reconnect()
        {
            // Under Mono, the first call on a channel whose server has gone fails as a timeout.
            AppServerProxy proxy = this.LoggedIn();
            object ownerData = null;
            proxy.AS_ApplyUpdates("Reconnect", "kept", 0, out _, ref ownerData);
            this.RestartHost();
            object parameters = "";
            // The new host's session starts with no user, so this call succeeds only if the proxy
            // reconnects and logs in again first; the delta itself survived in the static store.
            Assert.Equal("kept", proxy.AS_GetRecords("Reconnect", -1, out _, 0, "", ref parameters, ref ownerData));
        }

        [Fact]
        public void ServerFaultsReachTheCallerAsComExceptions()
        {
            AppServerProxy proxy = this.Connected();
            object ownerData = null;
            Assert.Equal("No user has logged in on this session", Assert.Throws<COMException>(() => proxy.AS_GetParams("P", ref ownerData)).Message);
            proxy = this.LoggedIn();
            Assert.Equal("No program code given", Assert.Throws<COMException>(() => proxy.ActualizarSalidas("")).Message);
        }

        [Fact]
        public void ServerGone()
        {
            // Under Mono a channel fails as a transport error only on its first call after the
            // server has gone, so each call gets a channel of its own.
            AppServerProxy[] proxies = { this.LoggedIn(), this.LoggedIn(), this.LoggedIn(), this.LoggedIn() };
            // All four proxies logged in before the host closed, so each one's next call is its
            // first since the server went away.
            this.host.Close();
            object dataOut;
            string error;
            // Calls with an error out parameter report the failure there and still return 0, while
            // the two calls below throw COMException instead.
            Assert.Equal(0, proxies[0].ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.False(string.IsNullOrEmpty(error));
            Assert.Equal(0, proxies[1].Procesar(new object[] { "x" }, out dataOut, out error));
            Assert.False(string.IsNullOrEmpty(error));
            Assert.EndsWith("  " + Inactivity, Assert.Throws<COMException>(() => proxies[2].BuscarFechaServidor()).Message);
            Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => proxies[3].Generic(DBNull.Value, out dataOut)).Message);
        }

        [Fact]
        public void CallAfterDisposeFails()
        {
            AppServerProxy proxy = this.LoggedIn();
            proxy.Dispose();
            // Assert.Throws accepts only exactly COMException, so any other exception type from a
            // disposed proxy fails the test.
            Assert.Throws<COMException>(() => proxy.GenerarRMT(new object[] { 1 }));
        }
    }
}
