/*
 * Shows a modal wait overlay and drives it through show, completion and hide. Static methods
 * forward to the one instance stored in Awake, and each does nothing until that has run. Muestra
 * turns on the blocker and, in dialog mode, scales the loading box in while TextoEspera cycles
 * dots. Completa then pops the finished image and hides on success, hides at once on failure, or,
 * without a dialog, releases the blocker directly. A result set through CompletadoResultado waits
 * in flags until Update hands it to Completa once the overlay is visible, so it may arrive while
 * the show animation is still running.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
    public class Espera : MonoBehaviour
    {
        private System.Action callbackMuestra;
        private System.Action callbackOculta;

        /// <summary>
        /// Set from Awake; if several Espera objects wake, the last one receives every static call.
        /// </summary>
        private static Espera instancia;
        private FondoNegro fondoNegro;
        private RectTransform cuadroCarga;
        private Text textoCuadroCarga;
        private Image imagenFinalizado;
        private RectTransform rectTransformImagenFinalizado;
        /// <summary>
        /// Activated with a fully transparent color while the overlay is up, and deactivated only
        /// in OcultaComplete.
        /// </summary>
        private Image bloqueador;

        /// <summary>
        /// True only during the 0.3 s show or hide tween of a dialog overlay; while it is set,
        /// Muestra and Oculta ignore calls.
        /// </summary>
        private bool animando;
        private bool visible;
        /// <summary>
        /// Kept from the last Muestra call and read by Oculta and Completa to pick the dialog or
        /// the dialogless path.
        /// </summary>
        private bool conDialogo;

        /// <summary>
        /// cargando keeps the TextoEspera chain alive; completa and completaExito hold a result
        /// until Update can deliver it.
        /// </summary>
        private bool cargando;
        private bool completa;
        private bool completaExito;

        private void Awake()
        {
            instancia = GetComponent<Espera>();

            fondoNegro = transform.Find("Fondo Negro").GetComponent<FondoNegro>();

            cuadroCarga = transform.Find("Cuadro Carga").GetComponent<RectTransform>();
            // Starts collapsed, so the box stays unseen until the show tween scales it to 1.
            cuadroCarga.localScale = new Vector3(0, 0, 1);

            textoCuadroCarga = cuadroCarga.Find("Texto Cargando").GetComponent<Text>();
            imagenFinalizado = cuadroCarga.Find("Imagen Finalizado").GetComponent<Image>();
            rectTransformImagenFinalizado = imagenFinalizado.GetComponent<RectTransform>();

            bloqueador = transform.Find("Bloqueador").GetComponent<Image>();
        }

        // Use this for initialization
        void Start()
        {
            textoCuadroCarga.text = string.Empty;
            rectTransformImagenFinalizado.localScale = new Vector3(0, 0, 1);

            // The blocker stays off until Muestra turns it on.
            bloqueador.gameObject.SetActive(false);
        }

        private void Update()
        {
            // Waiting for visible means a result stored during the show tween is delivered on the
            // first frame after MuestraComplete; the flag is cleared first so it fires once.
            if (visible)
            {
                if (completa)
                {
                    completa = false;
                    Completa(completaExito);
                }
            }
        }

        private void Muestra()
        {
            Muestra(false, null);
        }

        private void Muestra(bool conDialogo)
        {
            Muestra(conDialogo, null);
        }

        private void Muestra(bool conDialogo, System.Action callback)
        {
            // Stored before the guard, so a call ignored because the overlay is already up or
            // animating still changes the mode Oculta and Completa use.
            this.conDialogo = conDialogo;

            if (!animando && !visible)
            {
                bloqueador.color = new Color(0, 0, 0, 0);
                bloqueador.gameObject.SetActive(true);

                // Only the dialog path animates; the dialogless path becomes visible at once and
                // is ended by Completa.
                if (conDialogo)
                {
                    animando = true;

                    fondoNegro.Muestra(0.3f);
                    textoCuadroCarga.text = string.Empty;
                    rectTransformImagenFinalizado.localScale = new Vector3(0, 0, 1);
                    // Set before the coroutine starts, because TextoEspera only reschedules itself
                    // while this is true.
                    cargando = true;

                    StartCoroutine(TextoEspera());
                    // iTween calls MuestraUpdate with values from 0 to 1 over 0.3 s, ignoring the
                    // time scale, and then calls MuestraComplete.
                    iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraUpdate", "oncomplete", "MuestraComplete"));
                }
                else
                {
                    visible = true;
                }
            }
        }

        private void MuestraUpdate(float paso)
        {
            cuadroCarga.localScale = new Vector3(paso, paso, 1);
        }

        private void MuestraComplete()
        {
            animando = false;
            visible = true;
        }

        private void Oculta()
        {
            Oculta(null);
        }

        /// <summary>
        /// Only a dialog overlay is hidden here. A dialogless one is released by Completa, which
        /// clears visible and ends it through OcultaComplete.
        /// </summary>
        private void Oculta(System.Action callback)
        {
            if (!animando && conDialogo)
            {
                animando = true;
                visible = false;
                // Ends the dots of TextoEspera, also when hidden without Completa.
                cargando = false;

                if (callback != null)
                {
                    callbackOculta = callback;
                }

                fondoNegro.Oculta(0.3f);
                iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "onupdate", "OcultaUpdate", "oncomplete", "OcultaComplete"));
            }
        }

        private void OcultaUpdate(float paso)
        {
            cuadroCarga.localScale = new Vector3(paso, paso, 1);
        }

        /// <summary>
        /// Ends every hide, both after the dialog tween and straight from Completa for a dialogless
        /// overlay.
        /// </summary>
        private void OcultaComplete()
        {
            animando = false;
            bloqueador.gameObject.SetActive(false);

            if (callbackOculta != null)
            {
                System.Action callback = callbackOculta;
                // Cleared before the call, so a callback that stores a new one through OnOculta
                // keeps it.
                callbackOculta = null;
                callback();
            }

        }

        /// <summary>
        /// Advances the text one step, waits 0.3 s through Core.WaitForSecondsReales, then starts
        /// itself again while cargando holds. The text goes from empty to '.', '. .', '. . .', then
        /// back to '.', so after four ticks it reads '.' again; any other text is left unchanged.
        /// </summary>
        private IEnumerator TextoEspera()
        {
            if (textoCuadroCarga.text == string.Empty)
            {
                textoCuadroCarga.text = ".";
            }
            else if (textoCuadroCarga.text == ".")
            {
                textoCuadroCarga.text = ". .";
            }
            else if (textoCuadroCarga.text == ". .")
            {
                textoCuadroCarga.text = ". . .";
            }
            else if (textoCuadroCarga.text == ". . .")
            {
                textoCuadroCarga.text = ".";
            }
            yield return Core.WaitForSecondsReales(0.3f);
            // Checked after the wait, so the text set before it stays; Completa clears the text
            // itself when it stops the chain.
            if (cargando)
            {
                StartCoroutine(TextoEspera());
            }

        }

        private void Completa()
        {
            Completa(true);
        }

        /// <summary>
        /// Ignored unless visible, so a direct call made during the show tween is dropped, while
        /// the CompletadoResultado path waits for visible instead.
        /// </summary>
        private void Completa(bool exito)
        {
            if (visible)
            {
                if (conDialogo)
                {
                    cargando = false;
                    textoCuadroCarga.text = string.Empty;

                    if (exito)
                    {
                        // The finished image grows from 0 to 1.3 times its size over 0.3 s, and
                        // CompletaComplete then hides the dialog.
                        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "CompletaUpdate", "oncomplete", "CompletaComplete"));
                    }
                    else
                    {
                        Oculta();
                    }
                }
                else
                {
                    // Cleared here because a dialogless overlay has no hide tween; OcultaComplete
                    // turns the blocker off and runs any stored hide callback.
                    visible = false;
                    OcultaComplete();
                }
            }
        }

        private void CompletaUpdate(float paso)
        {
            // A paso of 1 gives a scale of 1.3.
            rectTransformImagenFinalizado.localScale = new Vector3(paso * 1.3f, paso * 1.3f, 1);
        }

        private void CompletaComplete()
        {
            Oculta();
        }

        /// <summary>
        /// Only stores the result; Update calls Completa with it once the overlay is visible.
        /// </summary>
        private bool CompletadoResultado
        {
            set
            {
                completaExito = value;
                completa = true;
            }
        }
        /// <summary>
        /// Stores the callback that OcultaComplete runs; Oculta(callback) replaces it only with a
        /// non-null value.
        /// </summary>
        System.Action OnOculta
        {
            set
            {
                callbackOculta = value;
            }
        }



        public static void MuestraEspera()
        {
            if (instancia != null)
            {
                instancia.Muestra();
            }
        }

        public static void MuestraEspera(bool conDialogo)
        {
            if (instancia != null)
            {
                instancia.Muestra(conDialogo);
            }
        }

        public static void MuestraEspera(bool conDialogo, System.Action callback)
        {
            if (instancia != null)
            {
                instancia.Muestra(conDialogo, callback);
            }
        }

        public static void OcultaEspera()
        {
            if (instancia != null)
            {
                instancia.Oculta();
            }
        }

        public static void OcultaEspera(System.Action callback)
        {
            if (instancia != null)
            {
                instancia.Oculta(callback);
            }
        }

        public static void CompletaEspera()
        {
            if (instancia != null)
            {
                instancia.Completa();
            }
        }

        public static void CompletaEspera(bool exito)
        {
            if (instancia != null)
            {
                instancia.Completa(exito);
            }
        }

        public static bool CompletadoResultadoEspera
        {
            set
            {
                if (instancia != null)
                {
                    instancia.CompletadoResultado = value;
                }
            }
        }
        public static System.Action OnOcultaEspera
        {
            set
            {
                if (instancia != null)
                {
                    instancia.OnOculta = value;
                }
            }
        }
    }
}
