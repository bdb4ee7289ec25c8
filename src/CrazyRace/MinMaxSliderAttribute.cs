/*
 * An attribute that carries a minimum and a maximum for an inspector slider. It only stores the
 * two values given to the constructor and does not check their order.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace {
    // Valores máximo y mínimo del slider en el inspector
    public class MinMaxSliderAttribute : PropertyAttribute {
        public readonly float max;
        public readonly float min;

        public MinMaxSliderAttribute( float min, float max ) {
            this.min = min;
            this.max = max;
        }
    }
}
