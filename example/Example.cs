/*
 * Connects to the server named by the first two arguments and logs in with the next two. It then
 * stores two rows under Clientes, reads every row back and prints it space-separated, and prints
 * the server date. A login result of 1 prints the error and stops, and kn is disposed on every
 * exit.
 */
namespace Example {
	using System;
	using KNmPaireBD;

	/// <summary>
	/// Does what the COM client does. Uso: Example.exe DIRECCION SERVICIO USUARIO CLAVE.
	/// </summary>
	public static class Example {
		public static void Main(string[] args) {
			KNmPaire kn = new KNmPaire();
			try
			{
				kn.Set_Appserver(args[0], args[1]);
				object datos;
				string error;
				if (kn.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) == 1)
				{
					Console.WriteLine(error);
					return;
				}
				object owner = null;
				int errores;
				object filas = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } };
				kn.AS_ApplyUpdates("Clientes", filas, -1, out errores, ref owner);
				int leidas;
				object parametros = DBNull.Value;
				// A count of -1 means no limit, and DBNull.Value as the parameters matches every
				// key.
				foreach (object[] fila in (object[])kn.AS_GetRecords("Clientes", -1, out leidas, 0, "", ref parametros, ref owner))
					Console.WriteLine(string.Join(" ", fila));
				Console.WriteLine("Fecha del servidor: " + kn.BuscarFechaServidor());
			}
			finally
			{
				kn.Dispose();
			}
		}
	}
}
