// Stand-in for the application server, which is not to be had here. It hosts the contract of
// KNmPaireBD.ServiceReference over net.tcp and answers from provider rows kept in memory.
namespace AppServer {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.ServiceModel;
	using System.Threading;
	using KNmPaireBD.ServiceReference;

	/// <summary>
	/// One instance per session. A row is an object[] whose first value is its key; the rows of
	/// all providers are shared by every session.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class AppServer : IKNmPaireWCF {
		private static readonly Dictionary<string, List<object[]>> proveedores = new Dictionary<string, List<object[]>>();
		private string usuario;

		/// <summary>
		/// Uso: AppServer.exe DIRECCION SERVICIO, por ejemplo 127.0.0.1:8201 KNmPaire.
		/// </summary>
		public static void Main(string[] args) {
			Abrir(args[0], args[1]);
			Console.WriteLine("Servidor en net.tcp://" + args[0] + "/" + args[1]);
			Thread.Sleep(Timeout.Infinite);
		}

		public static ServiceHost Abrir(string valueA, string valueB) {
			ServiceHost host = new ServiceHost(typeof(AppServer));
			KactusDiscovery.KnownTypesBehavior.Aplicar(host.AddServiceEndpoint(typeof(IKNmPaireWCF),
				new NetTcpBinding(SecurityMode.None), "net.tcp://" + valueA + "/" + valueB).Contract);
			host.Open();
			return host;
		}

		private void Sesion() {
			if (usuario == null)
				throw new FaultException("Debe ingresar primero con ProgramLogin");
		}

		/// <summary>
		/// The provider's rows; call it inside lock (proveedores).
		/// </summary>
		private List<object[]> Filas(string ProviderName) {
			Sesion();
			List<object[]> filas;
			if (ProviderName == null || !proveedores.TryGetValue(ProviderName, out filas))
				throw new FaultException("Proveedor desconocido: " + ProviderName);
			return filas;
		}

		private void Guardar(string ProviderName, object[] fila) {
			Sesion();
			lock (proveedores) {
				if (!proveedores.ContainsKey(ProviderName))
					proveedores[ProviderName] = new List<object[]>();
				List<object[]> filas = proveedores[ProviderName];
				int i = filas.FindIndex(f => Equals(f[0], fila[0]));
				if (i < 0)
					filas.Add(fila);
				else
					filas[i] = fila;
			}
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
			Sesion();
			foreach (object fila in (object[])Delta)
				Guardar(ProviderName, (object[])fila);
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData) {
			object clave = Params[0];
			lock (proveedores) {
				IEnumerable<object[]> filas = Filas(ProviderName).Where(f => "".Equals(clave) || Equals(f[0], clave));
				object[] resultado = (Count >= 0 ? filas.Take(Count) : filas).ToArray<object>();
				RecsOut = resultado.Length;
				return resultado;
			}
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
			lock (proveedores)
				return Filas(ProviderName).FirstOrDefault(f => Equals(f[0], Row));
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData) {
			lock (proveedores)
				return Filas(ProviderName).Select(f => f[0]).ToArray();
		}

		public object AS_GetProviderNames() {
			Sesion();
			lock (proveedores)
				return string.Join(",", proveedores.Keys);
		}

		public object AS_DataRequest(string ProviderName, object[] Data) {
			Sesion();
			return Data;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
			object clave = Params;
			lock (proveedores) {
				List<object[]> filas = Filas(ProviderName);
				if (CommandText != "DELETE")
					throw new FaultException("Comando desconocido: " + CommandText);
				filas.RemoveAll(f => Equals(f[0], clave));
			}
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError) {
			pDataOUT = null;
			if (string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string)) {
				pStError = "Usuario o clave vacíos";
				return 1;
			}
			usuario = (string)pDataIN[0];
			pDataOUT = new object[] { usuario };
			pStError = "";
			return 0;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT) {
			Sesion();
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError) {
			Sesion();
			pDataOUT = null;
			pStError = "Sentencia SQL vacía";
			if (string.IsNullOrEmpty(pDataIN[0] as string))
				return 1;
			pDataOUT = pDataIN;
			pStError = "";
			return 0;
		}

		public DateTime BuscarFechaServidor() {
			Sesion();
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg) {
			Guardar("Salidas", new object[] { pStCodProg, DateTime.Now });
		}

		public void AsignaEmpresa(object[] pDataIN) {
			Guardar("Empresas", new object[] { usuario, pDataIN[0] });
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT) {
			Sesion();
			pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe")).ToArray();
		}

		public int GenerarRMT(object[] pDataIN) {
			Sesion();
			return pDataIN.Length;
		}
	}
}
