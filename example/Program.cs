// Plays the part of the COM client (a Kactus desktop program): it uses KGnPakac only through
// IKGnPakac and Midas.IAppServer. Usage: mono Example.exe HOST PORT USER PASSWORD [RECORD...]
using System;
using System.Text;
using KGnPakacBD;
using Midas;

namespace Example
{
    /// <summary>
    /// Runs a whole Kactus session in order: point at the server, log in, pick the company, then
    /// store and read back records.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            KGnPakac objeto = new KGnPakac();
            // The one KGnPakac object is used only through its two interfaces: IKGnPakac for the
            // Kactus calls and IAppServer for the DataSnap ones.
            IKGnPakac kactus = objeto;
            IAppServer appServer = objeto;
            object datos;
            string error;

            // Host and port come from the first two arguments and are set before any call that
            // reaches the server.
            kactus.Set_Appserver(args[0], args[1]);
            // A result of 1 means the login failed, and the reason comes back in error.
            if (kactus.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) == 1)
            {
                Console.WriteLine("Error de ingreso: " + error);
                return 1;
            }
            kactus.AsignaEmpresa(new object[] { "01" });
            Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());

            int errores;
            object ownerData = null;
            // Every argument after the password becomes one record, one line each. For example,
            // records A B give "A\nB", and no records give an empty packet.
            byte[] delta = Encoding.UTF8.GetBytes(string.Join("\n", args, 4, args.Length - 4));
            appServer.AS_ApplyUpdates("Ejemplo", delta, -1, out errores, ref ownerData);
            Console.WriteLine("Proveedores: " + appServer.AS_GetProviderNames());

            int registros;
            object parametros = DBNull.Value;
            // Count -1 asks for every record of the provider. The packet that comes back is read
            // as UTF-8 text.
            byte[] paquete = (byte[])appServer.AS_GetRecords("Ejemplo", -1, out registros, 0, null, ref parametros, ref ownerData);
            Console.WriteLine(registros + " registros de Ejemplo:\n" + Encoding.UTF8.GetString(paquete));

            kactus.EjecutarSQL(new object[] { "SELECT * FROM EMPRESAS" }, out datos, out error);
            Console.WriteLine("EjecutarSQL: " + string.Join(", ", (object[])datos));
            // Dispose closes the channel, so no call may follow it.
            objeto.Dispose();
            return 0;
        }
    }
}
