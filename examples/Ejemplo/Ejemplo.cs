/*
 * Command-line example that points a KEd3pilc client at a server and service and logs in with the
 * given user and key. It then prints the session data and the server's date and exits with 0, or
 * exits with 1 after printing the error text if login fails.
 */
using System;
using KEd3pilcBD;

namespace Ejemplo
{
    public class Ejemplo
    {
        // Ejemplo.exe servidor servicio usuario clave, por ejemplo: Ejemplo.exe localhost:8523 KEd3pilc ana secreto
        public static int Main(string[] args)
        {
            var kactus = new KEd3pilc();
            try
            {
                kactus.Set_Appserver(args[0], args[1]);
                if (kactus.ProgramLogin(new object[] { args[2], args[3] }, out object datos, out string error) == 1)
                {
                    Console.WriteLine(error);
                    return 1;
                }
                Console.WriteLine("Sesión iniciada: " + string.Join(", ", (object[])datos));
                Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());
                return 0;
            }
            finally
            {
                // The finally block disposes the client on every path, including a failed login or
                // missing arguments.
                kactus.Dispose();
            }
        }
    }
}
