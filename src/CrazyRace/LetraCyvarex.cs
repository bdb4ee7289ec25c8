/*
 * A serializable record that ties one letter to its two labels. Setting Conseguido refreshes both
 * labels so they show either the letter or a blank space.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty.CrazyRace {
    /// <summary>
    /// Clase que gestiona una letra del Cyvarex.
    /// </summary>
    [System.Serializable]
    public class LetraCyvarex {
        public char letra;
        public Text texto;
        public Text textoSombra;

        private bool conseguido = false;

        public bool Conseguido {
            get {
                return this.conseguido;
            }
            set {
                conseguido = value;

                ActualizarLetra();
            }
        }

        public void ActualizarLetra() {
            // Shows a space rather than an empty string while the letter is not yet achieved. For
            // example, with letra 'C' the label shows "C" once achieved and " " before.
            texto.text = ( this.Conseguido ? letra : ' ' ).ToString();
            textoSombra.text = ( this.Conseguido ? letra : ' ' ).ToString();
        }
    }
}
