/*
 * Declares the COM-visible contract of the client object: choosing the service address, logging
 * in, and the business operations it forwards to the remote service. Array data is typed as plain
 * object so COM callers can pass variants.
 */
using System;
using System.Runtime.InteropServices;

namespace KEd3pilcBD
{
    /// <summary>
    /// COM clients bind to this fixed Guid, and the member order sets the interface layout they
    /// were built against, so keep both stable.
    /// </summary>
    [ComVisible(true)]
    [Guid("9BFF9BFC-682D-4143-8A10-25F18FF75C44")]
    public interface IKEd3pilc
    {
        void Set_Appserver(string servidor, string servicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
    }
}
