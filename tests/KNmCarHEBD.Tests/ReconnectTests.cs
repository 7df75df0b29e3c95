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
        [Fact]
        public void EjecutarSQL_AfterServerRestart_ReplaysLoginAndRetries()
        {
            using (ServerFixture fixture = new ServerFixture())
            using (KNmCarHE server = fixture.Login())
            {
                fixture.Restart();
                Object dataOut;
                String error;
                Assert.Equal(1, server.EjecutarSQL(new Object[] { "SELECT 1" }, out dataOut, out error));
                Assert.Equal(new Object[] { "SELECT 1" }, (Object[])dataOut);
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
                Assert.Equal("System.TimeoutException  El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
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
                Assert.Equal(0, server.ProgramLogin(new Object[] { "ana" }, out dataOut, out error));
                Assert.Equal(0, dataOut);
                Assert.NotEmpty(error);
            }
        }
    }
}
