/*
 * COM-visible contract, with a fixed interface GUID, that KGnPakac implements by forwarding each
 * call to a remote service; most payloads are typed as object so COM variants and arrays can pass
 * through.
 */
using System;
using System.Runtime.InteropServices;

namespace KGnPakacBD
{
    [ComVisible(true)]
    [GuidAttribute("403D489B-FD11-47B8-B7C9-2B9572BCECFC")]
    public interface IKGnPakac
    {
        /// <summary>
        /// Must be called before the others, since it builds the channel they use.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        

    }

}
