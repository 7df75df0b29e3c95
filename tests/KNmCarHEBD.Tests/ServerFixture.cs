using System;
using KNmCarHEBD;
using Xunit;

// Mono's WCF is not safe for hosts opened on several threads at once: parallel test classes
// made ServiceHost.Open throw.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmCarHEBD.Tests
{
    /// <summary>
    /// Hosts the stand-in application server in-process on a free port of this machine.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public readonly String Port;
        public System.ServiceModel.ServiceHost Host;

        public ServerFixture()
        {
            System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            Port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Host = AppServer.KNmCarHEService.Open(Int32.Parse(Port));
        }

        public KNmCarHE Connect()
        {
            // Under Mono, channels finalized while a new session opens can leave that session
            // waiting forever, so finalizers run first.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            KNmCarHE server = new KNmCarHE();
            server.Set_Appserver("localhost", Port);
            return server;
        }

        public KNmCarHE Login()
        {
            KNmCarHE server = Connect();
            Object dataOut;
            String error;
            Assert.Equal(0, server.ProgramLogin(new Object[] { "ana" }, out dataOut, out error));
            return server;
        }

        public void Restart()
        {
            Host.Close();
            Host = AppServer.KNmCarHEService.Open(Int32.Parse(Port));
        }

        public void Dispose()
        {
            Host.Close();
        }
    }

    public class LoggedInFixture : ServerFixture
    {
        public readonly KNmCarHE Server;

        public LoggedInFixture()
        {
            Server = Login();
        }
    }
}
