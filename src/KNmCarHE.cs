/*
 * Exposes a COM object that relays client calls, including the Midas.IAppServer provider calls, to
 * a sessioned WCF service channel and turns service failures into COMException. Set_Appserver
 * builds the channel from two stored values, and ProgramLogin logs in and keeps its input.
 * InicializaServer replays both to rebuild a session, so both must run, in that order, before the
 * other calls. Methods adapt COM variants such as DBNull and boxed arrays to the object[] the
 * contract expects. Failures are then sorted by kind: service faults pass their message, while
 * connection losses and timeouts either reconnect and retry, report the inactivity message, or
 * return 0 with error text, depending on the method. Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmCarHEBD
{
    /// <summary>
    /// The fixed GUID is this interface's COM identity; COM clients bind to it, so giving it a new
    /// GUID makes it a different interface to them.
    /// </summary>
    [Guid("FAD372B6-77BF-4C6C-9CE2-D4714A53F8A6")]
    [ComVisible(true)]
    public interface IKNmCarHE
    {
        /// <summary>
        /// Must be called before any other member, since every other member goes through the
        /// channel it creates.
        /// </summary>
        void Set_Appserver(String valueA, String valueB);
        /// <summary>
        /// InicializaServer treats a return value of 1 as a failed login and throws with the
        /// returned error text.
        /// </summary>
        Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        Int32 Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        Int32 GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        Int32 Procesar(object pDataIn, out object pDataOut, out string pStError);
    }

    /// <summary>
    /// AutoDual exposes the class's public members to both late-bound and early-bound COM clients,
    /// and the ProgId lets late-bound clients create it by that name.
    /// </summary>
    [Guid("34B58BAE-F555-4925-A63C-6AB28993769A")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KNmCarHEBD.KNmCarHE")]
    public class KNmCarHE : IKNmCarHE, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Appended after the exception type name when a timeout, or in some methods a connection
        /// loss, is reported to the COM caller.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Null until Set_Appserver runs; Set_Appserver replaces it on every reconnect, so no
        /// caller should hold on to an old reference.
        /// </summary>
        private ServiceReference.IKNmCarHEWCF com;
        /// <summary>
        /// Input of the most recent ProgramLogin call, kept so InicializaServer can log in again
        /// with the same data on a new channel.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Receive the results of the replayed login; the error text becomes the COMException
        /// message when the replay returns 1.
        /// </summary>
        private Object g_data_out;
        private String g_Txterror;
        /// <summary>
        /// Endpoint values from the last Set_Appserver call, reused by InicializaServer to rebuild
        /// the channel.
        /// </summary>
        private String g_valueA;
        private String g_valueB;

        /// <summary>
        /// Rebuilds the session: a new channel from the stored endpoint values, then a login with
        /// the stored input. It relies on Set_Appserver and ProgramLogin having run at least once.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            // If the replayed login itself loses the connection or times out, ProgramLogin returns
            // 0 instead of 1. No exception is thrown here, and the caller's retry goes ahead on
            // the new channel.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }
        /// <summary>
        /// Forwards to the service. A lost connection gets one reconnect and one retry. If the retry
        /// fails, its exception is thrown from inside the catch block, so the sibling catches do not
        /// wrap it. A timeout gets the reconnect but no retry: the server may have applied the delta
        /// before its reply came too late, so it is reported with the inactivity message.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object aux_obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a Null variant
                // rather than an empty one.
                if (aux_obj == null)
                    return DBNull.Value;
                return aux_obj;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object aux_obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (aux_obj == null)
                    return DBNull.Value;
                return aux_obj;
            }
            catch (System.TimeoutException e)
            {
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null)
                CommandText = "";

            // A Null variant for Params becomes an empty string, which the next step wraps.
            // Example: DBNull gives [""], a boxed 5 gives [5], and an object[] is passed through
            // unchanged.
            if (Params is DBNull)
                Params = "";

            Object[] lParams;

            if (Params is Object[] && !(Params is DBNull))
                lParams = (Object[])Params;
            else
            {
                lParams = new Object[1];
                lParams[0] = Params;
            }

            try
            {
                // lParams goes by ref, so the service may replace it, but the caller never sees
                // that array.
                Object aux_obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                // Params is reset to an empty string after the call, so the caller's ref argument
                // always comes back as "", not as the parameter array.
                Params = "";
                return aux_obj;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and retries once, as in AS_ApplyUpdates. A failure of the retry
                // leaves this catch block unwrapped.
                InicializaServer();
                Object aux_obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                Params = "";
                return aux_obj;
            }
            catch (System.TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here also reconnects and then repeats the read
                // with the same inputs.
                InicializaServer();
                Object aux_obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                Params = "";
                return aux_obj;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] lData;

            // Data must be DBNull or an object array. The cast sits outside the try, so any other
            // value throws before the COMException handlers can wrap it.
            if (!(Data is DBNull))
                lData = (Object[])Data;
            else
            {
                lData = new Object[1];
                // A Null variant is sent as a one-element array holding an empty string.
                lData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, lData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // A lost connection gets a reconnect and one retry, but a timeout below only
                // reports the inactivity message and keeps the current channel.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, lData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same pattern as AS_DataRequest: a reconnect and a retry on connection loss, and
                // only a message on timeout.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // OwnerData goes by ref to the retry too, so the retry sees whatever value it
                // holds after the failed first attempt.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry sends the same Row and RequestType again on the rebuilt session.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // Unlike the other provider calls, this one never reconnects or retries.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // A connection loss passes the exception's own message, not the inactivity text,
                // and the channel stays as it is.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Stores the endpoint values so InicializaServer can rebuild the channel later. Each call
        /// aborts and replaces the channel, which starts a new session that needs a new login.
        /// </summary>
        public void Set_Appserver(String valueA, String valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // The old channel is aborted rather than closed, so a faulted channel does not throw
            // here.
            if (com != null)
                ((System.ServiceModel.IClientChannel)com).Abort();
            // A wrapper built from the two values supplies the channel; its session starts without
            // a login.
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmCarHEWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }


        public Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so even input that makes the login fail
                // becomes the input InicializaServer replays.
                g_data_in = p_data_in;
                // The cast is inside the try: a non-array input is wrapped by the last handler
                // into a COMException carrying only the message.
                object[] data_in = (object[])p_data_in;
                object[] data_out;
                Int32 aux = com.ProgramLogin(data_in, out data_out, out p_txtError);
                p_data_out = data_out;
                return aux;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Connection loss and timeout do not throw. They return 0, a boxed integer 0 in
                // place of the output array, and the exception text as the error.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] lDataIN;
            // A Null variant is sent as [""]. Any other value must be an object array, and that
            // cast runs outside the try.
            if (pDataIN is DBNull)
            {
                lDataIN = new object[1];
                lDataIN[0] = "";
            }
            else
                lDataIN = (Object[])pDataIN;
            try
            {
                Object[] data_out;
                Int32 aux = com.Generic(lDataIN, out data_out);
                pDataOUT = data_out;
                return aux;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // No reconnect here: both connection loss and timeout are reported with the
                // inactivity message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // This method and the ones after it put two spaces between the exception type name
                // and the message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // No reconnect or retry on any failure; the next call uses the same channel.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast runs inside the try, so a non-array argument comes back as a
                // COMException whose text starts with the InvalidCastException type name.
                Object[] rArrPrograma = (Object[])pArrPrograma;
                Object[] lDataOUT;
                com.BuscarPathProgramaArreglo(rArrPrograma, pStParams, pStTipUsua, pStCodUsua, out lDataOUT);
                // pDataOUT is assigned only on success; on any failure the method throws instead.
                pDataOUT = lDataOUT;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public Int32 GenerarRMT(object pDataIN)
        {
            try
            {
                // Same cast-inside-try rule as BuscarPathProgramaArreglo: bad input is reported as
                // a wrapped COMException.
                Object[] rParametros = (Object[])pDataIN;
                return com.GenerarRMT(rParametros);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                Object[] _pDataIN = (Object[])pDataIN;
                // Sent once with no retry; a connection loss leaves the session as it is and
                // reports the inactivity message.
                com.AsignaEmpresa(_pDataIN);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Like AS_ApplyUpdates, a lost connection gets one reconnect and one retry of the same input,
        /// and a timeout gets the reconnect and the inactivity message, since the statement may have
        /// run.
        /// </summary>
        public Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                // The cast is inside the try, so a non-array input reaches the last handler, not
                // the reconnect path.
                Object[] rParams = (Object[])pDataIN;
                Object[] rDataOUT;
                Int32 EjecutarSQL = com.EjecutarSQL(rParams, out rDataOUT, out pStError);
                pDataOUT = rDataOUT;
                return EjecutarSQL;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The retry casts the same input again and sends the statement once more on the
                // rebuilt session.
                Object[] rParams = (Object[])pDataIN;
                Object[] rDataOUT;
                Int32 EjecutarSQL = com.EjecutarSQL(rParams, out rDataOUT, out pStError);
                pDataOUT = rDataOUT;
                return EjecutarSQL;
            }
            catch (System.TimeoutException e)
            {
                // Rebuilds the session before throwing, so the caller's next call runs on a fresh,
                // logged-in channel.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public Int32 Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                // pDataIn must be an object array; any other value is wrapped by the last handler.
                Object[] lDataIN = (Object[])pDataIn;
                Object[] lDataOUT;
                Int32 aux = com.Procesar(lDataIN, out lDataOUT, out pStError);
                pDataOut = lDataOUT;
                return aux;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // As in ProgramLogin, connection loss and timeout return 0, a boxed integer 0 as
                // output and the exception text, with no reconnect.
                pDataOut = 0;
                pStError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                pDataOut = 0;
                pStError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Leaves the channel field set after closing, so this object should not be used again
        /// after Dispose.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel throws on Close, so it is aborted; any other state is
                // closed normally.
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }
    }
}
