/*
 * Runs a modal popup with an email field that opens and closes with a scale animation over a
 * darkened background. Muestra clears the field and tweens the box's scale from 0 to 1; Oculta
 * tweens it back to 0 and then deactivates the box. The animando flag is shared by both: while one
 * animation runs, any other Muestra or Oculta call is dropped, not queued. The two buttons only
 * forward to callbacks assigned through OnClickRecuperar and OnClickCerrar. Setting the public
 * muestraRecupera flag shows the popup on the next frame and makes both buttons close it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace CyvaRex.SportsParty
{
    public class RecuperarPassword : MonoBehaviour {
//Acciones
        private Action callbackMuestra;
        /// <summary>
        /// Handler for the recover button. Each call to Muestra sets it to null, so it has to be
        /// assigned after Muestra to survive.
        /// </summary>
        public Action OnClickRecuperar
        {
            set { callbackClickRecuperar = value; }
            get { return callbackClickRecuperar; }
        }
        public Action OnClickCerrar
        {
            set { callbackClickCerrar = value; }
            get { return callbackClickCerrar; }
        }
        /// <summary>
        /// Run once when the hide animation completes; each Oculta call that is not blocked
        /// replaces it, including with null.
        /// </summary>
        private Action callbackOculta;
        private Action callbackClickRecuperar;
        private Action callbackClickCerrar;
//Variables
        private FondoNegro fondoNegro;
        private RectTransform cuadroAviso;
        private Button botonCerrar;
        private Button botonRecuperar;
        private InputField textoDireccionCorreo;

        /// <summary>
        /// True from the start of a show or hide until its completion handler runs.
        /// </summary>
        private bool animando;
        /// <summary>
        /// Set to true only once a show finishes, and set to false as soon as a hide starts.
        /// </summary>
        private bool visible;

        public string DireccionCorreo
        {
            // Read live from the input at the time of access; each Muestra empties it first.
            get { return textoDireccionCorreo.text; }
        }

        /// <summary>
        /// Polled every frame in Update. Setting it, from the inspector or another script, triggers
        /// one show.
        /// </summary>
        public bool muestraRecupera = false;

        void Awake(){
            // Children are looked up by exact path, so a renamed or moved child makes GetComponent
            // run on null and throw here.
            fondoNegro = transform.Find("Fondo Negro").GetComponent<FondoNegro>();
            cuadroAviso = transform.Find("Cuadro Input").GetComponent<RectTransform>();
            botonCerrar = transform.Find("Cuadro Input/Boton Cerrar").GetComponent<Button>();
            botonRecuperar = transform.Find("Cuadro Input/Boton Entrar").GetComponent<Button>();
            textoDireccionCorreo = transform.Find("Cuadro Input/Direccion Correo").GetComponent<InputField>();
        }
        
        void Start(){
            fondoNegro.Visible = false;
            cuadroAviso.gameObject.SetActive(false);
            // Zero x and y scale hides the box, and a z of 1 keeps it flat. This matches the value
            // the show tween starts from.
            cuadroAviso.localScale = new Vector3(0f, 0f, 1f);
            visible = false;

            // The lambdas read the callback fields at click time, so handlers assigned after Start
            // still take effect.
            botonCerrar.onClick.AddListener( () => {
                if(callbackClickCerrar != null)
                    callbackClickCerrar();
                return;
            });
            
            botonRecuperar.onClick.AddListener( () => {
                if(callbackClickRecuperar != null)
                    callbackClickRecuperar();
                return;
            });
        }
        
        void Update(){
            if(muestraRecupera)
            {
                // The flag is cleared first so the show runs once per time it is set.
                muestraRecupera = false;
                Muestra();
                // These are assigned after Muestra because Muestra nulls callbackClickRecuperar.
                // In the reverse order the recover button would do nothing.
                callbackClickCerrar = () => {
                    Oculta();
                };
                callbackClickRecuperar = () => {
                    Oculta();
                };
            }

        }
        
        #region Funciones Publicas
        public void Muestra(){
            Muestra(null);
        }
        public void Muestra(Action callback){
            // A request made while an animation is running is ignored with no feedback. The
            // caller's callback is then never run.
            if(animando == false){
                callbackMuestra = callback;
                // Only the recover handler is cleared here. The close handler from a previous
                // opening remains in place.
                callbackClickRecuperar = null;
                SonidosMenu.PopupAbrir();
                animando = true;
                textoDireccionCorreo.text = string.Empty;
                cuadroAviso.gameObject.SetActive(true);
                cuadroAviso.localScale = new Vector3(0f, 0f, 1f);
                fondoNegro.Muestra(Config.tiempoAvisoMostrar);
                // iTween calls MuestraUpdate and MuestraComplete by name, so renaming them
                // silently breaks the animation. With ignoretimescale the tween still runs when
                // Time.timeScale is 0.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0f, 
                                                       "to", 1f, 
                                                       "time", Config.tiempoAvisoMostrar,
                                                       "ignoretimescale", true,
                                                       "easetype", Config.easeAvisoMostrar, 
                                                       "onupdate", "MuestraUpdate", 
                                                       "oncomplete", "MuestraComplete"));
            }
        }
        
        public void Oculta(){
            Oculta(null);
        }
        public void Oculta(Action callback){
            if(animando == false){
                callbackOculta = callback;
                SonidosMenu.PopupCerrar();
                animando = true;
                // Visible becomes false at the start of the hide, not when it ends.
                visible = false;
                fondoNegro.Oculta(Config.tiempoAvisoOcultar);
                iTween.ValueTo(gameObject, iTween.Hash("from", 1f, 
                                                       "to", 0f, 
                                                       "time", Config.tiempoAvisoOcultar,
                                                       "ignoretimescale", true,
                                                       "easetype", Config.easeAvisoOcultar,
                                                       "onupdate", "OcultaUpdate", 
                                                       "oncomplete", "OcultaComplete"));
            }
        }
        #endregion
        #region Funciones Privadas
        
        private void MuestraUpdate(float paso){
            cuadroAviso.localScale = new Vector3(paso, paso, 1f);
        }
        private void MuestraComplete(){
            visible = true;
            animando = false;
            if(callbackMuestra != null)
                callbackMuestra();
        }
        
        private void OcultaUpdate(float paso){
            cuadroAviso.localScale = new Vector3(paso, paso, 1f);
        }
        private void OcultaComplete(){
            animando = false;
            // The box is deactivated and its scale reset to zero, so the next Muestra starts from
            // the same hidden state as after Start.
            cuadroAviso.gameObject.SetActive(false);
            cuadroAviso.localScale = new Vector3(0f, 0f, 1f);
            if(callbackOculta != null)
                callbackOculta();
        }
        #endregion
    }
}
