/*
 * Keeps a particle system's renderer switched off whenever the system has no live particles. The
 * check runs every frame after updates, in the editor as well as in play.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace {
    /// <summary>
    /// Script que previene que aparezcan partículas en algunos Karts y Jugadores.
    /// </summary>
    [ExecuteInEditMode]
    public class ParticulasFix : MonoBehaviour {
        /// <summary>
        /// A one-slot buffer: GetParticles copies at most one particle, which is enough to tell
        /// whether any particles exist.
        /// </summary>
        private ParticleSystem.Particle[] dummy = new ParticleSystem.Particle[1];

        private void Awake() {
            GetComponent<ParticleSystemRenderer>().enabled = false;
        }

        private void LateUpdate() {
            GetComponent<ParticleSystemRenderer>().enabled = GetComponent<ParticleSystem>().GetParticles( dummy ) > 0;
        }
    }
}
