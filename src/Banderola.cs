/*
 * Animates a top banner: a ribbon slides horizontally and a shield slides vertically, both driven
 * by a single iTween value. The same position formula is used for both directions; at paso 0 the
 * ribbon sits at x 0 and the shield at y -125, and at paso 1 the ribbon is at x -586 and the
 * shield at y 125. Muestra tweens the value from 1 to 0 with a bounce, and Oculta tweens it from 0
 * to 1. PonModo sets the island name on the ribbon, and Awake starts in SPORTS_PARTY mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
    /// <summary>
    /// Banderola que aparece en la parte superior al mostrar una prueba
    /// </summary>

    public class Banderola : MonoBehaviour
    {
        //
        // Modo
        //

        public enum Modo
        {
            /// <summary>
            /// Each value maps to a ribbon label in PonModo.
            /// </summary>
            SPORTS_PARTY,
            SPORTS_CLASSIC
        }

        //
        // Variables locales
        //

        private RectTransform fondoLazo;
        private RectTransform escudoJuego;
        private RectTransform copaEscudo;
        private Text textoNombreIsla;

        /// <summary>
        /// Set while a show or hide tween is running; calls made during that time are ignored.
        /// </summary>
        private bool animando;

        //
        // Inicialización
        //

        void Awake()
        {
            fondoLazo = this.transform.Find("Fondo Lazo").GetComponent<RectTransform>();
            escudoJuego = this.transform.Find("Punto Escudo/Escudo Juego").GetComponent<RectTransform>();
            copaEscudo = escudoJuego.Find("Copa Escudo").GetComponent<RectTransform>();
            textoNombreIsla = fondoLazo.Find("Nombre Isla").GetComponent<Text>();

            // The default label is set in Awake, before any other script can call PonModo.
            PonModo(Modo.SPORTS_PARTY);
        }

        //
        // Comportamiento
        //

        public void Oculta()
        {
            if (!animando)
            {
                animando = true;

                SonidosMenu.PopupCerrar();

                // Runs for 0.3 seconds and ignores Time.timeScale; the from/to order decides which
                // way the banner moves.
                iTween.ValueTo(this.gameObject, iTween.Hash(
                    "from", 0.0f, "to", 1.0f, "time", 0.3f, "ignoretimescale", true,
                    "onupdate", "OcultaUpdate", "oncomplete", "OcultaComplete"));
            }
        }

        private void OcultaUpdate(float paso)
        {
            // Example: paso 0.5 puts the ribbon at x -293 and the shield at y 0.
            fondoLazo.anchoredPosition = new Vector2(-586.0f * paso, -80.0f);
            escudoJuego.anchoredPosition = new Vector2(110.0f, 250.0f * paso - 125.0f);            
        }

        private void OcultaComplete()
        {
            animando = false;
        }

        public void Muestra()
        {
            if (!animando)
            {
                animando = true;

                SonidosMenu.PopupAbrir();

                // Tweens back toward paso 0 with a bounce ease, so the banner lands with a bounce
                // at its visible position.
                iTween.ValueTo(this.gameObject, iTween.Hash(
                    "from", 1.0f, "to", 0.0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce,
                    "onupdate", "MuestraUpdate", "oncomplete", "MuestraComplete"));
            }
        }

        /// <summary>
        /// Same formula as OcultaUpdate; only the tween's from and to values change the direction.
        /// </summary>
        private void MuestraUpdate(float paso)
        {
            fondoLazo.anchoredPosition = new Vector2(-586.0f * paso, -80.0f);
            escudoJuego.anchoredPosition = new Vector2(110.0f, 250.0f * paso - 125.0f);
        }

        private void MuestraComplete()
        {
            animando = false;
        }

        //
        // Comportamientos secundarios
        //

        private void AnimaEscudo()
        {
            // Squeezes the shield's width from 1 to 0 over 0.5 seconds, then AnimaVuelta opens it
            // again with an elastic ease.
            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 1.0f, "to", 0.0f, "time", 0.5f, "ignoretimescale", true,
                "easetype", iTween.EaseType.easeInOutSine, "onupdate", "MueveEscala", "oncomplete", "AnimaVuelta"));
        }

        private void AnimaVuelta()
        {
            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 0, "to", 1, "time", 0.5f, "ignoretimescale", true,
                "easetype", iTween.EaseType.easeOutElastic, "onupdate", "MueveEscala"));
        }

        private void MueveEscala(float paso)
        {
            // Only the x scale changes, so the shield narrows and widens while its height stays
            // the same.
            escudoJuego.localScale = new Vector3(paso, 1.0f, 1.0f);
        }

        //
        // Cambio de modo
        //

        public void PonModo(Modo modoDestino)
        {
            // The text is cleared first, so a mode that matches neither case leaves an empty
            // label.
            textoNombreIsla.text = string.Empty;

            if ( modoDestino == Modo.SPORTS_CLASSIC )
                textoNombreIsla.text = "Isla Sports Classic";

            if( modoDestino == Modo.SPORTS_PARTY )
                textoNombreIsla.text = "Isla Sports Party";
        }
    }
}
