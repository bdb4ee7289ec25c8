/*
 * A static registry of Pausable objects. It pauses or resumes them all at once and sets the global
 * time scale to 0 or 1 to match.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace {
    /// <summary>
    /// Clase encargada de gestionar objetos pausables.
    /// </summary>
    public class Pausador {
        /// <summary>
        /// The list is static, so it is shared by every caller. Only destroyed entries are ever
        /// removed, and duplicates are not prevented: an object added twice is called twice.
        /// </summary>
        private static readonly List<Pausable> pausables = new List<Pausable>();

        public static void Add( Pausable pausable ) {
            pausables.Add( pausable );
        }

        public static void Pausar( bool b ) {
            // Walks the list backwards so that RemoveAt does not skip entries. Destroyed Unity
            // objects compare equal to null.
            for ( int i = pausables.Count - 1; i >= 0; --i ) {
                if ( pausables[i] == null ) {
                    pausables.RemoveAt( i );
                } else {
                    pausables[i].SincronizarPausa( b );
                }
            }

            // Resuming always sets the scale to 1, replacing any other scale set elsewhere.
            Time.timeScale = ( b ? 0 : 1 );
        }
    }
}
