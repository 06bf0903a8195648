/*
 * Runs KNmPaire against the in-memory AppServer over net.tcp and checks the result codes, output
 * arrays and rows it returns, and that server faults reach the caller as COMException. xUnit
 * builds a new instance for each test, so every test gets its own port, host and client. The
 * provider rows are static in AppServer and outlive both hosts and tests, which is why most tests
 * write under their own provider name. Most tests call Ingresar first, because every server call
 * except ProgramLogin faults without a login on the session.
 */
namespace KNmPaireBD.Tests {
	using System;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.ServiceModel;
	using Xunit;

	/// <summary>
	/// Each test hosts the stand-in application server on a free port of 127.0.0.1 and drives
	/// KNmPaire as the COM client does: Set_Appserver, ProgramLogin, then the calls.
	/// </summary>
	public class KNmPaireTests : IDisposable {
		/// <summary>
		/// Kept as host:port so that Reiniciar can reopen the host on the same address the client
		/// already points at.
		/// </summary>
		private readonly string direccion;
		private ServiceHost host;
		private readonly KNmPaire kn = new KNmPaire();
		/// <summary>
		/// Passed by ref to every provider call; no test sets it, so it stays null unless a call
		/// writes it back.
		/// </summary>
		private object owner;

		public KNmPaireTests() {
			// Port 0 makes the system pick a free port; the listener is stopped to release that
			// port before the host binds it.
			TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
			libre.Start();
			direccion = "127.0.0.1:" + ((IPEndPoint)libre.LocalEndpoint).Port;
			libre.Stop();
			host = AppServer.AppServer.Abrir(direccion, "KNmPaire");
			kn.Set_Appserver(direccion, "KNmPaire");
		}

		/// <summary>
		/// Abort is used rather than Close so that teardown also works on a host a test has already
		/// closed.
		/// </summary>
		public void Dispose() {
			kn.Dispose();
			host.Abort();
		}

		/// <summary>
		/// Always logs in as ana; the server returns 0 on success and 1 with a message when the
		/// user or the key is empty.
		/// </summary>
		private int Ingresar(string clave, out object datos, out string error) {
			return kn.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
		}

		private void Ingresar() {
			object datos;
			string error;
			Assert.Equal(0, Ingresar("clave", out datos, out error));
		}

		/// <summary>
		/// Closing the host ends every session and its login, while the rows stay in memory. The
		/// reconnect tests therefore rely on KNmPaire opening a new channel and repeating its last
		/// login.
		/// </summary>
		private void Reiniciar() {
			host.Close();
			host = AppServer.AppServer.Abrir(direccion, "KNmPaire");
		}

		/// <summary>
		/// CommandText goes as null, and parametros is a local copy, so whatever the call writes
		/// back is not seen by the caller.
		/// </summary>
		private object Leer(string proveedor, int cuantas, object parametros, out int leidas) {
			return kn.AS_GetRecords(proveedor, cuantas, out leidas, 0, null, ref parametros, ref owner);
		}

		/// <summary>
		/// Packs the row arrays into one object[] as the Delta, with MaxErrors -1.
		/// </summary>
		private object Escribir(string proveedor, params object[][] filas) {
			int errores;
			return kn.AS_ApplyUpdates(proveedor, filas.ToArray<object>(), -1, out errores, ref owner);
		}

		[Fact]
		public void ProgramLoginDevuelveElUsuarioOElErrorDelServidor() {
			object datos;
			string error;
			Assert.Equal(0, Ingresar("clave", out datos, out error));
			Assert.Equal(new object[] { "ana" }, datos);
			Assert.Equal(1, Ingresar("", out datos, out error));
			Assert.Equal("Usuario o clave vacíos", error);
			// With no host listening, login reports the failure through its result and error text
			// instead of throwing.
			host.Close();
			Assert.Equal(1, Ingresar("clave", out datos, out error));
			Assert.NotEmpty(error);
		}

		[Fact]
		public void AS_GetRecordsLeePorCantidadYPorClave() {
			Ingresar();
			Escribir("Lectura", new object[] { 4, "a" }, new object[] { 5, "b" }, new object[] { 6, "c" });
			int leidas;
			// The key 5 selects only the row {5, "b"}, and afterwards the test expects the ref
			// parameter to come back as an empty string.
			object parametros = 5;
			object filas = kn.AS_GetRecords("Lectura", -1, out leidas, 0, "", ref parametros, ref owner);
			Assert.Equal(new object[] { new object[] { 5, "b" } }, filas);
			Assert.Equal("", parametros);
			// A count of 2 takes the first two of the three rows, and -1 takes all three.
			Assert.Equal(2, ((object[])Leer("Lectura", 2, DBNull.Value, out leidas)).Length);
			Assert.Equal(2, leidas);
			Leer("Lectura", -1, DBNull.Value, out leidas);
			Assert.Equal(3, leidas);
		}

		[Fact]
		public void AS_ApplyUpdatesYAS_ExecuteCambianLosDatos() {
			Ingresar();
			// The server returns null, but the client is expected to hand back DBNull.Value.
			Assert.Equal(DBNull.Value, Escribir("Cambios", new object[] { 1, "a" }, new object[] { 2, "b" }));
			// Key 2 already exists, so this replaces its row instead of adding a third.
			Escribir("Cambios", new object[] { 2, "B" });
			object clave = 1;
			kn.AS_Execute("Cambios", "DELETE", ref clave, ref owner);
			int leidas;
			Assert.Equal(new object[] { new object[] { 2, "B" } }, Leer("Cambios", -1, DBNull.Value, out leidas));
		}

