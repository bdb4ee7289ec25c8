/*
 * The Pausable variant for rigid bodies. On pause it saves the body's linear and angular
 * velocities and freezes it as kinematic; on resume it makes the body dynamic again and restores
 * the saved velocities. Pausador calls SincronizarPausa, which applies the change in a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace {
    /// <summary>
    /// Clase encargada de gestionar objetos rigidbody pausables.
    /// </summary>
    public class PausableRigidbody : Pausable {
        private Vector3 velocidadLineal;
        private Vector3 velocidadAngular;

        private void Start() {
            base.Start();
        }

        public override void SincronizarPausa( bool b ) {
            StartCoroutine( Pausar( b ) );
        }

        public override IEnumerator Pausar( bool b ) {
            // The change is applied after the next physics step, not at the moment of the call.
            yield return new WaitForFixedUpdate();

            if ( b ) {
                Rigidbody rb = GetComponent<Rigidbody>();

                // The velocities are saved only when pausing. Resuming without an earlier pause
                // restores zero vectors.
                velocidadLineal = rb.velocity;
                velocidadAngular = rb.angularVelocity;

                rb.Sleep();
                rb.isKinematic = true;

            } else {
                Rigidbody rb = GetComponent<Rigidbody>();

                // Un cuerpo cinemático ignora las velocidades: se le quita antes de devolvérselas.
                rb.isKinematic = false;
                rb.WakeUp();
                rb.velocity = velocidadLineal;
                rb.angularVelocity = velocidadAngular;
            }
        }
    }
}
