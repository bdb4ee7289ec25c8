/*
 * Grows a message element from scale 0 to 1 and shrinks it back with iTween, running its callback
 * when each animation ends. Both directions share the animando flag, so only one tween runs at a
 * time. Awake must run first, because every path writes through the cached RectTransform.
 */
using System;
using UnityEngine;

namespace CyvaRex.SportsParty
{
    public class PantallaResultadoMensaje : MonoBehaviour
    {
        private Action callbackMuestra;
        private Action callbackOculta;
        private RectTransform rectTransform;
        /// <summary>
        /// Guards against overlapping tweens; a Muestra or Oculta made while it is true does
        /// nothing, and the callback passed to it is dropped.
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
                // Kept in a field because iTween finishes later and calls MuestraComplete by name,
                // which reads the callback from here.
                callbackMuestra = callback;

                // Takes 0.5 seconds with easeOutBounce, which overshoots and settles at 1;
                // ignoretimescale lets it run with Time.timeScale at 0.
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
            // Set here, after the grow ends, so Visible stays false while the element is still
            // growing.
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
                if (visible) visible = false;

                // Shrinks from 1 to 0 in 0.2 seconds, faster than showing, with a circular
                // ease-out.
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
                // A direct, unanimated state change: true gives scale 1 and false gives 0.
                rectTransform.localScale = new Vector3(value ? 1.0f : 0.0f, value ? 1.0f : 0.0f, 1.0f);
            }
        }
    }
}
