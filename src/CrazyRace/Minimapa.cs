/*
 * A serializable holder for the minimap image and its sprite sets. The background can be changed
 * either by index into fondosMinimapa or by passing a sprite directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty.CrazyRace {
    [System.Serializable]
    public class Minimapa {
        public RectTransform rectTransform;
        public Image minimapa;
        public Sprite[] fondosMinimapa;
        public Sprite[] iconosMinimapa;

        public void CambiarFondo( int i ) {
            // The index must lie within fondosMinimapa; otherwise the array access throws.
            CambiarFondo( fondosMinimapa[i] );
        }

        public void CambiarFondo( Sprite fondo ) {
            minimapa.sprite = fondo;
        }
    }
}
