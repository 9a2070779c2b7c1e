// Plays the desktop client's part. Mono has no COM activation, so the class is created with new
// instead of by its ProgId. Arguments: host, port and user.
using System;
using AppServerClient;

namespace ComCaller
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            AppServerProxy proxy = new AppServerProxy();
            // Host, port and user come from args[0] to args[2]; with fewer arguments, indexing
            // throws before anything is printed.
            proxy.Set_Appserver(args[0], args[1]);
            try
            {
                object dataOut;
                string error;
                // The user goes in a one-element array. A nonzero result means refusal, with the
                // reason in error, and on success dataOut is an object array.
                int login = proxy.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
                if (login != 0)
                {
                    Console.WriteLine("ProgramLogin: " + login + " " + error);
                    return 1;
                }
                Console.WriteLine("ProgramLogin: " + login + " " + ((object[])dataOut)[0]);

                // The provider calls are made through Midas.IAppServer, which the proxy
                // implements.
                Midas.IAppServer server = proxy;
                object ownerData = null;
                int errorCount;
                server.AS_ApplyUpdates("Example", "stored by ComCaller", 0, out errorCount, ref ownerData);
                Console.WriteLine("AS_ApplyUpdates: 'stored by ComCaller', ErrorCount " + errorCount);

                object parameters = DBNull.Value;
                int recsOut;
                // This reads back what AS_ApplyUpdates stored under the same provider name.
                object records = server.AS_GetRecords("Example", -1, out recsOut, 0, null, ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: '" + records + "', RecsOut " + recsOut);
                return 0;
            }
            finally
            {
                // Runs on the early return after a refused login as well, so the proxy is always
                // disposed.
                proxy.Dispose();
            }
        }
    }
}
