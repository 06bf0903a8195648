/*
 * Exposes a COM object that forwards each IKNmPaire and Midas.IAppServer call to a WCF service
 * channel and turns the service's exceptions into COMException. Set_Appserver must run first: it
 * stores the two connection values and opens the channel held in com. ProgramLogin stores its
 * input, so InicializaServer can later rebuild the channel and log in again with it. On a
 * communication or timeout failure, some calls reconnect this way and retry once, while the others
 * raise a COMException at once. Variant arguments arrive as object and are cast to, or wrapped in,
 * object[] before they are sent.
 */
namespace KNmPaireBD {
    using System;
    using System.Runtime.InteropServices;

    [ProgId("KNmPaireBD.KNmPaire")]
    [Guid("F3511967-61B3-417A-B00A-B60278148616")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class KNmPaire : IKNmPaire, Midas.IAppServer, IDisposable {
		/// <summary>
		/// Null until Set_Appserver runs, so a call made before then fails inside its try and
		/// surfaces as a COMException about a NullReferenceException.
		/// </summary>
		private ServiceReference.IKNmPaireWCF com;
		/// <summary>
		/// Input of the last login, replayed by InicializaServer on a new channel.
		/// </summary>
		private object g_data_in;
		/// <summary>
		/// Receive the output and error text of the replayed login; when that login fails,
		/// g_Txterror becomes the COMException message.
		/// </summary>
		private object g_data_out;
		private string g_Txterror;
		/// <summary>
		/// Connection values that InicializaServer passes back to Set_Appserver on every reconnect.
		/// </summary>
		private string g_valueA;
		private string g_valueB;
		/// <summary>
		/// Fixed Spanish text saying the inactivity time was exceeded and asking the user to log in
		/// again; several handlers append it to the exception type name instead of the exception's
		/// own message.
		/// </summary>
		private string Message= "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		public KNmPaire() {}

		/// <summary>
		/// Reconnects and retries once on a communication failure or a timeout; the retry runs
		/// outside any try, so a second failure is not wrapped by these handlers.
		/// </summary>
		public object AS_ApplyUpdates(
			string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
            object resultado;
			try
			{
                resultado = com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors, out ErrorCount,ref OwnerData);
                // A null result goes back as DBNull.Value, which COM interop passes as a null
                // variant.
                if (resultado == null)
					return DBNull.Value;
				else
					return resultado;
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException)
			{
				// InicializaServer throws if the new login returns 1, so the retry runs only after
				// a successful login.
				InicializaServer();
                resultado = com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors, out ErrorCount,ref OwnerData);
                if (resultado == null)
					return DBNull.Value;
				else
					return resultado;
			}
			catch(System.TimeoutException)
			{
				InicializaServer();
                resultado = com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors, out ErrorCount,ref OwnerData);
                if (resultado == null)
					return DBNull.Value;
				else
					return resultado;
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}
		public object AS_GetRecords(
			string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData) {
            object resultado;
            if (string.IsNullOrEmpty(CommandText))
				CommandText = "";
			// A DBNull Params becomes an empty string and is then wrapped below, so the service
			// gets {""}; any other non-array value, such as 5, is sent as {5}.
			if (Params == DBNull.Value)
				Params = "";

			object[] g_par;
			if (Params is object[])
				g_par = (object[])Params;
			else
			{
				g_par = new object[1];
				g_par[0] = Params;
			}

			try
			{
                resultado = com.AS_GetRecords(ProviderName,Count, out RecsOut, Options,CommandText,ref g_par,ref OwnerData);
				// After a successful call, the caller's Params is reset to an empty string, so
				// values the service writes back into g_par are not returned; OwnerData still
				// comes back by reference.
				Params = "";
				return resultado;
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException)
			{
				InicializaServer();
                resultado = com.AS_GetRecords(ProviderName,Count, out RecsOut, Options,CommandText,ref g_par,ref OwnerData);
				Params = "";
				return resultado;
			}
			catch(System.TimeoutException)
			{
				InicializaServer();
                resultado = com.AS_GetRecords(ProviderName,Count, out RecsOut, Options,CommandText,ref g_par,ref OwnerData);
				Params = "";
				return resultado;
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Reconnects and retries only on a communication failure; a timeout is raised at once with
		/// the inactivity text.
		/// </summary>
		public object AS_DataRequest(
			string ProviderName, object Data) {
			object[] g_data;
			// A non-DBNull Data must be an object[], and this cast runs before the try, so any
			// other type escapes as an InvalidCastException without COMException wrapping.
			if (Data != DBNull.Value)
				g_data = (object[])Data;
			else
			{
				g_data = new object[1];
				g_data[0] = "";
			}

			try
			{
				return com.AS_DataRequest(ProviderName,g_data);
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				return com.AS_DataRequest(ProviderName,g_data);
			}
			catch(System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Uses the same recovery as AS_DataRequest, as do AS_GetParams and AS_RowRequest below.
		/// </summary>
		public object AS_GetProviderNames() {
			try
			{
				return com.AS_GetProviderNames();
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch(System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public object AS_GetParams(
			string ProviderName, ref object OwnerData) {
			try
			{
				return com.AS_GetParams(ProviderName,ref OwnerData);
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName,ref OwnerData);
			}
			catch(System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public object AS_RowRequest(
			string ProviderName, object Row, int RequestType, ref object OwnerData) {
			try
			{
				return com.AS_RowRequest(ProviderName,Row,RequestType,ref OwnerData);
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName,Row,RequestType,ref OwnerData);
			}
			catch(System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Never reconnects: a communication failure is raised with its own message and a timeout
		/// with the inactivity text, so the command is not sent a second time.
		/// </summary>
		public void AS_Execute(
			string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
			try
			{
				com.AS_Execute(ProviderName,CommandText,ref Params,ref OwnerData);
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// The input is stored before the cast and the call, even if they then fail, so a later
		/// reconnect replays this login. A return value of 1 is what InicializaServer treats as
		/// failure.
		/// </summary>
		public int ProgramLogin(
			object p_data_in, out object p_data_out, out string p_txtError) {
			try
			{
				g_data_in = p_data_in;
				object[] arr_data_in;
				arr_data_in = (object[])p_data_in;
                object[] arr_data_out;
                int retValue = com.ProgramLogin(arr_data_in, out arr_data_out, out p_txtError);
                p_data_out = arr_data_out;
				return retValue;
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException ex)
			{
				// Connection failures are returned as 1, like a failed login, with the text in
				// p_txtError instead of throwing, so InicializaServer raises them with that text.
				p_data_out = 0;
				p_txtError = ex.Message;
				return 1;
			}
			catch(System.TimeoutException ex)
			{
				p_data_out = 0;
				p_txtError = ex.Message;
				return 1;
			}
			catch(System.Exception ex)
			{
				// Other errors, including a non-array p_data_in, are raised with the message
				// alone, without the type name that the other methods add.
				throw new COMException(ex.Message);
			}
		}

		public int Generic(object pDataIN, out object pDataOUT) {
			object[] g_pDataIN;
			// DBNull is sent as {""}; any other value must be an object[], and this cast sits
			// outside the try.
			if (pDataIN == DBNull.Value)
			{
				g_pDataIN = new object[1];
				g_pDataIN[0]="";
			}
			else
				g_pDataIN = (object[])pDataIN;

			try
			{
                object[] g_pDataOUT;
                int retValue = com.Generic(g_pDataIN, out g_pDataOUT);
                pDataOUT = g_pDataOUT;
				return retValue;
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch(System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// This call and ActualizarSalidas, BuscarPathProgramaArreglo, GenerarRMT and AsignaEmpresa
		/// never reconnect, and they put two spaces between the exception type name and the text.
		/// </summary>
		public DateTime BuscarFechaServidor() {
			try
			{
				return com.BuscarFechaServidor();
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch(System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void ActualizarSalidas(string pStCodProg) {
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch(System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) {
			try
			{
				object[] g_pArrPrograma;
				g_pArrPrograma = (object[])pArrPrograma;
                object[] g_pDataOUT;
                com.BuscarPathProgramaArreglo(g_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out g_pDataOUT);
                pDataOUT = g_pDataOUT;
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch(System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		/// <summary>
		/// The cast sits inside the try and there is no DBNull substitution as in Generic, so a
		/// DBNull input surfaces as a COMException about an InvalidCastException.
		/// </summary>
		public int GenerarRMT(object pDataIN) {
			try
			{
				object[] g_pDataIN;
				g_pDataIN = (object[])pDataIN;
				return com.GenerarRMT(g_pDataIN);
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch(System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void AsignaEmpresa(object pDataIN) {
			try
			{
				object[] g_pDataIN;
				g_pDataIN = (object[])pDataIN;
				com.AsignaEmpresa(g_pDataIN);
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch(System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		/// <summary>
		/// Like AS_ApplyUpdates, reconnects and retries once on a communication failure or a
		/// timeout; the return value, pDataOUT and pStError come from whichever call succeeds.
		/// </summary>
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) {
			try
			{
                object[] g_pDataOUT;
                object[] g_pDataIN;
				g_pDataIN = (object[])pDataIN;
				int retValue = com.EjecutarSQL(g_pDataIN, out g_pDataOUT, out pStError);
                pDataOUT = g_pDataOUT;
				return retValue;
			}	
			catch(System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(System.ServiceModel.CommunicationException)
			{
				// The input is cast again here because g_pDataIN from the try block is out of
				// scope in this handler.
				InicializaServer();
                object[] g_pDataOUT;
                object[] g_pDataIN;
				g_pDataIN= (object[])pDataIN;
				int retValue = com.EjecutarSQL(g_pDataIN, out g_pDataOUT, out pStError);
				pDataOUT =g_pDataOUT;
				return retValue;
			}
			catch(System.TimeoutException)
			{
				InicializaServer();
                object[] g_pDataOUT;
                object[] g_pDataIN;
				g_pDataIN = (object[])pDataIN;
				int retValue = com.EjecutarSQL(g_pDataIN, out g_pDataOUT, out pStError);
				pDataOUT = g_pDataOUT;
				return retValue;
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		/// <summary>
		/// Rebuilds the channel from the stored values and replays the stored login. The contract
		/// requires a session, so the new channel opens a new session, and the login is sent again
		/// on it before the caller retries.
		/// </summary>
		private void InicializaServer()
		{
			Set_Appserver( g_valueA, g_valueB);
			int retValue=ProgramLogin( g_data_in, out g_data_out,out g_Txterror);
			// A return value of 1 is treated as a failed login and raised with the server's error
			// text, or with the connection error when ProgramLogin could not reach the server.
			if (retValue == 1)
			{
				throw new COMException(g_Txterror);
			}
		}
		/// <summary>
		/// InicializaServer also calls this, passing the stored values, so the values kept here
		/// decide where every reconnect goes.
		/// </summary>
		public void Set_Appserver(string  valueA, string valueB)
		{
			g_valueA = valueA; 
			g_valueB = valueB;
			// The old channel, often faulted by then, is aborted before it is replaced.
			if (com != null)
				((System.ServiceModel.IClientChannel)com).Abort();
			com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmPaireWCF>(valueA, valueB).Channel;
		}
        
		private void OnChannelFaulted(object sender, System.EventArgs e)
		{
		}

		public void Dispose()
		{
			if (com != null)
			{
				System.ServiceModel.IClientChannel channel = (System.ServiceModel.IClientChannel)com;
				// Close on a faulted WCF channel throws, so a faulted channel is only aborted; any
				// other channel is closed normally.
				if (channel.State == System.ServiceModel.CommunicationState.Faulted)
				{
					channel.Abort();
					return;
				}
				channel.Close();
			}
		}
	}
}
