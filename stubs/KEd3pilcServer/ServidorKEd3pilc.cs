// Stand-in for the Kactus application server, which can't be had here: a plain WCF net.tcp host of
// IKEd3pilcWCF whose answers are computed from each call's input, so that KEd3pilcBD can run and be tested.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KEd3pilcBD.ServiceReference;

namespace KEd3pilcServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKEd3pilc : IKEd3pilcWCF
    {
        private static readonly Dictionary<string, List<string>> proveedores = new Dictionary<string, List<string>>();
        private static readonly Dictionary<string, int> procesos = new Dictionary<string, int>();
        private static readonly List<string> salidas = new List<string>();

        private string usuario;
        private string empresa;

        public static void Main(string[] args)
        {
            var direccion = "net.tcp://localhost:" + (args.Length > 0 ? args[0] : "8523") + "/" + (args.Length > 1 ? args[1] : "KEd3pilc");
            Abrir(direccion);
            Console.WriteLine(direccion);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(string direccion)
        {
            var host = new ServiceHost(typeof(ServidorKEd3pilc));
            host.AddServiceEndpoint(typeof(IKEd3pilcWCF), new NetTcpBinding(SecurityMode.None), direccion);
            host.Open();
            return host;
        }

        private static void Registrar(string operacion, params object[] entrada)
        {
            Console.WriteLine(operacion + " " + string.Join(" ", entrada.Select(e => e is object[] a ? "{" + string.Join(", ", a) + "}" : e)));
        }

        private static bool Vacio(object valor)
        {
            return string.IsNullOrEmpty(Convert.ToString(valor));
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta);
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName)) proveedores[ProviderName] = new List<string>();
                proveedores[ProviderName].Add((string)Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, CommandText, Params);
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName)) throw new FaultException("Proveedor desconocido: " + ProviderName);
                var filas = proveedores[ProviderName].Take(Count < 0 ? int.MaxValue : Count).ToList();
                RecsOut = filas.Count;
                return string.Join("\n", filas);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (proveedores) return string.Join(",", proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName);
            lock (proveedores) return proveedores.ContainsKey(ProviderName) ? proveedores[ProviderName].Count : 0;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText);
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN);
            pDataOUT = null;
            pStError = null;
            if (Vacio(pDataIN[0]) || Vacio(pDataIN[1]))
            {
                pStError = "Usuario o clave vacíos";
                return 1;
            }
            usuario = (string)pDataIN[0];
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
            if (Vacio(pStCodProg)) throw new FaultException("Código de programa vacío");
            lock (salidas) salidas.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(pStCodUsua + "/" + p + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
            if (Vacio(pDataIN[0])) throw new FaultException("Empresa vacía");
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            pDataOUT = null;
            pStError = null;
            if (Vacio(pDataIN[0]))
            {
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = new object[] { empresa, pDataIN[0] };
            return 0;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Registrar("Procesar", pDataIn);
            var nombre = Convert.ToString(pDataIn[0]);
            lock (procesos) procesos[nombre] = 0;
            pDataOut = new object[] { nombre };
            pStError = null;
            return 0;
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Registrar("Progreso", pDataIn);
            var nombre = Convert.ToString(pDataIn[0]);
            pDataOut = null;
            pStError = null;
            lock (procesos)
            {
                if (!procesos.ContainsKey(nombre))
                {
                    pStError = "Proceso desconocido: " + nombre;
                    return 1;
                }
                procesos[nombre] = Math.Min(100, procesos[nombre] + 50);
                pDataOut = new object[] { nombre, procesos[nombre] };
            }
            return 0;
        }
    }
}
