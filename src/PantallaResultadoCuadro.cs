/*
 * Scales a UI element in and out with iTween, between 0 and 1 on X and Y. Muestra and Oculta start
 * a tween only when none is running and store the caller's callback. iTween calls the update and
 * complete methods named in the hash, and the complete method fires the callback. The animando
 * flag is one lock shared by both directions.
 */
using System;
using UnityEngine;

namespace CyvaRex.SportsParty
{
    public class PantallaResultadoCuadro : MonoBehaviour
    {
        private Action callbackMuestra;
        private Action callbackOculta;
        private RectTransform rectTransform;
        /// <summary>
        /// Set from the start of a tween until its complete method runs; calls made meanwhile are
        /// ignored and their callbacks never fire.
        /// </summary>
        private bool animando = false;
        private bool visible = false;

        private void Awake()
        {
            rectTransform = transform.GetComponent<RectTransform>();
        }

        public void Muestra()
        {
            Muestra(null);
        }
        public void Muestra(Action callback)
        {
            if (!animando)
            {
                animando = true;
                callbackMuestra = callback;

                // Grows over 0.5 seconds with a bounce ease and ignores the time scale, so it
                // still plays while the game is paused.
                iTween.ValueTo(gameObject,
                    iTween.Hash(
                        "from", 0.0f,
                        "to", 1.0f,
                        "time", 0.5f,
                        "ignoretimescale", true,
                        "easeType", iTween.EaseType.easeOutBounce,
                        "onupdate", "MuestraUpdate",
                        "oncomplete", "MuestraComplete"
                    )
                );
            }
        }
        private void MuestraUpdate(float paso)
        {
            rectTransform.localScale = new Vector3(paso, paso, 1.0f);
        }
        private void MuestraComplete()
        {
            if (animando) animando = false;
            // Visible turns true only when the grow finishes, so it reads false during the
            // animation.
            if (!visible) visible = true;
            if (callbackMuestra != null) callbackMuestra();
        }

        public void Oculta()
        {
            Oculta(null);
        }
        public void Oculta(Action callback)
        {
            if (!animando)
            {
                animando = true;
                callbackOculta = callback;
                // Unlike showing, visible is cleared as soon as hiding starts.
                if (visible) visible = false;

                iTween.ValueTo(gameObject,
                    iTween.Hash(
                        "from", 1.0f,
                        "to", 0.0f,
                        "time", 0.2f,
                        "ignoretimescale", true,
                        "easeType", iTween.EaseType.easeOutCirc,
                        "onupdate", "OcultaUpdate",
                        "oncomplete", "OcultaComplete"
                    )
                );
            }
        }
        private void OcultaUpdate(float paso)
        {
            rectTransform.localScale = new Vector3(paso, paso, 1.0f);
        }
        private void OcultaComplete()
        {
            if (animando) animando = false;
            if (callbackOculta != null) callbackOculta();
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                // Snaps the scale at once without a tween and leaves animando alone, so a running
                // tween keeps overwriting this value.
                rectTransform.localScale = new Vector3(value ? 1.0f : 0.0f, value ? 1.0f : 0.0f, 1.0f);
            }
        }
    }
}
