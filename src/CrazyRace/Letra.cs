/*
 * A collectible letter on the track. When the player picks it up, the letter is reported to
 * DirectorDeCarrera; either the player or an IA kart touching it removes it.
 */
using UnityEngine;
using System;

namespace CyvaRex.SportsParty.CrazyRace {
    /// <summary>
    /// Clase que gestiona el comportamiento de una letra del Cyvarex dentro del circuito.
    /// </summary>
    public class Letra : MonoBehaviour {
        public char letra;
        public AudioSource audioSource;

        private void OnTriggerEnter( Collider other ) {
            //Si es el jugador el que ha chocado, la letra se considera conseguida.
            if ( other.CompareTag( "Player" ) ) {
                DirectorDeCarrera.Instance.ActualizarLetraCyvarex( letra );
                Destroy( gameObject );

            } else if ( other.CompareTag( "IA" ) ) {
                // An IA kart removes the letter without it being reported, so the player can no
                // longer collect it.
                Destroy( gameObject );
            }

        }

        private void OnValidate() {
            // Runs in the editor whenever the field changes, so a letter typed in lowercase is
            // stored in uppercase.
            letra = Char.ToUpper( letra );
        }
    }
}