		[Fact]
		public void ConsultasDeUnProveedor() {
			Ingresar();
			Escribir("Consulta", new object[] { "x", 1 }, new object[] { "y", 2 });
			Assert.Contains("Consulta", ((string)kn.AS_GetProviderNames()).Split(','));
			Assert.Equal(new object[] { "x", "y" }, kn.AS_GetParams("Consulta", ref owner));
			Assert.Equal(new object[] { "y", 2 }, kn.AS_RowRequest("Consulta", "y", 0, ref owner));
			// DBNull.Value is expected to travel as a one-element array holding an empty string.
			Assert.Equal(new object[] { "" }, kn.AS_DataRequest("Consulta", DBNull.Value));
			Assert.Equal(new object[] { 7, "z" }, kn.AS_DataRequest("Consulta", new object[] { 7, "z" }));
		}

		[Fact]
		public void EjecutarSQLDevuelveCodigoDatosYError() {
			Ingresar();
			object datos;
			string error;
			Assert.Equal(0, kn.EjecutarSQL(new object[] { "SELECT 1", 2 }, out datos, out error));
			Assert.Equal(new object[] { "SELECT 1", 2 }, datos);
			Assert.Equal("", error);
			Assert.Equal(1, kn.EjecutarSQL(new object[] { "" }, out datos, out error));
			Assert.Equal("Sentencia SQL vacía", error);
		}

		[Fact]
		public void GenericEnviaDBNullComoCadenaVacia() {
			Ingresar();
			object datos;
			Assert.Equal(1, kn.Generic(DBNull.Value, out datos));
			Assert.Equal(new object[] { "" }, datos);
		}

		[Fact]
		public void LlamadasConNombreDelServidor() {
			Ingresar();
			Assert.InRange(kn.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
			kn.ActualizarSalidas("PRG1");
			int leidas;
			// ActualizarSalidas stores a row keyed by the program code under Salidas, so reading
			// with that key finds exactly one.
			Leer("Salidas", -1, "PRG1", out leidas);
			Assert.Equal(1, leidas);
			kn.AsignaEmpresa(new object[] { "EMP1" });
			// AsignaEmpresa keys its row by the logged-in user, so the row is {ana, EMP1}.
			Assert.Equal(new object[] { new object[] { "ana", "EMP1" } }, Leer("Empresas", -1, "ana", out leidas));
			object rutas;
			kn.BuscarPathProgramaArreglo(new object[] { "nomina", "kactus" }, "", "", "", out rutas);
			Assert.Equal(new object[] { "nomina.exe", "kactus.exe" }, rutas);
			Assert.Equal(3, kn.GenerarRMT(new object[] { 1, 2, 3 }));
		}

		[Fact]
		public void ReconectaYRepiteElIngreso() {
			Ingresar();
			// Captures KNmPaire's private field com before the restart, so that the test can later
			// check the state of that old object.
			ICommunicationObject anterior = (ICommunicationObject)typeof(KNmPaire).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kn);
			Reiniciar();
			// The first call after a restart must still succeed, and the old channel must end
			// Closed.
			Assert.Equal(DBNull.Value, Escribir("Reconexion", new object[] { 1, "a" }));
			Assert.Equal(CommunicationState.Closed, anterior.State);
			Reiniciar();
			int leidas;
			Leer("Reconexion", -1, DBNull.Value, out leidas);
			Assert.Equal(1, leidas);
			// A third restart shows that recovery works again, this time through a call that
			// returns a code.
			Reiniciar();
			object datos;
			string error;
			Assert.Equal(0, kn.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
		}

		[Fact]
		public void ReconexionConIngresoFallidoLanzaElErrorDelServidor() {
			object datos;
			string error;
			// The login fails, and after the restart the repeated login fails the same way, so its
			// server message becomes the exception text.
			Ingresar("", out datos, out error);
			Reiniciar();
			int leidas;
			Assert.Equal("Usuario o clave vacíos", Assert.Throws<COMException>(() => Leer("Lectura", -1, DBNull.Value, out leidas)).Message);
		}

		[Fact]
		public void DespuesDeDisposeUnaLlamadaFalla() {
			Ingresar();
			kn.Dispose();
			Assert.Throws<COMException>(() => kn.BuscarFechaServidor());
		}

		[Fact]
		public void LosFallosDelServidorLleganComoCOMException() {
			int leidas;
			// Without a login, the server's session check faults with a message naming
			// ProgramLogin.
			Assert.Contains("ProgramLogin", Assert.Throws<COMException>(() => Leer("Lectura", -1, DBNull.Value, out leidas)).Message);
			Ingresar();
			Assert.Equal("Proveedor desconocido: Nada", Assert.Throws<COMException>(() => Leer("Nada", -1, DBNull.Value, out leidas)).Message);
			// Creates the Comandos provider so that the fault below concerns the command and not
			// an unknown provider.
			Escribir("Comandos", new object[] { 1 });
			object clave = 1;
			Assert.Equal("Comando desconocido: UPDATE", Assert.Throws<COMException>(() => kn.AS_Execute("Comandos", "UPDATE", ref clave, ref owner)).Message);
		}

		[Fact]
		public void UnaEntradaQueNoEsArregloSaleComoInvalidCastException() {
			Ingresar();
			object datos;
			// Input that is not an array fails in the client with InvalidCastException instead of
			// being wrapped as COMException.
			Assert.Throws<InvalidCastException>(() => kn.AS_DataRequest("Consulta", 5));
			Assert.Throws<InvalidCastException>(() => kn.Generic("texto", out datos));
		}
	}
}
