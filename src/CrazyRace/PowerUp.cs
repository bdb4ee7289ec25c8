/*
 * When an object tagged Player enters the trigger, the pickup passes its power-up type to the
 * interface, hides its renderer, plays its sound if sounds are on, adds one to the race's unspent
 * power-up count and destroys itself three real-time seconds later. The first pickup of a Bomba,
 * Granito or Turbo pauses the game to show that type's hint, and the first hint ever closed is
 * followed by a POWER_UP_ESPACIO hint before destruction starts.
 */
using CyvaRex.SportsParty.CrazyRace;
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace
{
    public class PowerUp : MonoBehaviour
    {
        public PowerUpType powerUpType;
        private bool colisionado = false;                               // Se usa para impedir colisiones mientras se destruye


        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag ("Player") && !colisionado) {
				colisionado = true;
				
				// Puts the type in the interface slot; PowerUpEffects.TurnOffPowerUp empties it
				// again with Ninguno once the power-up is used.
				Interfaz.Instance.ActualizarPowerUp (powerUpType);
				
				bool muestraAviso = false;
				InstruccionesHelper.Tipo aviso = InstruccionesHelper.Tipo.POWER_UP_TURBO;
				switch (powerUpType) {
					case PowerUpType.Bomba:
						if (!AvisosUsuario.AvisoPowerUpBomba){
							AvisosUsuario.AvisoPowerUpBomba=true;
							muestraAviso=true;
							aviso = InstruccionesHelper.Tipo.POWER_UP_BOMBA;
						}
						break;
					case PowerUpType.Granito:
						if (!AvisosUsuario.AvisoPowerUpGranito){
							AvisosUsuario.AvisoPowerUpGranito=true;
							muestraAviso=true;
							aviso = InstruccionesHelper.Tipo.POWER_UP_GRANITO;
						}
						break;
					case PowerUpType.Turbo:
						if (!AvisosUsuario.AvisoPowerUpTurbo){
							AvisosUsuario.AvisoPowerUpTurbo=true;
							muestraAviso=true;
							aviso = InstruccionesHelper.Tipo.POWER_UP_TURBO;
						}
						break;
				}
            	
           		// Hay que ocultar la representación física del powerUp
            	gameObject.GetComponent<Renderer> ().enabled = false;
				if (Preferencias.Sonidos){
            		GetComponent<AudioSource> ().Play ();
				}
            	gameObject.GetComponent<Renderer> ().enabled = false;
            	
            	// Contabilidad
				DirectorDeCarrera.Instance.PowerupsNoGastados++;
				
				if (muestraAviso){
					// The game is paused while the hint is shown, and goes on at its former speed
					// (a slow motion stays). Destruction waits in real time, so it still runs
					// during the pause.
					float escala = Time.timeScale;
					Time.timeScale=0;
					InstruccionesHelper.MuestraPopUp(aviso, () => {
						Time.timeScale=escala;
						if (!AvisosUsuario.AvisoPowerUpEspacio){
							AvisosUsuario.AvisoPowerUpEspacio=true;
							StartCoroutine(AvisoEspacio());
						} else {
							StartCoroutine(Destruye());
						}
					});
				} else {
					StartCoroutine(Destruye());
				}
			}
        }
        
        /// <summary>
        /// Waits a quarter of a real second after the first hint closes, pauses again for the
        /// second hint, and starts destruction only once that one is closed.
        /// </summary>
        private System.Collections.IEnumerator AvisoEspacio(){
			yield return Core.WaitForSecondsReales(0.25f);
			float escala = Time.timeScale;
			Time.timeScale=0;
			InstruccionesHelper.MuestraPopUp(InstruccionesHelper.Tipo.POWER_UP_ESPACIO, () => {
				Time.timeScale=escala;
				StartCoroutine(Destruye());
			});
        }
        
        private System.Collections.IEnumerator Destruye(){
			yield return Core.WaitForSecondsReales(3f);
			if (gameObject!=null) Destroy (gameObject);
        }
    }
	
}
