using System.Runtime.InteropServices;
using KactusDiscovery;
using Midas;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using KFdFactuBD.ServiceReference;


namespace KFdFactuBD
{
    [ComVisible(true), Guid("956307CC-289C-4ECB-A8EE-AF43FF2FC2BF")]
    public interface IKFdFactu
    {
        void Set_Appserver(string host, string port);
        Int32 ProgramLogin(object p_data_in, out object p_data_out, out String p_txtError);
        Int32 Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
            void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        Int32 GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError);  
        
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("8ACD8A55-B779-47E8-B10B-42F3EB349D54")]
    [ProgId("KFdFactuBD.KFdFactu")]
    public class KFdFactu : IKFdFactu, IAppServer, IDisposable
    {
        #region Private members
        private IKFdFactuWCF com;
        /// <summary>
        /// This inactivity message is shown to COM callers when a timeout or communication failure
        /// is not retried. It is appended to the exception type name, so callers see both.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        private Object g_data_in;
        private Object g_data_out;
        private String g_Txterror;
        private String g_host;
        private String g_port;

        /// <summary>
        /// Rebuilds the proxy and replays the last login. Set_Appserver must run first because it
        /// replaces the channel that ProgramLogin uses. A login result of 1 counts as failure and
        /// becomes a COMException carrying the service's error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // If g_data_in was never set, this is a login with null input. The cast in
            // ProgramLogin lets null through, and what happens next is up to the service.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }

        }
        #endregion

        public KFdFactu()
        {
        }

        #region IAppServer Members

        public object AS_ApplyUpdates(String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // Each call retries at most once. A second CommunicationException or TimeoutException
            // from the retry is not caught here and reaches the COM caller as it is.
            try
            {
                object objRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value so the COM caller gets a variant it
                // can test for, not an empty reference.
                return (objRes == null) ? DBNull.Value : objRes;
            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // InicializaServer rebuilds the channel from the saved address values and logs in
                // again with the last login data, so the retry runs on a fresh session. This works
                // only after Set_Appserver and ProgramLogin have both been called once.
                InicializaServer();
                object objRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (objRes == null) ? DBNull.Value : objRes;
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }


        }


        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
            string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            // A DBNull from COM is replaced by an empty string. The code below then wraps it as a
            // one-element array, so the service always receives an object[].
            if (Params is System.DBNull) Params = "";

            object[] TmParams;

            // The service contract takes object[] for Params. An array is passed through
            // unchanged, and any other single value is wrapped as element 0. For example, 5
            // becomes { 5 }.
            if (Params is object[])
            {
                TmParams = (object[])Params;
            }
            else
            {
                TmParams = new object[1];
                TmParams[0] = Params;
            }
            try
            {
                object objRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref TmParams, ref OwnerData);
                // The Params returned by the service is not passed back. The caller's ref Params
                // is always reset to an empty string after a successful call.
                Params = "";
                return objRes;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object objRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref TmParams, ref OwnerData); 
                Params = "";
                return objRes;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object objRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref TmParams, ref OwnerData);
                Params = "";
                return objRes;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public object AS_DataRequest(string ProviderName, Object Data)
        {
            object[] dataIN;

            // A DBNull becomes { "" }. Any other value must already be an object[], or the cast
            // throws InvalidCastException before the try block, so no COMException translation
            // happens.
            if (Data is System.DBNull)
            {
                dataIN = new object[1];
                dataIN[0] = "";
            }
            else
            {
                dataIN = (object[])Data;
            }


            try
            {

                return com.AS_DataRequest(ProviderName, dataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, dataIN);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_GetProviderNames()
        {

            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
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
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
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
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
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
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Stores the two address values so InicializaServer can rebuild the channel later. It
        /// creates a new channel each time and then aborts the old one.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            IClientChannel old = (IClientChannel)com;
            com = new ServiceWrapper<IKFdFactuWCF>(host, port).Channel;
            if (old != null) old.Abort();

          
        }



        public Int32 ProgramLogin(object p_data_in, out object p_data_out, out String p_txtError)
        {
            try
            {

                // The input is kept before the call, even if the login later fails, so that a
                // reconnect replays exactly this login.
                g_data_in = p_data_in;
                object[] TmIN = (object[])p_data_in;
                object[] TmOUT;

                int iRes = com.ProgramLogin(TmIN,out TmOUT, out p_txtError);
                p_data_out = TmOUT;

                return iRes;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        public Int32 Generic(object pDataIN, out object pDataOUT)
        {

            object[] dataIN;

            // Same DBNull rule as AS_DataRequest: DBNull becomes { "" }, and any other value must
            // be an object[], because this cast runs outside the try block.
            if (pDataIN is System.DBNull)
            {
                dataIN = new object[1];
                dataIN[0] = "";
            }
            else
            {
                dataIN = (object[])pDataIN;
            }

            try
            {
                object[] TmOUT;
                int iRes = com.Generic(dataIN,out TmOUT);
                pDataOUT = TmOUT;

                return iRes;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // The type name and message are separated by two spaces here and in the methods
                // below. Earlier methods join them with no separator.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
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
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }


        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {

                // The cast is inside the try block, so a value that is not an object[] ends up in
                // the general catch as a COMException that includes the InvalidCastException type
                // name.
                object[] TmIn = (object[])pArrPrograma;
                object[] TmpOut;

                com.BuscarPathProgramaArreglo(TmIn, pStParams, pStTipUsua, pStCodUsua, out TmpOut);

                pDataOUT = TmpOut;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public Int32 GenerarRMT(object pDataIN)
        {
            try
            {
                object[] dataIN = (object[])pDataIN;

                return com.GenerarRMT(dataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] dataIN = (object[])pDataIN;
                com.AsignaEmpresa(dataIN);

            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError)
        {
            object[] TmpIN;
            object[] TmpOut;

            try
            {
                // On retry the input is cast again from pDataIN, as C# does not count TmpIN as
                // assigned in a catch block. A failed cast ends in the last catch, not the retry.
                TmpIN = (object[])pDataIN;
                int iRes = com.EjecutarSQL(TmpIN, out TmpOut, out pStError);
                pDataOUT = TmpOut;

                return iRes;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                TmpIN = (object[])pDataIN;
                int iRes = com.EjecutarSQL(TmpIN, out TmpOut, out pStError);
                pDataOUT = TmpOut;

                return iRes;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
    
      

        /// <summary>
        /// Its body is empty, so it has no effect even if attached to a channel.
        /// </summary>
        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted channel must be aborted, because Close on a faulted channel throws. Any other
        /// state closes normally. This relies on the proxy from ServiceWrapper also implementing
        /// IClientChannel.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                    ((IClientChannel)com).Close();
            }
        }

    }

}
