/*
 * Shows the local user's avatar panel and slides it in and out through the BloqueMovil component
 * on the same object. Muestra reads the anonymous and offline flags of UsuarioLocal.Usuario to
 * pick which buttons, avatar image, name and points to show. Awake finds the child objects by
 * path, and Start wires the three buttons. The animando and visible flags are shared by Muestra,
 * Oculta and the button listeners, so clicks only act after a show has finished and before a hide
 * begins. Handlers come from OnEditar, OnRegistrar and OnSalir, and Register or Exit clicks also
 * remove any bubble made by AvisoRegistro.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
    /// <summary>
    /// Avatar del usuario
    /// </summary>

    public class AvatarUsuario : MonoBehaviour
    {
        //
        // Variables locales
        //

        private Action callbackMuestra, callbackOculta, callbackEditar, callbackRegistrar, callbackSalir;
        private RectTransform rectTransform;
        /// <summary>
        /// Does the slide movement; the completion callbacks passed to it are the only place
        /// animando is cleared.
        /// </summary>
        private BloqueMovil bloqueMovil;
        private Button botonEditar, botonSalir, botonRegistrar;
        private GameObject imagenAvatar, imagenAnonimo, imagenOffline;
        private Text textoNombre;
        private GameObject puntos;
        private Text textoPuntos;
        private PuntoBocadillo puntoBocadillo;
        /// <summary>
        /// Bubble made by AvisoRegistro, or null; only one is kept because AvisoRegistro destroys
        /// the previous one first.
        /// </summary>
        private Bocadillo bocadillo;

        /// <summary>
        /// True from the start of Muestra or Oculta until BloqueMovil reports that it finished;
        /// while true, both methods and all button clicks are ignored.
        /// </summary>
        private bool animando;
        /// <summary>
        /// Set only when a show completes, and cleared as soon as a hide starts.
        /// </summary>
        private bool visible;        

        //
        // Inicialización
        //

        void Awake()
        {
            rectTransform = this.GetComponent<RectTransform>();
            bloqueMovil = this.GetComponent<BloqueMovil>();

            // The paths must match the child names exactly; if Find returns null, GetComponent
            // throws in Awake and the panel is left unset.
            botonEditar = this.transform.Find("Boton Editar").GetComponent<Button>();
            botonSalir = this.transform.Find("Boton Salir").GetComponent<Button>();
            botonRegistrar = this.transform.Find("Boton Registrar").GetComponent<Button>();

            textoNombre = this.transform.Find("Ribbon/Nombre").GetComponent<Text>();

            imagenAvatar = this.transform.Find("Avatar/Imagen Avatar").gameObject;
            imagenAnonimo = this.transform.Find("Avatar/Imagen Anonimo").gameObject;
            imagenOffline = this.transform.Find("Avatar/Imagen Offline").gameObject;

            puntos = this.transform.Find("Puntos").gameObject;
            textoPuntos = puntos.transform.Find("Texto Puntos").GetComponent<Text>();

            // The bubble anchor is a child of the Register button, so the promo bubble appears
            // next to that button.
            puntoBocadillo = botonRegistrar.transform.Find("Punto Bocadillo").GetComponent<PuntoBocadillo>();
        }

        void Start()
        {
            // Listeners are added in Start so every lookup from Awake is already done.
            ConfiguraAcciones();
        }

        //
        // Configuración de las acciones
        //

        private void ConfiguraAcciones()
        {
            // Clicks during an animation or while hidden are dropped with no sound; each handler
            // may be null.
            botonEditar.onClick.AddListener(() => { if(!animando && visible) { SonidosMenu.Boton(); if (callbackEditar != null) callbackEditar(); } });
            // The bubble is destroyed before the handler runs so it does not stay on screen after
            // the user acts.
            botonRegistrar.onClick.AddListener(() => { if (!animando && visible) { SonidosMenu.Boton(); if (bocadillo != null) Destroy(bocadillo.gameObject); if(callbackRegistrar != null) callbackRegistrar(); } });
            botonSalir.onClick.AddListener(() => { if (!animando && visible) { SonidosMenu.Boton(); if (bocadillo != null) Destroy(bocadillo.gameObject); if(callbackSalir != null) callbackSalir(); } });
        }

        //
        // Aviso para registrarse
        //

        public void AvisoRegistro()
        {
            if (bocadillo != null)
                Destroy(bocadillo.gameObject);

            // Any earlier bubble was destroyed above, so repeated calls replace it rather than
            // stacking.
            bocadillo = Bocadillo.Crea(puntoBocadillo, "Regístrate aquí en CyvaRex Sports Party", Bocadillo.Tipo.PROMO, true, null);
        }

        //
        // Mostrar
        //

        public void Muestra()
        {
            Muestra(null);
        }

        public void Muestra(Action callback)
        {
            // A call made while animating is dropped entirely: its callback is neither stored nor
            // invoked.
            if (!animando)
            {
                animando = true;
                // Kept in a field so the BloqueMovil completion lambda can run it later.
                this.callbackMuestra = callback;

                // Actualizamos UI

                botonEditar.gameObject.SetActive(!UsuarioLocal.Usuario.EsAnonimo && !UsuarioLocal.Usuario.ModoOffline);
                botonRegistrar.gameObject.SetActive(UsuarioLocal.Usuario.EsAnonimo);
                botonSalir.gameObject.SetActive(!UsuarioLocal.Usuario.ModoOffline);

                // If a user is both anonymous and offline, the anonymous and offline images are
                // both active.
                imagenAnonimo.SetActive(UsuarioLocal.Usuario.EsAnonimo);
                imagenOffline.SetActive(UsuarioLocal.Usuario.ModoOffline);
                imagenAvatar.SetActive(!UsuarioLocal.Usuario.EsAnonimo && !UsuarioLocal.Usuario.ModoOffline);

                // Anonymous takes precedence over offline, so a user who is both is labelled
                // "Invitado".
                if (!UsuarioLocal.Usuario.EsAnonimo && !UsuarioLocal.Usuario.ModoOffline)
                    textoNombre.text = UsuarioLocal.Usuario.NombreUsuario;
                else if (UsuarioLocal.Usuario.EsAnonimo)
                    textoNombre.text = "Invitado";
                else if (UsuarioLocal.Usuario.ModoOffline)
                    textoNombre.text = "Sin conexión";

                puntos.SetActive(!UsuarioLocal.Usuario.EsAnonimo && !UsuarioLocal.Usuario.ModoOffline);
                // The text is refreshed even when the points block is hidden.
                textoPuntos.text = Core.FormateaNumero(UsuarioLocal.Usuario.Puntos) + " <size=16>pts</size>";

                // Visible becomes true only here, once the movement has ended.
                bloqueMovil.Muestra(() => { animando = false; visible = true; if (callbackMuestra != null) callbackMuestra(); });
            }
        }

        //
        // Ocultar
        //

        public void Oculta()
        {
            Oculta(null);
        }

        public void Oculta(Action callback)
        {
            if (!animando)
            {
                animando = true;
                // Cleared before the movement starts, so clicks stop for the whole hide.
                visible = false;
                this.callbackOculta = callback;

                // Only animando is cleared at the end; visible was already set to false above.
                bloqueMovil.Oculta(() => { animando = false; if (callbackOculta != null) callbackOculta(); });
            }
        }

        //
        // Propiedades
        //

        public bool Animando
        {
            get { return animando; }
        }

        public bool Visible
        {
            get { return visible; }
        }

        /// <summary>
        /// Write-only; each assignment replaces the previous handler, and null disables the action.
        /// </summary>
        public Action OnEditar
        {
            set { this.callbackEditar = value; }
        }

        public Action OnRegistrar
        {
            set { this.callbackRegistrar = value; }
        }

        public Action OnSalir
        {
            set { this.callbackSalir = value; }
        }
    }
}
