/*
 * Declares the COM interface, with a fixed GUID, for the login, generic, date, path, SQL and
 * company calls. Arrays travel as object, and the implementing class casts them to object[].
 */
namespace KNmPaireBD {
    using System;
	using System.Runtime.InteropServices;

    [Guid("C020C9C9-B277-4132-A87F-6D30BCD222EA")]
    [ComVisible(true)]
    public interface IKNmPaire {
		/// <summary>
		/// Must run before any other member, because it builds the service channel that every other
		/// call uses.
		/// </summary>
		void Set_Appserver (string valueA, string valueB);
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
