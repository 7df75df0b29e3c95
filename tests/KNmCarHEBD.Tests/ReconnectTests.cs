using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmCarHEBD.Tests
{
    /// <summary>
    /// Each test drops the sessions by restarting its own host on the same port.
    /// </summary>
    public class ReconnectTests
    {
        /// <summary>
        /// The inactivity text that the tests expect at the end of the COMException message after a
        /// drop.
        /// </summary>
        private const String Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        [Fact]
        public void AS_GetRecords_AfterServerRestart_ReplaysLoginAndRetries()
        {
            using (ServerFixture fixture = new ServerFixture())
            using (KNmCarHE server = fixture.Login())
            {
                fixture.Restart();
                Int32 recsOut;
                Object param = DBNull.Value;
                Object ownerData = null;
                Assert.Null(server.AS_GetRecords("Clientes", -1, out recsOut, 0, "", ref param, ref ownerData));
                Assert.Equal(0, recsOut);
            }
        }

        [Fact]
        public void UpdatesAfterTimeout_AreReportedAndNotSentAgain()
        {
            using (ServerFixture fixture = new ServerFixture())
            using (KNmCarHE server = fixture.Login())
            {
                Int32 errorCount;
                Int32 recsOut;
                Object param = DBNull.Value;
                Object ownerData = null;
                Object dataOut;
                String error;
                fixture.Restart();
                COMException e = Assert.Throws<COMException>(() => server.AS_ApplyUpdates("Clientes", new byte[] { 1 }, 0, out errorCount, ref ownerData));
                // Here the type name and the text are expected to be joined with no space, while
                // for EjecutarSQL and BuscarFechaServidor there are two spaces between them.
                Assert.Equal("System.TimeoutException" + Inactividad, e.Message);
                // The channel is rebuilt with the login, and the delta was not applied on it.
                Assert.Null(server.AS_GetRecords("Clientes", -1, out recsOut, 0, "", ref param, ref ownerData));
                fixture.Restart();
                e = Assert.Throws<COMException>(() => server.EjecutarSQL(new Object[] { "UPDATE CLIENTES SET NOMBRE = 'Ana'" }, out dataOut, out error));
                Assert.Equal("System.TimeoutException  " + Inactividad, e.Message);
                Assert.Equal(1, server.EjecutarSQL(new Object[] { "SELECT 1" }, out dataOut, out error));
            }
        }

        [Fact]
        public void Reconnect_AfterRefusedLogin_ThrowsItsErrorText()
        {
            using (ServerFixture fixture = new ServerFixture())
            using (KNmCarHE server = fixture.Login())
            {
                Object dataOut;
                String error;
                // This refused login is the one the reconnect after the restart is expected to
                // replay, so the refusal text is expected as the exception message.
                Assert.Equal(1, server.ProgramLogin(new Object[] { "" }, out dataOut, out error));
                fixture.Restart();
                COMException e = Assert.Throws<COMException>(() => server.EjecutarSQL(new Object[] { "SELECT 1" }, out dataOut, out error));
                Assert.Equal("Usuario no informado", e.Message);
            }
        }

        [Fact]
        public void BuscarFechaServidor_AfterDrop_ReportsInactivity()
        {
            using (ServerFixture fixture = new ServerFixture())
            using (KNmCarHE server = fixture.Login())
            {
                fixture.Restart();
                COMException e = Assert.Throws<COMException>(() => server.BuscarFechaServidor());
                Assert.Equal("System.TimeoutException  " + Inactividad, e.Message);
            }
        }

        [Fact]
        public void ProgramLogin_AfterDrop_ReturnsZeroAndTheMessage()
        {
            using (ServerFixture fixture = new ServerFixture())
            using (KNmCarHE server = fixture.Login())
            {
                fixture.Restart();
                Object dataOut;
                String error;
                // After the drop, ProgramLogin is expected to return 0 with dataOut 0 instead of
                // the echoed array, and to give a non-empty error text rather than throw.
                Assert.Equal(0, server.ProgramLogin(new Object[] { "ana" }, out dataOut, out error));
                Assert.Equal(0, dataOut);
                Assert.NotEmpty(error);
            }
        }
    }
}
