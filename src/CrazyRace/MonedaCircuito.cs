/*
 * A coin on the track that only the player can pick up. On the first touch it adds a coin through
 * DirectorDeCarrera, plays its sound if sounds are enabled, and plays the pickup animation. It
 * then destroys itself and its parent after the longer of the two clips.
 */
using System.Collections;
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace {
    public class MonedaCircuito : MonoBehaviour {
        public AnimationClip pickedup;
        private bool disponible = true;

        private void OnTriggerEnter( Collider other ) {    // Se ejecuta cuando el jugador toca la moneda
            // disponible is cleared after the first pickup, so further touches during the wait
            // before destruction do not count the coin again.
            if ( other.CompareTag( "Player" ) && this.disponible ) {
                DirectorDeCarrera.Instance.AñadirMoneda();  // Añade una moneda

                AudioSource source = GetComponent<AudioSource>();   // Reproduce sonido de moneda
                if ( Preferencias.Sonidos ) {
                    source.Play();
                }

                Animation a = GetComponent<Animation>();   // Reproduce animación de la moneda
                a.clip = this.pickedup;
                a.Play();

                // The wait uses the sound clip's length even when sounds are off. For example, a
                // 0.8 s sound with a 0.5 s animation waits 0.8 s.
                StartCoroutine( this.Destroy( ( source.clip.length > this.pickedup.length ) ? source.clip.length : this.pickedup.length ) );  // Corrutina para borrar la moneda
                this.disponible = false;
            }
        }

        private IEnumerator Destroy( float wait ) {
            yield return new WaitForSeconds( wait );    // Espera el tiempo necesario por las animaciones del prefab

            // The parent is destroyed as well, so this component must sit on a child object.
            Destroy( this.transform.parent.gameObject );    // Borra la moneda grande
            Destroy( this.gameObject ); // Borra la moneda hija
        }
    }
}
