/*
 * Turns the music and sound on/off preferences into volumes of 0 or 1 for the race audio sources.
 * It runs on Awake and again whenever the preference-change callback fires.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace{
	public class Sonidos : MonoBehaviour{
		public AudioSource musicaCrazyRace;
		public AudioSource sonidoMontana;
		public AudioSource sonidoTunel;
		public AudioSource sonidoRio;

		/// <summary>
		/// Shared 0-or-1 multiplier that VehiculoFisicas.Update reads for the ground sound. It
		/// stays 0 until an Awake runs.
		/// </summary>
		public static float volumenSonidosGlobal = 0f;

		void Awake () {
			ActualizaSonidos ();
			Core.OnCambioPreferencias = () => {
				ActualizaSonidos();
			};
		}

		void ActualizaSonidos(){
			musicaCrazyRace.volume = Preferencias.Musica ? 1 : 0;
			sonidoMontana.volume = Preferencias.Sonidos ? 1 : 0;
			sonidoTunel.volume = Preferencias.Sonidos ? 1 : 0;
			sonidoRio.volume = Preferencias.Sonidos ? 1 : 0;
			volumenSonidosGlobal = Preferencias.Sonidos ? 1 : 0;
		}
	}
}
