/*
 * Provides a COM-visible client object that forwards each public operation to the session-based
 * WCF contract IKEd3pilcWCF and turns WCF failures into COMException. Callers must call
 * Set_Appserver first, which opens the channel and records the server and service names, then
 * ProgramLogin, which records the login input. After a communication failure, InicializaServer
 * replays both calls to get a fresh channel with a new session and login. Members react to
 * failures in three ways: some reconnect and retry once, some reconnect and then throw, and some
 * return 1 with an error text. Dispose closes the channel, or aborts it if it has faulted.
 */
using System;
using Midas;
using System.Runtime.InteropServices;
using KEd3pilcBD.ServiceReference;
using KactusDiscovery;
using System.ServiceModel;

namespace KEd3pilcBD
{
    /// <summary>
    /// AutoDual builds a class interface from every public member, including the AS_ methods and
    /// Dispose, so callers that create the object by ProgId can reach all of them.
    /// </summary>
    [ComVisible(true)]
    [Guid("406D627E-29A6-4C20-8F2F-4F0B55A9FC02")]
    [ProgId("KEd3pilcBD.KEd3pilc")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KEd3pilc : IKEd3pilc, IAppServer, IDisposable
    {
        /// <summary>
        /// COM activation needs this public parameterless constructor. It leaves com null, so
        /// Set_Appserver must run before any forwarded call.
        /// </summary>
        public KEd3pilc()
        {
        }

        /// <summary>
        /// Channel created by Set_Appserver and replaced on every reconnect. While it is null,
        /// calls inside a try fail with NullReferenceException, which the general catch turns into
        /// a COMException.
        /// </summary>
        private IKEd3pilcWCF com;

        /// <summary>
        /// Last login input, replayed by InicializaServer. g_data_out and g_Txterror below only
        /// receive the results of that replayed login.
        /// </summary>
        private object g_data_in = null;
        private object g_data_out = null;
        private string g_Txterror = null;
        /// <summary>
        /// Server and service names kept from Set_Appserver so InicializaServer can rebuild the
        /// channel.
        /// </summary>
        private string g_servidor = null;
        private string g_servicio = null;

        /// <summary>
        /// Spanish user text (inactivity time exceeded, log in again), appended to the exception
        /// type name for timeouts and some communication failures.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// A null result from the service becomes DBNull.Value, so the COM caller receives a null
        /// variant instead of an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                var r = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (r == null) return DBNull.Value;

                return r;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so it must be caught first.
                // A fault sent back by the service becomes a COMException with its message, and no
                // reconnect happens.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Other communication failures rebuild the channel, log in again and retry once.
                // An exception raised by the retry is not handled by the sibling catch clauses and
                // leaves the method unconverted.
                InicializaServer();
                var r = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (r == null) return DBNull.Value;
                return r;
            }
            catch (TimeoutException e)
            {
                // A timeout reconnects so the next call has a working channel, but this call still
                // fails with the exception type name followed directly by Message.
                InicializaServer();
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Unexpected errors keep their type in the message. For example, an
                // InvalidCastException yields "System.InvalidCastException" immediately followed
                // by its own text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The contract takes a string and an object array. So a null CommandText becomes "", a
            // DBNull Params becomes "", and a non-array value is wrapped. For example, DBNull
            // gives Params_in = {""}, while object[]{1, 2} is passed as is.
            CommandText = CommandText ?? "";
            Params = DBNull.Value.Equals(Params) ? "" : Params;
            var Params_in = (Params is Object[]) ? (Object[])Params : new Object[1] { Params };
            try
            {
                var r = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText,
                                           ref Params_in, ref OwnerData);
                // Params is reset to "" on every successful path, so whatever the service writes
                // back into Params_in is not passed on to the caller.
                Params = "";
                return r;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var r = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText,
                                            ref Params_in, ref OwnerData);
                Params = "";
                return r;
            }
            catch (TimeoutException)
            {
                // Unlike most other members, AS_GetRecords also reconnects and retries once after
                // a timeout.
                InicializaServer();
                var r = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText,
                                           ref Params_in, ref OwnerData);
                Params = "";
                return r;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // The cast sits outside the try, so a non-array Data raises InvalidCastException
            // directly rather than a COMException. A DBNull Data is sent as {""}.
            Object[] Params_in = (!DBNull.Value.Equals(Data)) ? (Object[])Data : new Object[1] { "" };
            try
            {
                return com.AS_DataRequest(ProviderName, Params_in);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Params_in);
            }
            catch (TimeoutException e)
            {
                // Timeouts here throw without reconnecting, so the current channel is kept.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same pattern as AS_DataRequest: reconnect and retry once on communication
        /// failure, throw on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData travels by ref, so values set by the service reach the COM caller. The
                // failure handling matches AS_GetProviderNames.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row and RequestType are passed unchanged. The failure handling matches
                // AS_GetProviderNames.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // No reconnect happens on any failure. A communication failure becomes a
                // COMException with only its message, without the type name.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Requires Set_Appserver and ProgramLogin to have run, since it replays their stored
        /// arguments. A login that returns 1 stops the caller's retry with a COMException carrying
        /// the login error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            // The replayed ProgramLogin overwrites g_data_in with the same value and turns its own
            // communication or timeout failure into a return of 1.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string servidor, string servicio)
        {
            // The names are stored before the channel is built, so later reconnects use the latest
            // server and service.
            g_servidor = servidor;
            g_servicio = servicio;
            // The previous channel reference is dropped here without being closed.
            com = new ServiceWrapper<IKEd3pilcWCF>(servidor, servicio).Channel;
        }


        // Inicio sesión KACTUS
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, so even a failed login is what
                // InicializaServer replays.
                g_data_in = p_data_in;
                // p_data_in must be an object[] or null. Other types fail the cast and end up as a
                // COMException with only the message.
                var r = com.ProgramLogin((object[])p_data_in, out object[] o, out p_txtError);
                p_data_out = o;
                return r;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Communication and timeout failures return 1 with a boxed 0 as output and the
                // exception text as the error, instead of throwing. InicializaServer relies on
                // this value.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        //Fin login

        //Inicio Método generico
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] Data_IN;
            // A DBNull input from COM is sent as the single-element array {""}.
            if (pDataIN is DBNull)
            {
                Data_IN = new object[1] { "" };
            }
            else
            {
                // The cast is outside the try, so a non-array input raises InvalidCastException
                // directly.
                Data_IN = (object[])pDataIN;

            }
            try
            {



                var r = com.Generic(Data_IN, out object[] o);
                pDataOUT = o;
                return r;
            }
            catch (FaultException e)
            {

                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                // Generic never reconnects. Communication failures and timeouts both throw the
                // type name followed by Message.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        //Fin método generico


        //Inicio BuscarFechaServidor
        public DateTime BuscarFechaServidor()
        {
            try
            {
                // From here on, messages put two spaces between the type name and the text. None
                // of these members reconnect.
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {

                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        //Fin método BuscarFechaServidor

        //Inicio ActualizarSalidas
        public void ActualizarSalidas(string pStCodProg)
        {

            try
            {
                // The failure handling matches BuscarFechaServidor.
                com.ActualizarSalidas(pStCodProg);

            }
            catch (FaultException e)
            {

                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        //Fin método ActualizarSalidas




        //Inicio BuscarPathProgramaArreglo
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {

            try
            {
                // The cast is inside the try, so a non-array pArrPrograma becomes a COMException
                // such as "System.InvalidCastException  " plus its text.
                object[] ArrProgra = (object[])pArrPrograma;

                com.BuscarPathProgramaArreglo(ArrProgra, pStParams, pStTipUsua, pStCodUsua, out object[] o);
                pDataOUT = o;

            }
            catch (FaultException e)
            {

                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        //Fin Buscar Path

        //Inicio GenerarRMT
        public int GenerarRMT(object pDataIN)
        {

            try
            {
                // The failure handling matches BuscarFechaServidor, including the conversion of a
                // failed cast.
                object[] Data_IN = (object[])pDataIN;

                return com.GenerarRMT(Data_IN);
            }
            catch (FaultException e)
            {

                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        //Fin GenerarRMT


        //Inicio Asigna Empresa
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The failure handling matches GenerarRMT.
                var Data_IN = (object[])pDataIN;
                com.AsignaEmpresa(Data_IN);

            }
            catch (FaultException e)
            {

                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        //Fin AsignaEmpresa

        //Inicio EjecutarSQL
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                var Data_IN = (object[])pDataIN;
                var r = com.EjecutarSQL(Data_IN, out object[] o, out pStError);
                pDataOUT = o;
                return r;
            }
            catch (FaultException e)
            {

                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // A communication failure reconnects and repeats the cast and the call once.
                InicializaServer();
                var Data_IN = (object[])pDataIN;
                object[] o;
                var r = com.EjecutarSQL(Data_IN, out o, out pStError);
                pDataOUT = o;
                return r;
            }
            catch (TimeoutException e)
            {
                // A timeout reconnects for the next call but does not retry this one.
                InicializaServer();
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        //Fin EjecutarSQL



        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                var Data_IN = (object[])pDataIn;

                var r = com.Procesar(Data_IN, out object[] o, out pStError);
                pDataOut = o;


                return r;
            }
            catch (FaultException e)
            {

                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Like ProgramLogin, communication failures and timeouts return 1 with a boxed 0
                // and the exception text, without reconnecting.
                pDataOut = 0;
                pStError = e.Message;

                return 1;
            }
            catch (TimeoutException e)
            {
                pDataOut = 0;
                pStError = e.Message;

                return 1;
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                var Data_IN = (object[])pDataIn;
                var r = com.Progreso(Data_IN, out object[] o, out pStError);
                pDataOut = o;

                return r;
            }
            catch (FaultException e)
            {

                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // A communication failure reconnects and retries once.
                InicializaServer();
                var Data_IN = (object[])pDataIn;
                object[] o;
                var r = com.Progreso(Data_IN, out o, out pStError);
                pDataOut = o;
                return r;
            }
            catch (TimeoutException)
            {
                // A timeout also reconnects and retries once, matching the communication case.
                InicializaServer();
                var Data_IN = (object[])pDataIn;
                object[] o;
                var r = com.Progreso(Data_IN, out o, out pStError);
                pDataOut = o;
                return r;
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e) { }

        public void Dispose()
        {
            if (com != null)
            {
                // Closing a faulted channel would itself throw, so a faulted channel is aborted
                // instead. The casts rely on the channel also implementing IClientChannel, as WCF
                // channel proxies do.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                    return;
                }
                ((IClientChannel)com).Close();
            }
        }
    }
}
