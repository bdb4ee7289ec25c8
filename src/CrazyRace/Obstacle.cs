/*
 * Adds one to DirectorDeCarrera's player collision counter each time the player starts a new
 * physical contact with this obstacle.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace {
    public class Obstacle : MonoBehaviour {
        private void OnCollisionEnter( Collision collision ) {
            if ( collision.gameObject.CompareTag( "Player" ) ) {
                DirectorDeCarrera.Instance.ColisionesJugador++;
            }
        }
    }
}
