using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using KEd3pilcServer;
using Xunit;

namespace KEd3pilcBD.Tests
{
    public class KEd3pilcTests
    {
        private static readonly string servidor = "localhost:" + PuertoLibre();
        private static readonly ServiceHost host = ServidorKEd3pilc.Abrir("net.tcp://" + servidor + "/KEd3pilc");

        private static int PuertoLibre()
        {
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            var puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        [Fact]
        public void ProgramLogin_DevuelveLosDatosDelServidorOSuError()
        {
            var kactus = new KEd3pilc();
            kactus.Set_Appserver(servidor, "KEd3pilc");
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana", "secreto" }, out object datos, out string error));
            Assert.Equal(new object[] { "ana" }, (object[])datos);
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "", "secreto" }, out datos, out error));
            Assert.Equal("Usuario o clave vacíos", error);
            kactus.Dispose();
        }
    }
}
