/*
 * Exposes a remote service to COM clients: KGnPakac implements IKGnPakac and Midas.IAppServer by
 * forwarding each call to an IKGnPakacWCF channel that Set_Appserver builds from a server and
 * port. Several methods first reshape COM inputs, turning DBNull or a single value into the
 * object[] arrays the service contract takes, and failures are converted into COMException.
 * ProgramLogin records its input so InicializaServer can rebuild the channel and log in again;
 * some methods do this after a failure and repeat the call once. Dispose closes the channel, or
 * aborts it when faulted.
 */
using System;


using System.ServiceModel;
using KGnPakacBD.ServiceReference;
using System.Runtime.InteropServices;

using KactusDiscovery;
using Midas;

namespace KGnPakacBD
{
    /// <summary>
    /// AutoDual publishes a class interface covering all public members, including the IAppServer
    /// methods, and the ProgId is the name COM clients use to create instances.
    /// </summary>
    [ComVisible(true)]
    [Guid("1B518AD8-315B-4152-8C19-D876316EFD01")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KGnPakacBD.KGnPakac")]
    public class KGnPakac : IKGnPakac, Midas.IAppServer, IDisposable
    {
        #region DECLARACION DE VARIABLES PRIVADAS
        /// <summary>
        /// Null until Set_Appserver runs, so any forwarding call made earlier fails with a
        /// NullReferenceException that the general catch turns into a COMException.
        /// </summary>
        IKGnPakacWCF com;
        /// <summary>
        /// Inactivity text placed in the COM error when several methods catch a timeout or
        /// communication failure, in place of the exception's own message.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        #endregion
        #region CONFIGURACION DEL SERVIDOR
        /// <summary>
        /// COM activation through the ProgId needs a public parameterless constructor; the channel
        /// is created later, in Set_Appserver.
        /// </summary>
        public KGnPakac()
        {

        }

        /// <summary>
        /// Last login input, kept by ProgramLogin and replayed by InicializaServer when
        /// reconnecting.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Out targets for the replayed login; only g_Txterror is read afterwards, as the
        /// COMException text.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Server and port of the last Set_Appserver call, reused by InicializaServer to rebuild
        /// the channel.
        /// </summary>
        private string g_servidor;
        private string g_puerto;
        /// <summary>
        /// Rebuilds the channel from the stored address and logs in again with the stored login
        /// input; callers invoke it after a communication or timeout failure.
        /// </summary>
        private void InicializaServer()
        {

            this.Set_Appserver(g_servidor, g_puerto);
            // A result of 1, which ProgramLogin also returns from its own communication and
            // timeout catches, aborts the reconnect with the error text as the COMException
            // message, so the caller's retry never runs.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Records the address for later reconnects and replaces com with a channel obtained from
        /// ServiceWrapper.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;

            this.com = new ServiceWrapper<IKGnPakacWCF>(pStServidor, pStPuerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// A null result is returned to COM as DBNull.Value. A communication failure triggers one
        /// reconnect and retry, but a timeout reconnects and still throws, so the caller must
        /// repeat the call itself.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                return resultado;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // above the reconnect branch or server faults would trigger a reconnect and retry.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                InicializaServer();
                // The retry sits outside any try, so a second failure propagates as the raw
                // exception, not a COMException.
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                return resultado;
            }
            catch (System.TimeoutException TOE)
            {
                InicializaServer();
                // The channel is already rebuilt here; the text is the full type name followed
                // directly by the exception message, with no separator.
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + TOE.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// A null command becomes an empty string and Params is always sent as an array. Unlike
        /// AS_ApplyUpdates, a timeout here also reconnects and retries once.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            // DBNull becomes an empty string, which the next step wraps, so the service receives
            // the one-element array {""}.
            if (Params is DBNull)
            {
                Params = "";
            }

            object[] parametros;
            // An array is passed as is; any other value is wrapped, so Params = 5 is sent as {5}.
            if (Params is object[]) parametros = (object[])Params;
            else
            {
                parametros = new object[1];
                parametros[0] = Params;
            }

            try
            {
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                // Params is reset to an empty string, so values the service writes back into the
                // array do not reach the COM caller; OwnerData and RecsOut do.
                Params = "";
                return resultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                InicializaServer();
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (System.TimeoutException TOE)
            {
                InicializaServer();
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as {""}. A communication failure reconnects and retries once, while
        /// a timeout only reports the inactivity message.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] parametros;
            // Any non-DBNull value must already be an array: this cast runs before the try, so
            // other types surface as InvalidCastException, not COMException.
            if (!(Data is DBNull))
                parametros = (object[])Data;
            else
            {
                parametros = new object[1];
                parametros[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (System.TimeoutException TOE)
            {
                // The text is the exception's full type name followed directly by Message, for
                // example System.TimeoutException then the inactivity sentence; no reconnect
                // happens.
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException TOE)
            {
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference so the value the service returns flows back to the COM
        /// caller, on the first call or the retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException TOE)
            {
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException TOE)
            {
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other provider calls, a communication failure here does not reconnect; it is
        /// reported at once with the exception's own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.Message);
            }
            catch (System.TimeoutException TOE)
            {
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + Message);
            }

            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Communication and timeout failures do not throw here: they return 1 with the message in
        /// p_txtError and 0 in p_data_out, which InicializaServer relies on to detect a failed
        /// reconnect.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast, so the next reconnect replays this input even if the
                // cast below fails.
                g_data_in = p_data_in;
                // Must be an array; any other type throws InvalidCastException, which the general
                // catch turns into a COMException carrying only the message.
                object[] Login = (object[])p_data_in;
                object[] KactusLogin;
                int resultado = com.ProgramLogin(Login, out KactusLogin, out p_txtError);
                p_data_out = KactusLogin;
                return resultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                // Both out parameters must be assigned before this return; the caller receives 0
                // as the output and the channel message as the error.
                p_data_out = 0;
                p_txtError = CE.Message;
                return 1;
            }
            catch (System.TimeoutException TOE)
            {
                p_data_out = 0;
                p_txtError = TOE.Message;
                return 1;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }

        }

        /// <summary>
        /// DBNull input is sent as {""}; no failure is retried, and communication or timeout
        /// failures are reported with the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] parametros;

            if (pDataIN is DBNull)
            {
                parametros = new object[1];
                parametros[0] = "";
            }
            else
            {
                parametros = (object[])pDataIN;
            }
            try
            {
                object[] pDataOUTWCF;
                int resultado = com.Generic(parametros, out pDataOUTWCF);
                pDataOUT = pDataOUTWCF;
                return resultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + Message);
            }
            catch (System.TimeoutException TOE)
            {
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Like the next four methods, this never reconnects, and its COM text separates the type
        /// name and message with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException TOE)
            {
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException TOE)
            {
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The program data must be an array; the cast is inside the try, so other types reach COM
        /// as a COMException naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] parameters = (object[])pArrPrograma;
                object[] pDataOUTWCF;
                com.BuscarPathProgramaArreglo(parameters, pStParams, pStTipUsua, pStCodUsua, out pDataOUTWCF);
                pDataOUT = pDataOUTWCF;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException TOE)
            {
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the input array and returns the service's integer result unchanged; a non-array
        /// input becomes a COMException through the general catch.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] parameters = (object[])pDataIN;
                return com.GenerarRMT(parameters);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException TOE)
            {
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] parameters = (object[])pDataIN;
                com.AsignaEmpresa(parameters);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException TOE)
            {
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// A communication failure reconnects and repeats the call once; a timeout reconnects and
        /// then throws, leaving the repeat to the caller.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] parameters;
            object[] pDataOUTWCF;
            int resultado;
            try
            {
                parameters = (object[])pDataIN;
                resultado = com.EjecutarSQL(parameters, out pDataOUTWCF, out pStError);
                pDataOUT = pDataOUTWCF;
                return resultado;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException CE)
            {
                InicializaServer();
                // The cast is repeated because variables assigned inside the try are not
                // definitely assigned in this catch, and the compiler rejects reading them here.
                parameters = (object[])pDataIN;
                resultado = com.EjecutarSQL(parameters, out pDataOUTWCF, out pStError);
                pDataOUT = pDataOUTWCF;
                return resultado;
            }
            catch (System.TimeoutException TOE)
            {
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(TOE.GetType().FullName + "  " + TOE.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// A faulted channel is aborted, because Close on a faulted WCF channel throws, and a
        /// channel in any other state is closed.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // The cast assumes the object from ServiceWrapper.Channel also implements
                // IClientChannel; otherwise Dispose throws InvalidCastException.
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
    }

}
