/*
 * xUnit tests that run a KEd3pilc client against ServidorKEd3pilc over net.tcp on a free loopback
 * port. One host, opened in the static initializer, serves every test except the session-loss
 * test, which opens its own host so it can abort and reopen it. Most tests log in through Conectar
 * and then check a call's result against what the server computes from its input. Server faults
 * are expected to reach the caller as COMException with the fault text. Providers and processes
 * live in the server's static collections and are shared by all sessions, while user and company
 * belong to one session.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KEd3pilcServer;
using Xunit;

namespace KEd3pilcBD.Tests
{
    public class KEd3pilcTests
    {
        /// <summary>
        /// Static field initializers run in textual order, so this address is set before host uses
        /// it.
        /// </summary>
        private static readonly string servidor = "localhost:" + PuertoLibre();
        private static readonly ServiceHost host = ServidorKEd3pilc.Abrir("net.tcp://" + servidor + "/KEd3pilc");

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused loopback port, which is read back and
        /// released so a host can bind it next.
        /// </summary>
        private static int PuertoLibre()
        {
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            var puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        /// <summary>
        /// The login result is ignored; the server keeps the user per session, and that user comes
        /// back as "ana" in later outputs such as Generic's.
        /// </summary>
        private static KEd3pilc Conectar(string direccion)
        {
            var kactus = new KEd3pilc();
            kactus.Set_Appserver(direccion, "KEd3pilc");
            kactus.ProgramLogin(new object[] { "ana", "secreto" }, out object datos, out string error);
            return kactus;
        }

        [Fact]
        public void ProgramLogin_DevuelveLosDatosDelServidorOSuError()
        {
            var kactus = new KEd3pilc();
            kactus.Set_Appserver(servidor, "KEd3pilc");
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana", "secreto" }, out object datos, out string error));
            Assert.Equal(new object[] { "ana" }, (object[])datos);
            // An empty user name makes the server return 1 with its own message, which the client
            // is expected to pass through unchanged.
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "", "secreto" }, out datos, out error));
            Assert.Equal("Usuario o clave vacíos", error);
            kactus.Dispose();
        }

        [Fact]
        public void AS_GetRecords_DevuelveLasFilasConParamsDBNullValorOArreglo()
        {
            using (var kactus = Conectar(servidor))
            {
                object owner = null;
                // Each AS_ApplyUpdates appends its delta to the server's list for that provider,
                // so reading the provider back returns the rows in insert order.
                kactus.AS_ApplyUpdates("clientes", "c1", 0, out int errores, ref owner);
                kactus.AS_ApplyUpdates("clientes", "c2", 0, out errores, ref owner);
                object parametros = DBNull.Value;
                // A count of -1 makes the server take every row, joined by newlines, which gives
                // c1\nc2 and 2 rows.
                Assert.Equal("c1\nc2", kactus.AS_GetRecords("clientes", -1, out int filas, 0, null, ref parametros, ref owner));
                Assert.Equal(2, filas);
                parametros = 7;
                // Count 1 takes only c1, and the test expects the integer params to come back as
                // an empty string.
                Assert.Equal("c1", kactus.AS_GetRecords("clientes", 1, out filas, 0, "", ref parametros, ref owner));
                Assert.Equal(1, filas);
                Assert.Equal("", parametros);
                parametros = new object[] { "a", 1 };
                Assert.Equal("c1\nc2", kactus.AS_GetRecords("clientes", -1, out filas, 0, "", ref parametros, ref owner));
                Assert.Contains("clientes", ((string)kactus.AS_GetProviderNames()).Split(','));
                // AS_GetParams on the server returns how many deltas the provider holds, here the
                // two applied above.
                Assert.Equal(2, kactus.AS_GetParams("clientes", ref owner));
                Assert.Equal("fila", kactus.AS_RowRequest("clientes", "fila", 0, ref owner));
                // The server joins Data with commas, so DBNull.Value is expected to arrive as
                // input that joins to an empty string.
                Assert.Equal("", kactus.AS_DataRequest("clientes", DBNull.Value));
                Assert.Equal("a,b", kactus.AS_DataRequest("clientes", new object[] { "a", "b" }));
            }
        }

        [Fact]
        public void AS_ApplyUpdatesYAS_Execute_DevuelvenLaRespuestaDelServidor()
        {
            using (var kactus = Conectar(servidor))
            {
                object owner = null, parametros = null;
                // The server returns null here, and the client is expected to hand that back as
                // DBNull.Value.
                Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("pedidos", "p1", 0, out int errores, ref owner));
                Assert.Equal(0, errores);
                kactus.AS_Execute("pedidos", "DELETE FROM pedidos", ref parametros, ref owner);
                // The server writes the command text into OwnerData, and the test expects the ref
                // argument to carry it back.
                Assert.Equal("DELETE FROM pedidos", owner);
            }
        }

        [Fact]
        public void Generic_EnviaLaEntradaOUnVacioSiEsDBNull()
        {
            using (var kactus = Conectar(servidor))
            {
                // The server puts user and company in front of the input and returns the input
                // length; with no company assigned in this session, the output is {"ana", null,
                // "x", 3} and the result is 2.
                Assert.Equal(2, kactus.Generic(new object[] { "x", 3 }, out object salida));
                Assert.Equal(new object[] { "ana", null, "x", 3 }, (object[])salida);
                // DBNull.Value is expected to be sent as one empty string, which gives a count of
                // 1.
                Assert.Equal(1, kactus.Generic(DBNull.Value, out salida));
                Assert.Equal(new object[] { "ana", null, "" }, (object[])salida);
            }
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            // Client and server run on one machine, and the server answers with DateTime.Now, so a
            // one-minute window either way is enough.
            using (var kactus = Conectar(servidor))
                Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_RegistraLaSalidaOLanzaElFallo()
        {
            using (var kactus = Conectar(servidor))
            {
                kactus.ActualizarSalidas("NOM001");
                // An empty code makes the server throw a FaultException, which is expected here as
                // a COMException with the same text.
                Assert.Equal("Código de programa vacío", Assert.Throws<COMException>(() => kactus.ActualizarSalidas("")).Message);
            }
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveUnaRutaPorPrograma()
        {
            using (var kactus = Conectar(servidor))
            {
                // The server builds user/program.exe params for each program, so two programs give
                // two paths.
                kactus.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "-x", "A", "ana", out object rutas);
                Assert.Equal(new object[] { "ana/NOM001.exe -x", "ana/NOM002.exe -x" }, (object[])rutas);
            }
        }

        [Fact]
        public void GenerarRMT_DevuelveLaRespuestaDelServidor()
        {
            // The server answers with the number of input elements, which is three here.
            using (var kactus = Conectar(servidor))
                Assert.Equal(3, kactus.GenerarRMT(new object[] { 2026, 12, "RMT" }));
        }

        [Fact]
        public void AsignaEmpresa_LlegaAEjecutarSQLYUnaSentenciaVaciaDevuelveElError()
        {
            using (var kactus = Conectar(servidor))
            {
                // The company is kept in this session's server instance and comes back as the
                // first element of EjecutarSQL's output.
                kactus.AsignaEmpresa(new object[] { "EMP1" });
                Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out object salida, out string error));
                Assert.Equal(new object[] { "EMP1", "SELECT 1" }, (object[])salida);
                Assert.Equal(1, kactus.EjecutarSQL(new object[] { "" }, out salida, out error));
                Assert.Equal("Sentencia SQL vacía", error);
            }
        }

        [Fact]
        public void Procesar_YProgreso_AvanzanHasta100()
        {
            using (var kactus = Conectar(servidor))
            {
                Assert.Equal(0, kactus.Procesar(new object[] { "nomina" }, out object salida, out string error));
                Assert.Equal(new object[] { "nomina" }, (object[])salida);
                // Each Progreso call adds 50 to the shared counter and caps it at 100, so the
                // counter goes from 0 to 50, then to 100, then stays at min(100, 150) = 100.
                foreach (var porcentaje in new[] { 50, 100, 100 })
                {
                    Assert.Equal(0, kactus.Progreso(new object[] { "nomina" }, out salida, out error));
                    Assert.Equal(new object[] { "nomina", porcentaje }, (object[])salida);
                }
            }
        }

        [Fact]
        public void FallosDelServidor_LleganComoCOMExceptionConSuTexto()
        {
            using (var kactus = Conectar(servidor))
            {
                Assert.Equal("Empresa vacía", Assert.Throws<COMException>(() => kactus.AsignaEmpresa(new object[] { "" })).Message);
                object owner = null, parametros = DBNull.Value;
                // No delta was ever applied to "nadie", so the server's provider lookup faults.
                Assert.Equal("Proveedor desconocido: nadie", Assert.Throws<COMException>(() => kactus.AS_GetRecords("nadie", -1, out int filas, 0, "", ref parametros, ref owner)).Message);
            }
        }

        [Fact]
        public void TrasPerderLaSesion_InformaElFalloOIniciaSesionDeNuevoSinReenviarEscrituras()
        {
            // This test uses its own host on its own port, so aborting it leaves the shared host
            // untouched.
            var direccion = "localhost:" + PuertoLibre();
            var otro = ServidorKEd3pilc.Abrir("net.tcp://" + direccion + "/KEd3pilc");
            // Abort drops the open sessions, and the new host serves the same class. The static
            // process and provider data survive, while per-session user and company are lost.
            Action reabrir = () => { otro.Abort(); otro = ServidorKEd3pilc.Abrir("net.tcp://" + direccion + "/KEd3pilc"); };
            using (var kactus = Conectar(direccion))
            {
                kactus.AsignaEmpresa(new object[] { "EMP2" });
                kactus.Procesar(new object[] { "cierre" }, out object salida, out string error);
                reabrir();
                // The test expects the client to recover from the dropped session for Progreso;
                // because processes are static, cierre is still known and moves from 0 to 50.
                Assert.Equal(0, kactus.Progreso(new object[] { "cierre" }, out salida, out error));
                Assert.Equal(new object[] { "cierre", 50 }, (object[])salida);
                reabrir();
                object owner = null;
                // After the drop, AS_ApplyUpdates is expected to fail with a COMException rather
                // than be sent again.
                Assert.Throws<COMException>(() => kactus.AS_ApplyUpdates("cierres", "c1", 0, out int errores, ref owner));
                reabrir();
                // EjecutarSQL also reports the failure once. The next call runs on a new session
                // where EMP2 is gone, so the company element is null.
                Assert.Throws<COMException>(() => kactus.EjecutarSQL(new object[] { "SELECT 2" }, out salida, out error));
                Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 2" }, out salida, out error));
                Assert.Equal(new object[] { null, "SELECT 2" }, (object[])salida);
                var segundo = Conectar(direccion);
                reabrir();
                // The server's Procesar always returns 0, and its ProgramLogin returns 1 only for
                // empty credentials. Both 1s here are therefore expected from the clients after
                // the drop.
                Assert.Equal(1, kactus.Procesar(new object[] { "otro" }, out salida, out error));
                Assert.Equal(1, segundo.ProgramLogin(new object[] { "ana", "secreto" }, out object datos, out error));
            }
            // Closes the host opened for this test.
            otro.Close();
        }

        [Fact]
        public void Dispose_CierraLaSesion()
        {
            var kactus = Conectar(servidor);
            // After Dispose, the test expects any call to fail with a COMException.
            kactus.Dispose();
            Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
        }
    }
}
