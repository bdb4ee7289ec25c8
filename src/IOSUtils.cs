/*
 * Unity component that stores itself in a static field when Awake runs, so its static methods,
 * which take a callback, a store id or share text, can be reached without holding a reference to
 * the object.
 */
using UnityEngine;
using System;

namespace CyvaRex.SportsParty
{
	public class IOSUtils : MonoBehaviour {
	#region Variables
		private Action<int> lanzaCartelaCallback;		
		private static IOSUtils instancia = null;
	#endregion

	#region Inicialization
		// Método que inicia el objeto
		private void Awake() {
	        instancia = this;
	    }
	#endregion

	#region Métodos
		public static void LanzaCartela(Action<int> callback)
		{
		}
		
		// Abrir URL a la store
		public static void AbreStoreValorar (string id)
		{
		}

		// Abrir URL a la store
		public static void AbreStore (string id)
		{
		}
		
		// Compartir en Redes Sociales
		public static void Comparte (string asunto, string cuerpo, string url)
		{
		}
		
	#endregion
	}
}
