/*
 * Runs a modal notice dialog: a dark FondoNegro background plus a box that is scaled from 0 to 1
 * to show it and back to 0 to hide it, using iTween ValueTo. Size, title and text are held in
 * public fields. The Muestra overloads store them and then call Muestra(Action), which runs
 * ActualizaDialogo to push them to the UI before animating. An empty title switches to the text
 * element laid out without a title. Clicks reach OnClick and the close button reaches
 * OnClickCerrar. Muestra clears OnClick, so a click handler has to be assigned after Muestra is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace CyvaRex.SportsParty
{
    /// <summary>
    /// Dialogo con un aviso
    /// </summary>

    public class Aviso : MonoBehaviour
    {
        //
        // Variables locales
        //

        private Action callbackMuestra, callbackOculta, callbackClick, callbackClickCerrar;

        /// <summary>
        /// Background dimmer, faded over the same time as the box.
        /// </summary>
        private FondoNegro fondoNegro;
        private RectTransform cuadroAviso;
        private Text textoTitulo;
        private Text textoAvisoConTitulo;
        private Text textoAvisoSinTitulo;
        private Button botonCerrar;

        /// <summary>
        /// Recomputed from titulo in ActualizaDialogo, so an inspector value is overwritten.
        /// </summary>
        public bool conTitulo;
        public bool conBoton;
        /// <summary>
        /// Only read in ActualizaDialogo, where it toggles the close button.
        /// </summary>
        public bool conCerrar;
        /// <summary>
        /// Applied as the box's sizeDelta, so they are in that RectTransform's units.
        /// </summary>
        public int ancho;
        public int alto;
        public string titulo, aviso;

        /// <summary>
        /// Blocks a new Muestra or Oculta while a tween is running; it is cleared in
        /// MuestraComplete or OcultaComplete.
        /// </summary>
        private bool animando;
        private bool visible;

        /// <summary>
        /// When ticked, Update opens a sample dialog once.
        /// </summary>
        public bool muestraAvisoDebug;
        
        //
        // Inicialización
        //

        void Awake()
        {
            fondoNegro = this.transform.Find("Fondo Negro").GetComponent<FondoNegro>();
            cuadroAviso = this.transform.Find("Cuadro Aviso").GetComponent<RectTransform>();
            textoAvisoConTitulo = this.transform.Find("Cuadro Aviso/Texto Aviso Con Titulo").GetComponent<Text>();
            textoAvisoSinTitulo = this.transform.Find("Cuadro Aviso/Texto Aviso Sin Titulo").GetComponent<Text>();
            textoTitulo = this.transform.Find("Cuadro Aviso/Titulo Aviso").GetComponent<Text>();
            botonCerrar = this.transform.Find("Cuadro Aviso/Boton Cerrar").GetComponent<Button>();
        }

        void Start()
        {
            // Inspector values are applied first; then the dialog starts hidden: background off
            // and box inactive at zero scale.
            ActualizaDialogo();

            fondoNegro.Visible = false;
            cuadroAviso.gameObject.SetActive(false);
            cuadroAviso.localScale = new Vector3(0.0f, 0.0f, 1.0f);
            visible = false;

            // The close button only raises OnClickCerrar and does not hide the dialog itself.
            botonCerrar.onClick.AddListener(() => { if (callbackClickCerrar != null) callbackClickCerrar(); });
        }

        void Update()
        {
            if(muestraAvisoDebug)
            {
                // The flag is reset first so the sample opens once. OnClick is set after Muestra
                // because Muestra clears it.
                muestraAvisoDebug = false;
                Muestra(500, 200, "PRUEBA", "TEST");
                callbackClick = () => { Oculta(); };
            }
        }

        //
        // Interacción
        //

        public void Click(BaseEventData eventData)
        {
            // The event data is not read; the event is just forwarded to OnClick if it is set.
            if (callbackClick != null) callbackClick();
        }

        //
        // Mostrado
        //

        public void Muestra(int ancho, int alto, string aviso)
        {
            // Overloads without a title pass string.Empty, which ActualizaDialogo treats as no
            // title.
            Muestra(ancho, alto, aviso, string.Empty, null);
        }

        public void Muestra(int ancho, int alto, string aviso, string titulo)
        {
            Muestra(ancho, alto, aviso, titulo, null);
        }

        public void Muestra(int ancho, int alto, string aviso, Action callback)
        {
            Muestra(ancho, alto, aviso, string.Empty, callback);
        }

        public void Muestra(int ancho, int alto, string aviso, string titulo, Action callback)
        {
            // These fields are stored even if Muestra below is ignored because an animation is
            // running; they then apply at the next ActualizaDialogo.
            this.ancho = ancho;
            this.alto = alto;

            this.titulo = titulo;
            this.aviso = aviso;

            Muestra(callback);
        }

        public void Muestra()
        {
            Muestra(null);
        }

        public void Muestra(Action callback)
        {
            if (!animando)
            {
                this.callbackMuestra = callback;
                // The handler from any earlier dialog is dropped, so callers set OnClick after
                // calling Muestra.
                this.callbackClick = null;

                SonidosMenu.PopupAbrir();

                // Content and size are applied before the box is activated, so the box never shows
                // stale text.
                ActualizaDialogo();

                animando = true;

                cuadroAviso.gameObject.SetActive(true);
                // The box always starts from zero scale, even if it was left elsewhere.
                cuadroAviso.localScale = new Vector3(0.0f, 0.0f, 1.0f);

                fondoNegro.Muestra(Config.tiempoAvisoMostrar);

                // iTween calls the onupdate and oncomplete methods by name, so renaming
                // MuestraUpdate or MuestraComplete breaks the animation. With ignoretimescale, the
                // animation still plays when Time.timeScale is 0.
                iTween.ValueTo(this.gameObject, iTween.Hash(
                    "from", 0.0f, "to", 1.0f,
                    "time", Config.tiempoAvisoMostrar,
                    "ignoretimescale", true,
                    "easetype", Config.easeAvisoMostrar,
                    "onupdate", "MuestraUpdate", "oncomplete", "MuestraComplete"));
            }
        }

        private void MuestraUpdate(float paso)
        {
            // Both axes use the same value and z stays at 1. For example, paso 0.5 draws the box
            // at half size.
            cuadroAviso.localScale = new Vector3(paso, paso, 1.0f);
        }

        private void MuestraComplete()
        {
            // Visible becomes true only after the box has reached full scale.
            this.visible = true;
            animando = false;

            if (callbackMuestra != null)
                callbackMuestra();
        }

        //
        // Ocultado
        //

        public void Oculta()
        {
            Oculta(null);
        }

        public void Oculta(Action callback)
        {
            if (!animando)
            {
                this.callbackOculta = callback;

                SonidosMenu.PopupCerrar();

                animando = true;
                // Visible is cleared at the start of the hide, not at the end.
                visible = false;

                fondoNegro.Oculta(Config.tiempoAvisoOcultar);

                iTween.ValueTo(this.gameObject, iTween.Hash(
                    "from", 1.0f, "to", 0.0f,
                    "time", Config.tiempoAvisoOcultar,
                    "ignoretimescale", true,
                    "easetype", Config.easeAvisoOcultar,
                    "onupdate", "OcultaUpdate", "oncomplete", "OcultaComplete"));
            }
        }

        private void OcultaUpdate(float paso)
        {
            cuadroAviso.localScale = new Vector3(paso, paso, 1.0f);
        }

        private void OcultaComplete()
        {
            animando = false;
            // Deactivating the box and resetting its scale restores the starting state that Start
            // set.
            cuadroAviso.gameObject.SetActive(false);
            cuadroAviso.localScale = new Vector3(0.0f, 0.0f, 1.0f);

            if(callbackOculta != null) callbackOculta();
        }

        //
        // Dialogos
        //

        public void ActualizaDialogo()
        {
            // The box size is set from the stored width and height.
            cuadroAviso.sizeDelta = new Vector2(ancho, alto);

            // A null titulo is not equal to string.Empty, so it counts as having a title.
            conTitulo = titulo != string.Empty;

            textoTitulo.gameObject.SetActive(conTitulo);
            // Exactly one of the two text elements is active; both get the same text so either
            // layout can show it.
            textoAvisoConTitulo.gameObject.SetActive(conTitulo);
            textoAvisoSinTitulo.gameObject.SetActive(!conTitulo);

            textoTitulo.text = titulo;
            textoAvisoConTitulo.text = aviso;
            textoAvisoSinTitulo.text = aviso;

            botonCerrar.gameObject.SetActive(conCerrar);
        }

        //
        // Propiedades
        //

        public Action OnClick
        {
            get { return callbackClick; }
            set { this.callbackClick = value; }
        }

        public Action OnClickCerrar
        {
            get { return callbackClickCerrar; }
            set { this.callbackClickCerrar = value; }
        }

        /// <summary>
        /// Both setters change the flag directly without a tween; setting Animando to true blocks
        /// Muestra and Oculta until it is cleared.
        /// </summary>
        public bool Animando
        {
            get { return this.animando; }
            set { this.animando = value; }
        }

        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }

        public bool ConTitulo
        {
            get { return this.conTitulo; }
            set { this.conTitulo = value; }
        }

        public Vector2 Tamano
        {
            get { return new Vector2(ancho, alto); }
            // The int casts truncate, so (120.7, 80.9) is stored as 120 by 80.
            set { this.ancho = (int)value.x; this.alto = (int)value.y; }
        }

        public string Titulo
        {
            get { return this.titulo; }
            set { this.titulo = value; }
        }

        public string Texto
        {
            get { return this.aviso; }
            set { this.aviso = value; }
        }
    }
}
