/*
 * Runs a loading screen that shows the active game's mission box, then a play button once loading
 * has finished. Muestra fills the box from the selected mode's data and animates the box and the
 * loading text in. The caller reports loading through Cargado. The play button appears when the
 * box is shown (listo), loading is done (cargado) and no guarded tween is running; this is
 * triggered either from the box's completion callback or from Update. Oculta shrinks the button
 * and box, then fades and disables the background image before calling its callback. The animando
 * flag keeps guarded tweens from overlapping, and ReseteaElementos must run before the screen is
 * shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CyvaRex.SportsParty
{
    public class PantallaCarga : MonoBehaviour
    {
        /// <summary>
        /// Callbacks held until an iTween completion method or the play button runs them;
        /// callbackJugar is set through OnJugar.
        /// </summary>
        private Action callbackMuestraCuadro;
        private Action callbackOcultaCuadro;
        private Action callbackJugar;
        private Action callbackOculta;

        private Image imagenCarga;
        private Text textoCarga;
        private RectTransform textoCargaRectTransform;

        private RectTransform cuadroMision;
        private Text tituloMision;
        private Text descripcionMision;
        private Image imagenMision;

        private Button botonAceptar;
        private RectTransform botonAceptarRectTransform;

        /// <summary>
        /// animando is true while a guarded tween runs (box in or out, button in, background fade)
        /// and blocks starting another; listo becomes true once the box has finished growing;
        /// cargado comes from outside through Cargado; botonMostrado keeps the button tween from
        /// starting twice.
        /// </summary>
        private bool animando;
        private bool listo;
        private bool cargado;
        private bool botonMostrado;

        private void Awake()
        {
            // Children are found by exact name, so renaming one in the hierarchy makes Find return
            // null and GetComponent throw.
            this.imagenCarga = this.transform.Find("Imagen Carga").GetComponent<Image>();
            this.textoCarga = this.transform.Find("Cargando Texto").GetComponent<Text>();
            this.textoCargaRectTransform = this.textoCarga.GetComponent<RectTransform>();

            this.cuadroMision = this.transform.Find("Cuadro Mision").GetComponent<RectTransform>();
            this.tituloMision = this.cuadroMision.Find("Titulo Mision").GetComponent<Text>();
            this.descripcionMision = this.cuadroMision.Find("Descripcion Mision").GetComponent<Text>();
            this.imagenMision = this.cuadroMision.Find("Imagen Mision").GetComponent<Image>();

            this.botonAceptar = this.transform.Find("Boton Aceptar").GetComponent<Button>();
            this.botonAceptarRectTransform = this.botonAceptar.GetComponent<RectTransform>();
        }

        private void Start()
        {
            this.ConfiguraElementos();
            this.ReseteaElementos();
        }

        private void Update()
        {
            // Covers the case where Cargado becomes true after the box has already appeared;
            // MuestraBotonJugar sets botonMostrado, so this fires only once per reset.
            if (cargado && listo && !animando && !botonMostrado)
            {
                OcultaCargando();
                MuestraBotonJugar();
            }
        }

        private void ConfiguraElementos()
        {
            // Clearing first keeps a repeated setup from stacking listeners.
            this.botonAceptar.onClick.RemoveAllListeners();
            this.botonAceptar.onClick.AddListener(() =>
            {
                // Clicks are ignored during a tween, or before loading and the box have both
                // finished.
                if (cargado && listo && !animando)
                {
                    if (callbackJugar != null)
                    {
                        callbackJugar();
                    }
                }
            });
        }

        public void ReseteaElementos()
        {
            // animando is cleared here; it stays true after Oculta's fade, so Muestra's box tween
            // cannot start until this reset runs.
            this.Visible = false;
            this.animando = false;

            this.imagenCarga.gameObject.SetActive(true);

            this.imagenCarga.color = new Color(1f, 1f, 1f, 1f);
            this.textoCarga.text = "Cargando...";

            this.tituloMision.text = string.Empty;
            this.descripcionMision.text = string.Empty;

            // Scale 0 hides the box, the loading text and the button; the show tweens grow them
            // from 0 to 1.
            this.cuadroMision.localScale = new Vector3(0f, 0f, 1f);
            this.textoCargaRectTransform.localScale = new Vector3(0f, 0f, 1f);
            this.botonAceptarRectTransform.localScale = new Vector3(0f, 0f, 1f);

            this.cargado = false;
            this.listo = false;
            this.botonMostrado = false;
        }

        public void Muestra(Action callback)
        {
            // The mode is read from the user's per-game mode table at the active game's id, and
            // that mode's name, description and image fill the box.
            this.tituloMision.text = Core.JuegoActivo.DatosModo(UsuarioLocal.Usuario.ModoJuego[Core.JuegoActivo.idJuego]).nombre;
            this.descripcionMision.text = Core.JuegoActivo.DatosModo(UsuarioLocal.Usuario.ModoJuego[Core.JuegoActivo.idJuego]).descripcion;
            this.imagenMision.sprite = Core.JuegoActivo.DatosModo(UsuarioLocal.Usuario.ModoJuego[Core.JuegoActivo.idJuego]).imagen;

            // The loading text tween is unguarded and runs alongside the box tween.
            MuestraCargando();
            MuestraCuadro(() =>
            {
                if (callback != null)
                {
                    callback();
                }
                // animando was cleared just before this callback, so if loading already finished
                // the button tween can start here; otherwise Update starts it once Cargado is set.
                if (cargado)
                {
                    OcultaCargando();
                    MuestraBotonJugar();
                }
            });
        }

        public void Oculta(Action callback)
        {
            // Stored for FadeaFondoComplete, which runs after the box has shrunk and the fade has
            // ended.
            this.callbackOculta = callback;
            OcultaBotonJugar();
            OcultaCuadro(() =>
            {
                // animando is set again for the fade, and nothing on the hide path clears it
                // afterwards.
                if (!animando)
                {
                    animando = true;
                    FadeaFondo();
                }
            });
        }

        private void MuestraCuadro()
        {
            MuestraCuadro(null);
        }

        private void MuestraCuadro(Action callback)
        {
            // While another guarded tween runs this does nothing, and the callback is never
            // called.
            if (!animando)
            {
                animando = true;
                this.callbackMuestraCuadro = callback;
                // iTween sends values from 0 to 1 over 0.5 s to the method named in onupdate, then
                // calls the one named in oncomplete; the names are strings, so renaming those
                // methods breaks the tween. ignoretimescale keeps it running when Time.timeScale
                // is 0.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraCuadroUpdate", "oncomplete", "MuestraCuadroComplete"));
            }
        }

        private void MuestraCuadroUpdate(float paso)
        {
            // z stays 1 while x and y follow the tween, e.g. paso 0.5 gives a box at half width
            // and height.
            this.cuadroMision.localScale = new Vector3(paso, paso, 1f);
        }

        private void MuestraCuadroComplete()
        {
            // Update needs listo before it shows the button; animando is cleared before the
            // callback so the callback can start the next guarded tween.
            listo = true;
            if (animando)
            {
                animando = false;
            }
            if (callbackMuestraCuadro != null)
            {
                callbackMuestraCuadro();
            }
        }

        private void OcultaCuadro()
        {
            OcultaCuadro(null);
        }

        private void OcultaCuadro(Action callback)
        {
            if (!animando)
            {
                animando = true;
                this.callbackOcultaCuadro = callback;
                // A shorter 0.3 s ease-out shrink from 1 to 0, reported through named methods like
                // the show tween.
                iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "OcultaCuadroUpdate", "oncomplete", "OcultaCuadroComplete"));
            }
        }

        private void OcultaCuadroUpdate(float paso)
        {
            this.cuadroMision.localScale = new Vector3(paso, paso, 1f);
        }

        private void OcultaCuadroComplete()
        {
            if (animando)
            {
                animando = false;
            }
            if (callbackOcultaCuadro != null)
            {
                callbackOcultaCuadro();
            }
        }

        private void MuestraCargando()
        {
            // It has no oncomplete and never touches animando, so it neither blocks the guarded
            // tweens nor is blocked by them.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraCargandoUpdate"));
        }

        private void MuestraCargandoUpdate(float paso)
        {
            this.textoCargaRectTransform.localScale = new Vector3(paso, paso, 1f);
        }

        private void OcultaCargando()
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "OcultaCargandoUpdate"));
        }

        private void OcultaCargandoUpdate(float paso)
        {
            this.textoCargaRectTransform.localScale = new Vector3(paso, paso, 1f);
        }

        private void MuestraBotonJugar()
        {
            if (!animando && !botonMostrado)
            {
                animando = true;
                // botonMostrado is set together with animando, so the tween starts once per reset
                // even if Update and Muestra's callback both get here.
                botonMostrado = true;
                iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraBotonJugarUpdate", "oncomplete", "MuestraBotonJugarComplete"));
            }
        }

        private void MuestraBotonJugarUpdate(float paso)
        {
            this.botonAceptarRectTransform.localScale = new Vector3(paso, paso, 1f);
        }

        private void MuestraBotonJugarComplete()
        {
            if (animando)
            {
                animando = false;
            }
        }

        private void OcultaBotonJugar()
        {
            // Shrinks the button without resetting botonMostrado, so the button can only reappear
            // after ReseteaElementos.
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "OcultaBotonJugarUpdate"));
        }

        private void OcultaBotonJugarUpdate(float paso)
        {
            this.botonAceptarRectTransform.localScale = new Vector3(paso, paso, 1f);
        }

        private void FadeaFondo()
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "FadeaFondoUpdate", "oncomplete", "FadeaFondoComplete"));
        }

        private void FadeaFondoUpdate(float paso)
        {
            this.imagenCarga.color = new Color(1f, 1f, 1f, paso);
        }

        private void FadeaFondoComplete()
        {
            // The final transparent state is set explicitly and the image is disabled;
            // ReseteaElementos enables it again at full alpha.
            this.imagenCarga.color = new Color(1f, 1f, 1f, 0f);
            this.imagenCarga.gameObject.SetActive(false);
            if (callbackOculta != null)
            {
                callbackOculta();
            }
        }

        public bool Visible
        {
            set
            {
                // Scales the whole screen to 1 or 0 instead of deactivating it, so Update and
                // running tweens keep working while it is hidden.
                this.GetComponent<RectTransform>().localScale = new Vector3((value ? 1f : 0f), (value ? 1f : 0f), 1f);
            }
        }

        public bool Cargado
        {
            set
            {
                // Set by the loader; if the box is already shown, Update reacts on the next frame.
                this.cargado = value;
            }
        }

        public Action OnJugar
        {
            set
            {
                this.callbackJugar = value;
            }
        }
    }
}
