using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmCarHEBD.Tests
{
    /// <summary>
    /// The tests share one logged-in KNmCarHE on one host: under Mono, a session that opens
    /// right after others closed is at times never answered, so the class opens few of them.
    /// </summary>
    public class KNmCarHETests : IClassFixture<LoggedInFixture>
    {
        private readonly LoggedInFixture fixture;
        private readonly KNmCarHE server;

        public KNmCarHETests(LoggedInFixture fixture)
        {
            this.fixture = fixture;
            server = fixture.Server;
        }

        [Fact]
        public void ProgramLogin_ReturnsServerCode()
        {
            // A separate session from Connect, so these logins leave the shared fixture's user as
            // it is.
            using (KNmCarHE client = fixture.Connect())
            {
                Object dataOut;
                String error;
                Assert.Equal(0, client.ProgramLogin(new Object[] { "ana" }, out dataOut, out error));
                Assert.Equal(new Object[] { "ana" }, (Object[])dataOut);
                Assert.Equal(1, client.ProgramLogin(new Object[] { "" }, out dataOut, out error));
                Assert.Equal("Usuario no informado", error);
            }
        }

        [Fact]
        public void Set_Appserver_OpensSessionWithoutLogin_FaultBecomesCOMException()
        {
            using (KNmCarHE client = fixture.Connect())
            {
                COMException e = Assert.Throws<COMException>(() => client.AS_GetProviderNames());
                Assert.Equal("Sesión sin ingreso, ejecute ProgramLogin", e.Message);
            }
        }

        [Fact]
        public void AS_ApplyUpdates_ReturnsNullAsDBNull()
        {
            Int32 errorCount;
            Object ownerData = null;
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Clientes", new byte[] { 1, 2 }, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
        }

        [Fact]
        public void AS_GetRecords_NormalizesParams_AndResetsThem()
        {
            Int32 errorCount;
            Int32 recsOut;
            Object ownerData = null;
            Object param = DBNull.Value;
            server.AS_ApplyUpdates("Clientes", new byte[] { 1, 2 }, 0, out errorCount, ref ownerData);
            Assert.Equal(new byte[] { 1, 2 }, server.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref param, ref ownerData));
            Assert.Equal(1, recsOut);
            Assert.Equal("", param);
            param = 5;
            Assert.Null(server.AS_GetRecords("Otros", -1, out recsOut, 0, "", ref param, ref ownerData));
            Assert.Equal(0, recsOut);
            Assert.Equal("", param);
        }

        [Fact]
        public void ProviderRequests_ReachTheProvider()
        {
            Int32 errorCount;
            Object ownerData = null;
            Object param = null;
            server.AS_ApplyUpdates("Clientes", new byte[] { 1 }, 0, out errorCount, ref ownerData);
            Assert.Equal("Clientes", server.AS_GetProviderNames());
            server.AS_Execute("Clientes", "DELETE FROM CLIENTES", ref param, ref ownerData);
            // AS_GetParams gives back the command text that AS_Execute stored for the same
            // provider.
            Assert.Equal("DELETE FROM CLIENTES", server.AS_GetParams("Clientes", ref ownerData));
            Assert.Equal("a,b", server.AS_DataRequest("Clientes", new Object[] { "a", "b" }));
            // DBNull is expected to yield "", while a plain string is expected to throw
            // InvalidCastException as it is, not wrapped in COMException as ProgramLogin does in
            // DataNotArray_ThrowsCOMException.
            Assert.Equal("", server.AS_DataRequest("Clientes", DBNull.Value));
            Assert.Throws<InvalidCastException>(() => server.AS_DataRequest("Clientes", "a"));
            Assert.Equal(7, server.AS_RowRequest("Clientes", 7, 0, ref ownerData));
        }

        [Fact]
        public void Generic_SendsNullAsEmptyString()
        {
            Object dataOut;
            Assert.Equal(2, server.Generic(new Object[] { "a", 1 }, out dataOut));
            Assert.Equal(new Object[] { "a", 1 }, (Object[])dataOut);
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new Object[] { "" }, (Object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsServerClock()
        {
            // The date comes from the server's clock, so a one-minute margin each way allows for
            // the time the call takes.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ProgramAndCompanyCalls_ReachServer()
        {
            Object dataOut;
            server.ActualizarSalidas("NMCAR");
            server.AsignaEmpresa(new Object[] { "01" });
            server.BuscarPathProgramaArreglo(new Object[] { "NMCAR", "NMLIQ" }, "", "U", "ana", out dataOut);
            Assert.Equal(new Object[] { "programas/NMCAR.exe", "programas/NMLIQ.exe" }, (Object[])dataOut);
            Assert.Equal(3, server.GenerarRMT(new Object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL_ReturnsServerResult()
        {
            Object dataOut;
            String error;
            Assert.Equal(1, server.EjecutarSQL(new Object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new Object[] { "SELECT 1" }, (Object[])dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void Procesar_ReturnsServerResult()
        {
            Object dataOut;
            String error;
            Assert.Equal(2, server.Procesar(new Object[] { "NMCAR", 3 }, out dataOut, out error));
            Assert.Equal(new Object[] { "NMCAR", 3 }, (Object[])dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void DataNotArray_ThrowsCOMException()
        {
            Object dataOut;
            String error;
            // The expected text is the message of a plain failed cast from string to Object[], so
            // the check follows the runtime's own wording.
            InvalidCastException cast = Assert.Throws<InvalidCastException>(() => (Object[])(Object)"x");
            // For ProgramLogin the COMException carries only the cast message, whereas for
            // BuscarPathProgramaArreglo it is expected to start with the exception type name
            // followed by two spaces.
            COMException e = Assert.Throws<COMException>(() => server.ProgramLogin("x", out dataOut, out error));
            Assert.Equal(cast.Message, e.Message);
            e = Assert.Throws<COMException>(() => server.BuscarPathProgramaArreglo("x", "", "", "", out dataOut));
            Assert.StartsWith("System.InvalidCastException  ", e.Message);
        }

        [Fact]
        public void Dispose_ClosesChannel()
        {
            // A session of its own from Login, so disposing it leaves open the channel that the
            // other tests share.
            KNmCarHE client = fixture.Login();
            client.Dispose();
            Assert.Throws<COMException>(() => client.BuscarFechaServidor());
        }
    }
}
