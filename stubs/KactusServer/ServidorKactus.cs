// Stand-in for the Kactus application server, not it: answers each IKGnPakacWCF operation from what
// it is sent. Per session: the logged-in user and the company; server-wide: each provider's records.
// A DataSnap packet here is a byte[] of UTF-8 text, one record a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using KGnPakacBD.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKactus : IKGnPakacWCF
    {
        static readonly Dictionary<string, List<string>> proveedores = new Dictionary<string, List<string>>();
        string usuario;
        string empresa;
        readonly List<string> salidas = new List<string>();

        #region PAQUETES Y PROVEEDORES
        static string[] Registros(object paquete)
        {
            return Encoding.UTF8.GetString((byte[])paquete).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static byte[] Paquete(IEnumerable<string> registros)
        {
            return Encoding.UTF8.GetBytes(string.Join("\n", registros));
        }

        static string[] Proveedor(string nombre)
        {
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(nombre))
                {
                    throw new FaultException("El proveedor " + nombre + " no existe");
                }
                return proveedores[nombre].ToArray();
            }
        }
        #endregion

        #region DATASNAP
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName))
                {
                    proveedores[ProviderName] = new List<string>();
                }
                proveedores[ProviderName].AddRange(Registros(Delta));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            string[] registros = Proveedor(ProviderName);
            if (Count != -1)
            {
                registros = registros.Take(Count).ToArray();
            }
            RecsOut = registros.Length;
            return Paquete(registros);
        }

        // AS_DataRequest: the provider's records that contain the text of Data's first item.
        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Paquete(Proveedor(ProviderName).Where(r => r.Contains(Convert.ToString(Data[0]))));
        }

        public object AS_GetProviderNames()
        {
            lock (proveedores)
            {
                return string.Join(",", proveedores.Keys);
            }
        }

        // AS_GetParams: how many records the provider holds.
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Proveedor(ProviderName).Length;
        }

        // AS_RowRequest: the provider's records that stand in the Row packet, as they are now.
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Paquete(Proveedor(ProviderName).Intersect(Registros(Row)));
        }

        // AS_Execute: Params becomes how many of the provider's records contain CommandText.
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = Proveedor(ProviderName).Count(r => r.Contains(CommandText));
        }
        #endregion

        #region KACTUS
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuarioIN = Convert.ToString(pDataIN[0]);
            string clave = pDataIN.Length > 1 ? Convert.ToString(pDataIN[1]) : "";
            if (usuarioIN == "" || clave == "")
            {
                pDataOUT = null;
                pStError = "Usuario o clave vacios";
                return 1;
            }
            usuario = usuarioIN;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("El codigo del programa esta vacio");
            }
            salidas.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(p => (object)("\\Kactus\\" + pStCodUsua + "\\" + p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string sentencia = Convert.ToString(pDataIN[0]);
            if (sentencia == "")
            {
                pDataOUT = null;
                pStError = "La sentencia SQL esta vacia";
                return 1;
            }
            pDataOUT = new object[] { sentencia, empresa };
            pStError = "";
            return 0;
        }
        #endregion
    }
}
