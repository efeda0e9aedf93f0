/*
 * Runs KGnPakac end to end against the KactusServer host. The constructor hosts it on a free
 * loopback port and points a new KGnPakac at it, and Dispose tears both down; xUnit builds a fresh
 * instance for each test. Helpers log in as ana and build or read packets of UTF-8 text, one
 * record a line, as the server does. Reiniciar replaces the host on the same port, which drops
 * every server session. Providers live in a static dictionary on the server, so they outlast
 * restarts and tests, and each test uses its own provider name.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using Xunit;

namespace KGnPakacBD.Tests
{
    // Each test drives KGnPakac as the COM client does: Set_Appserver -> ServiceWrapper -> net.tcp ->
    // the stand-in application server, hosted in this process on a free loopback port.
    public class KGnPakacTests : IDisposable
    {
        /// <summary>
        /// Kept so that Reiniciar can reopen the host at the very address KGnPakac was pointed to.
        /// </summary>
        readonly int puerto;
        ServiceHost servidor;
        readonly KGnPakac kactus = new KGnPakac();

        public KGnPakacTests()
        {
            // Port 0 lets the system pick a free port. The listener is stopped only to release
            // that port before the host binds the same number.
            TcpListener buscador = new TcpListener(IPAddress.Loopback, 0);
            buscador.Start();
            puerto = ((IPEndPoint)buscador.LocalEndpoint).Port;
            buscador.Stop();
            // The host listens at path KGnPakacWCF, the name ServiceWrapper derives from
            // IKGnPakacWCF by dropping its first letter.
            servidor = KactusServer.Program.Iniciar(puerto);
            kactus.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            kactus.Dispose();
            // Abort drops the host and its open sessions without waiting for them to close.
            servidor.Abort();
        }

        int Ingresar(string clave, out object datos, out string error)
        {
            return kactus.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
        }

        void Ingresar()
        {
            object datos;
            string error;
            Assert.Equal(0, Ingresar("secreto", out datos, out error));
        }

        static byte[] Paquete(params string[] registros)
        {
            return Encoding.UTF8.GetBytes(string.Join("\n", registros));
        }

        static string Texto(object paquete)
        {
            return Encoding.UTF8.GetString((byte[])paquete);
        }

        object Registros(string proveedor, object parametros)
        {
            int recsOut;
            object ownerData = null;
            return kactus.AS_GetRecords(proveedor, -1, out recsOut, 0, null, ref parametros, ref ownerData);
        }

        [Fact]
        public void ProgramLogin_DevuelveElUsuarioOElErrorDeClaveVacia()
        {
            object datos;
            string error;
            // The server refuses an empty password, returning 1 with its message in error.
            Assert.Equal(1, Ingresar("", out datos, out error));
            Assert.Equal("Usuario o clave vacios", error);

            Assert.Equal(0, Ingresar("secreto", out datos, out error));
            Assert.Equal(new object[] { "ana" }, (object[])datos);

            // A login that cannot reach the server is a failure, not a success.
            Reiniciar();
            Assert.Equal(1, Ingresar("secreto", out datos, out error));
            Assert.NotEqual("", error);
        }

        [Fact]
        public void AsignaEmpresa_LlegaAGeneric()
        {
            Ingresar();
            kactus.AsignaEmpresa(new object[] { "01" });
            object datos;
            // Generic returns the count of items sent, here 2. The server puts the session's user
            // and company ahead of those items.
            Assert.Equal(2, kactus.Generic(new object[] { "a", 7 }, out datos));
            Assert.Equal(new object[] { "ana", "01", "a", 7 }, (object[])datos);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            // Host and test share one clock, so the date must fall within a minute either way.
            Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_YActualizarSalidas()
        {
            object rutas;
            kactus.BuscarPathProgramaArreglo(new object[] { "NOMINA", "PERSONAL" }, "", "A", "ana", out rutas);
            // Each path is \Kactus\ plus the user code, a backslash, the program name and .exe.
            // The params and user type play no part.
            Assert.Equal(new object[] { "\\Kactus\\ana\\NOMINA.exe", "\\Kactus\\ana\\PERSONAL.exe" }, (object[])rutas);
            // Passes as long as the server raises no fault, which it does only for an empty
            // program code.
            kactus.ActualizarSalidas("NOMINA");
        }

        [Fact]
        public void GenerarRMT_DevuelveCuantosGenero()
        {
            Assert.Equal(3, kactus.GenerarRMT(new object[] { "r1", "r2", "r3" }));
        }

        [Fact]
        public void EjecutarSQL_DevuelveLaSentenciaYLaEmpresaOElError()
        {
            // There is no login here, so only the session's company is echoed back beside the
            // statement.
            kactus.AsignaEmpresa(new object[] { "02" });
            object datos;
            string error;
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 1", "02" }, (object[])datos);

            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("La sentencia SQL esta vacia", error);
        }

        [Fact]
        public void Proveedores_GuardanYDevuelvenLosRegistros()
        {
            int errores;
            object ownerData = null;
            // The server's null result is expected back as DBNull.Value, with no errors for the
            // three records.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("Empleados", Paquete("1;Ana", "2;Luis", "3;Eva"), -1, out errores, ref ownerData));
            Assert.Equal(0, errores);

            // Params as DBNull and as an array both reach the server.
            Assert.Equal("1;Ana\n2;Luis\n3;Eva", Texto(Registros("Empleados", DBNull.Value)));
            Assert.Equal("1;Ana\n2;Luis\n3;Eva", Texto(Registros("Empleados", new object[] { "p" })));
            int recsOut;
            object parametros = DBNull.Value;
            // Count 1 keeps only the first record, and recsOut reports 1.
            Assert.Equal("1;Ana", Texto(kactus.AS_GetRecords("Empleados", 1, out recsOut, 0, "", ref parametros, ref ownerData)));
            Assert.Equal(1, recsOut);

            Assert.Contains("Empleados", ((string)kactus.AS_GetProviderNames()).Split(','));
            // The answer is the number of records the provider holds, here 3.
            Assert.Equal(3, kactus.AS_GetParams("Empleados", ref ownerData));
            Assert.Equal("2;Luis", Texto(kactus.AS_DataRequest("Empleados", new object[] { "Luis" })));
            // DBNull as Data still reaches the server and gives back every record.
            Assert.Equal("1;Ana\n2;Luis\n3;Eva", Texto(kactus.AS_DataRequest("Empleados", DBNull.Value)));
            Assert.Equal("3;Eva", Texto(kactus.AS_RowRequest("Empleados", Paquete("3;Eva"), 0, ref ownerData)));
            parametros = null;
            // Counts records that contain lowercase a: "1;Ana" and "3;Eva" match and "2;Luis" does
            // not, so Params comes back as 2.
            kactus.AS_Execute("Empleados", "a", ref parametros, ref ownerData);
            Assert.Equal(2, parametros);
        }

        [Fact]
        public void FallasDelServidor_LleganComoCOMExceptionConSuTexto()
        {
            // The text of the server's FaultException is expected inside the COMException message.
            COMException ex = Assert.Throws<COMException>(() => kactus.ActualizarSalidas(""));
            Assert.Contains("El codigo del programa esta vacio", ex.Message);
            ex = Assert.Throws<COMException>(() => Registros("NoExiste", DBNull.Value));
            Assert.Contains("El proveedor NoExiste no existe", ex.Message);
        }

        void Reiniciar()
        {
            // A new host on the same port loses each session's user and company. Providers stay,
            // being static.
            servidor.Close();
            servidor = KactusServer.Program.Iniciar(puerto);
        }

        [Fact]
        public void Reconexion_CreaOtroCanalEIngresaDeNuevo()
        {
            Ingresar();
            kactus.AsignaEmpresa(new object[] { "01" });
            int errores;
            object ownerData = null;
            kactus.AS_ApplyUpdates("Reconexion", Paquete("1;Ana"), -1, out errores, ref ownerData);

            Reiniciar();
            // The record survives the restart because providers are static, and this call succeeds
            // on a new channel.
            Assert.Equal("1;Ana", Texto(Registros("Reconexion", DBNull.Value)));

            // After a timeout the server may already have applied the call: the caller hears of it, the call is
            // not sent again, and the next call runs on the new session.
            Reiniciar();
            // The first call after a restart fails with the timeout, and the read that follows
            // shows "2;Luis" was never stored.
            COMException ex = Assert.Throws<COMException>(() => kactus.AS_ApplyUpdates("Reconexion", Paquete("2;Luis"), -1, out errores, ref ownerData));
            Assert.Contains("TimeoutException", ex.Message);
            Assert.Equal("1;Ana", Texto(Registros("Reconexion", DBNull.Value)));

            Reiniciar();
            object datos;
            string error;
            ex = Assert.Throws<COMException>(() => kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Contains("TimeoutException", ex.Message);
            // The same statement, sent again by the caller, now succeeds.
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            // A new session: the saved login was sent again, the company was not.
            Assert.Equal(new object[] { "SELECT 1", null }, (object[])datos);
            kactus.Generic(new object[0], out datos);
            Assert.Equal(new object[] { "ana", null }, (object[])datos);

            // Calls without a retry report the lost session to the caller.
            Reiniciar();
            ex = Assert.Throws<COMException>(() => kactus.Generic(new object[0], out datos));
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            kactus.BuscarFechaServidor();
            kactus.Dispose();
            // After Dispose even a simple call fails, with ObjectDisposedException named in the
            // COMException message.
            COMException ex = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            Assert.Contains("ObjectDisposedException", ex.Message);
        }
    }
}
