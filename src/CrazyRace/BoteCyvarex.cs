using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace {

	public class BoteCyvarex : MonoBehaviour {

		private enum Tamaño{
			Grande,
			Pequeño
		}
		[SerializeField]
		private AudioSource cogidoAudio;
		[SerializeField]
		private Tamaño tamaño;

		private bool cogido;

		void OnTriggerEnter (Collider other) {
			// The flag stops a second trigger from counting the same tin twice before Destroy
			// takes effect.
			if (other.CompareTag ("Player") && !cogido) {
				cogido = true;
				if (Preferencias.Sonidos) {
					cogidoAudio.Play();
				}
				if (tamaño == Tamaño.Grande) {
					DirectorDeCarrera.Instance.AñadirCyvarexGrande ();
				} else if (tamaño == Tamaño.Pequeño) {
					DirectorDeCarrera.Instance.AñadirCyvarexPeque ();
				}
                if (!AvisosUsuario.AvisoBoteCyvaRex)
                {
                    // Pauses the game for a first-time notice. The popup callback resumes play at
                    // its former speed and records that the notice was shown.
                    float escala = Time.timeScale;
                    Time.timeScale = 0;
                    InstruccionesHelper.MuestraPopUp(InstruccionesHelper.Tipo.BOTE, () =>
                    {
                        AvisosUsuario.AvisoBoteCyvaRex = true;
                        Time.timeScale = escala;
                    });
                }
				// The pickup sound plays on this object, so it is hidden now and destroyed once
				// the sound has ended.
				foreach (Renderer r in GetComponentsInChildren<Renderer>()) r.enabled = false;
				Destroy(gameObject, Preferencias.Sonidos ? cogidoAudio.clip.length : 0f);
			}
		}
	}
}
