/*
 * Controls one panel of a three-slot horizontal selector: the panel rests left, centre or right,
 * at scale 0.6 on the sides and 1.0 in the centre, and shows a sprite and name taken from
 * Core.JuegoActivo.coches. Awake caches the RectTransform and Start looks up the child image, text
 * and upgrade button, so Configura, BotonMejorarVisible and the button click all depend on Start
 * having run. The public Mueve methods start iTween value tweens whose update and completion
 * handlers, found by their string names, move and scale the panel. Those handlers also fire the
 * owner's arriba, abajo and super abajo hooks at fixed points and, for moves into or out of the
 * centre, fade the upgrade button. The animando flag lets only one move run at a time, and
 * posicionCuadro changes only when a move finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty { 
    /// <summary>
    /// Needs a RectTransform on the same object and children named "Imagen Coche", "Nombre Coche"
    /// and "Boton Mejora" carrying Image, Text and Button components.
    /// </summary>
    public class SelectorCochesElemento : MonoBehaviour {
        
        /// <summary>
        /// Hooks set through OnMueveArriba, OnMueveAbajo and OnMueveSuperAbajo. Each is invoked
        /// only after a null check, so a hook left unset is simply skipped.
        /// </summary>
        private Action callbackMueveArriba;
        private Action callbackMueveAbajo;
        private Action callbackMueveSuperAbajo;
        
        /// <summary>
        /// Holds the callback from the Bloquea call that is waiting. A Bloquea call made while
        /// another is waiting is ignored, so its callback is never stored or run.
        /// </summary>
        private Action callbackMovimientoCompleto;
        /// <summary>
        /// Run by the upgrade button's click listener, and only while posicionCuadro is CENTRO.
        /// </summary>
        private Action callbackBotonMejorar;
        
        /// <summary>
        /// Cached in Awake, and every position and scale write goes through it.
        /// </summary>
        private RectTransform rectTransform;
        /// <summary>
        /// These three are found by child name in ConfiguraAcciones, which runs from Start. They
        /// stay null until then.
        /// </summary>
        private Image imagenCoche;
        private Text textoCoche;
        private Button botonMejora;
        
        /// <summary>
        /// Set by Configura and read only there, as an index into Core.JuegoActivo.coches.
        /// </summary>
        private int cocheId;

        /// <summary>
        /// The three slots. The PosicionCuadro setter maps them to x = -100, 0 and +100, with scale
        /// 0.6, 1.0 and 0.6.
        /// </summary>
        public enum Posicion
        {
            IZQUIERDA,
            CENTRO,
            DERECHA
        }
        
        /// <summary>
        /// Holds the last settled slot. Moves write this field only in their final completion
        /// handler, so during a move it still holds the starting slot. Writing the field directly
        /// also skips the snap and hook that the PosicionCuadro setter performs.
        /// </summary>
        private Posicion posicionCuadro;
        
        /// <summary>
        /// Set at the start of every Mueve method and cleared in its last completion handler. While
        /// it is set, further move calls are ignored, not queued. Neither the PosicionCuadro setter
        /// nor MuestraBotonMejora checks it.
        /// </summary>
        private bool animando;
        /// <summary>
        /// Guards Bloquea the way animando guards moves, independently of it, so a wait and a move
        /// can overlap.
        /// </summary>
        private bool bloqueado;
        
        /// <summary>
        /// One-shot triggers polled in Update. Setting either one to true, from the Inspector or
        /// from code, starts one fade, and the flag is cleared at once.
        /// </summary>
        public bool muestraBotonMejora = false;
        public bool ocultaBotonMejora = false;
        
        /// <summary>
        /// Awake this instance.
        /// </summary>
        private void Awake()
        {
            // Done in Awake so that the PosicionCuadro setter works even if it is called before
            // this object's Start.
            rectTransform = GetComponent<RectTransform>();
        }
        
        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start()
        {
            // Child lookups happen here, not in Awake, so Configura and BotonMejorarVisible must
            // not be called before this object's Start.
            ConfiguraAcciones();
        }
        
        /// <summary>
        /// Update this instance.
        /// </summary>
        private void Update()
        {
            // Each flag is cleared before its fade starts, so setting it once gives exactly one
            // fade. If both flags are set in the same frame, both fades are started, the fade-in
            // first.
            if (muestraBotonMejora)
            {
                muestraBotonMejora = false;
                MuestraBotonMejora(true);
            }
            
            if (ocultaBotonMejora)
            {
                ocultaBotonMejora = false;
                MuestraBotonMejora(false);
            }
        }
        
        /// <summary>
        /// Configures the acciones.
        /// </summary>
        private void ConfiguraAcciones()
        {
            // transform.Find returns null for a missing child, and calling GetComponent on that
            // throws. The three names must therefore match the hierarchy exactly.
            imagenCoche = transform.Find("Imagen Coche").GetComponent<Image>();
            textoCoche = transform.Find("Nombre Coche").GetComponent<Text>();
            botonMejora = transform.Find("Boton Mejora").GetComponent<Button>();
            
            // The listener reads posicionCuadro at click time. That field changes only when a move
            // completes, so clicks during a move away from the centre still fire the callback,
            // while clicks during a move toward it do not.
            botonMejora.onClick.AddListener(() =>
            {
                if (posicionCuadro == Posicion.CENTRO && callbackBotonMejorar != null)
                {
                    callbackBotonMejorar();
                }
            });
        }
        
        /// <summary>
        /// Gets or sets the on mueve arriba.
        /// </summary>
        /// <value>On mueve arriba.</value>
        public Action OnMueveArriba
        {
            // Assigning the property replaces any earlier handler rather than adding to it. The
            // arriba hook fires when the setter snaps to CENTRO and at the midpoint of each
            // side-to-centre move.
            get
            {
                return callbackMueveArriba;
            }
            
            set
            {
                callbackMueveArriba = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the on mueve abajo.
        /// </summary>
        /// <value>On mueve abajo.</value>
        public Action OnMueveAbajo
        {
            // The abajo hook fires when the setter snaps to either side, at the start of each
            // side-to-centre move and at the midpoint of each centre-to-side move.
            get
            {
                return callbackMueveAbajo;
            }
            
            set
            {
                callbackMueveAbajo = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the on mueve super abajo.
        /// </summary>
        /// <value>On mueve super abajo.</value>
        public Action OnMueveSuperAbajo
        {
            // The super abajo hook fires only at the start of the two side-to-side moves.
            get
            {
                return callbackMueveSuperAbajo;
            }
            
            set
            {
                callbackMueveSuperAbajo = value;
            }
        }
        
        /// <summary>
        /// Configura el indicado
        /// </summary>
        /// <param name="cual">Cual.</param>
        public void Configura(int cual)
        {
            // Must run after Start, because imagenCoche and textoCoche are null before it. cual
            // must be a valid index into Core.JuegoActivo.coches. The panel's slot and position
            // are left unchanged.
            cocheId = cual;
            
            imagenCoche.sprite = Core.JuegoActivo.coches[cocheId].imagenCoche;
            textoCoche.text = Core.JuegoActivo.coches[cocheId].nombre;
        }
        
        /// <summary>
        /// Gets or Sets the posicion cuadro.
        /// </summary>
        /// <value>The posicion cuadro.</value>
        public Posicion PosicionCuadro
        {
            get
            {
                return posicionCuadro;
            }
            
            set
            {
                // Setting the property snaps the panel at once, with no tween, and fires one hook:
                // CENTRO fires arriba and either side fires abajo. It does not stop a running
                // move, whose next update overwrites the snapped position and whose completion
                // overwrites this field.
                posicionCuadro = value;
                
                switch (posicionCuadro)
                {
                    case Posicion.IZQUIERDA:
                        // anchoredPosition is a Vector2, so the Vector3 converts implicitly and z
                        // is dropped. x is measured from the panel's anchors.
                        rectTransform.anchoredPosition = new Vector3(-100.0f, 0.0f, 0.0f);
                        rectTransform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
                        
                        if (callbackMueveAbajo != null)
                        {
                            callbackMueveAbajo();
                        }
                        
                        break;
                        
                    case Posicion.CENTRO:
                        rectTransform.anchoredPosition = new Vector3(0.0f, 0.0f, 0.0f);
                        rectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        
                        if (callbackMueveArriba != null)
                        {
                            callbackMueveArriba();
                        }
                        
                        break;
                        
                    case Posicion.DERECHA:
                        rectTransform.anchoredPosition = new Vector3(100.0f, 0.0f, 0.0f);
                        rectTransform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
                        
                        if (callbackMueveAbajo != null)
                        {
                            callbackMueveAbajo();
                        }
                        
                        break;
                }
            }
        }
        
        /// <summary>
        /// Muestra el boton mejora
        /// </summary>
        /// <param name="sentido">Sentido.</param>
        private void MuestraBotonMejora(bool sentido)
        {
            // Fades the upgrade button image's alpha over 0.3 s. true tweens 0→1 and false tweens
            // 1→0. Each call starts from the fixed end value, not from the current alpha. With
            // ignoretimescale the fade keeps running when Time.timeScale is 0. The update handler
            // is found by its string name, so renaming it means changing this string too.
            iTween.ValueTo(gameObject, iTween.Hash("from", sentido ? 0.0f : 1.0f,
                                                   "to", sentido ? 1.0f : 0.0f,
                                                   "time", 0.3f,
                                                   "ignoretimescale", true,
                                                   "easetype", iTween.EaseType.easeOutCirc, 
                                                   "onupdate", "MuestraBotonMejoraUpdate"));
        }
        
        /// <summary>
        /// Muestra el boton de mejora update
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void MuestraBotonMejoraUpdate(float paso)
        {
            // Only alpha changes; the white tint leaves the sprite's own colours as they are. The
            // Button stays enabled, so clicks are still filtered only by the CENTRO check in the
            // listener.
            botonMejora.image.color = new Color(1.0f, 1.0f, 1.0f, paso);
        }

        /// <summary>
        /// Sets the boton mejora visible.
        /// </summary>
        /// <value><c>true</c> if boton mejora visible; otherwise, 
        /// <c>false</c>.</value>
        public bool BotonMejorarVisible
        {
            set
            {
                // Instant counterpart of MuestraBotonMejora, with no tween. It also needs Start to
                // have run, and it does not stop a fade in progress.
                botonMejora.image.color = new Color(1.0f, 1.0f, 1.0f, value ? 1.0f : 0.0f);
            }
        }
        
        /// <summary>
        /// Mueves the centro derecha.
        /// </summary>
        public void MueveCentroDerecha()
        {
            // Centre to right in two 0.3 s phases with an overshoot. Phase one eases in from x 0
            // to 150 and from scale 1.0 to 0.7. Its completion handler then fires abajo, fades the
            // button out and plays phase two, which settles at x 100, scale 0.6.
            if (!animando)
            {
                animando = true;
                
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f,
                                                       "to", 1.0f,
                                                       "time", 0.3f,
                                                       "ignoretimescale", true,
                                                       "easetype", iTween.EaseType.easeInSine, 
                                                       "onupdate", "MueveCentroDerechaUpdate",
                                                       "oncomplete", "MueveCentroDerechaComplete"));
            }
        }
        
        /// <summary>
        /// Mueves the centro derecha update.
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void MueveCentroDerechaUpdate(float paso)
        {
            // paso runs 0→1, so at paso 0.5 the panel is at x = 75 with scale 0.85.
            rectTransform.anchoredPosition = new Vector3(paso * 150.0f, 0.0f, 0.0f);
            rectTransform.localScale = new Vector3(1.0f - 0.3f * paso, 1.0f - 0.3f * paso, 1.0f);
        }
        
        /// <summary>
        /// Mueves the centro derecha complete.
        /// </summary>
        private void MueveCentroDerechaComplete()
        {
            // Runs at the overshoot point, so the abajo hook and the button fade-out begin halfway
            // through the whole 0.6 s move.
            MueveAbajo();
            MuestraBotonMejora(false);
            
            iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f,
                                                   "to", 0.0f,
                                                   "time", 0.3f,
                                                   "ignoretimescale", true,
                                                   "easetype", iTween.EaseType.easeOutSine, 
                                                   "onupdate", "MueveCentroDerechaVuelveUpdate",
                                                   "oncomplete", "MueveCentroDerechaVuelveComplete"));
        }
        
        /// <summary>
        /// Mueves the centro derecha vuelve update.
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void MueveCentroDerechaVuelveUpdate(float paso)
        {
            // Phase two runs paso 1→0, so x goes 150→100 and scale 0.7→0.6. This starts where
            // phase one ended and ends on the DERECHA snap values.
            rectTransform.anchoredPosition = new Vector3(100.0f + (paso * 50.0f), 0.0f, 0.0f);
            rectTransform.localScale = new Vector3(0.6f + 0.1f * paso, 0.6f + 0.1f * paso, 1.0f);
        }
        
        /// <summary>
        /// Mueves the centro derecha vuelve complete.
        /// </summary>
        private void MueveCentroDerechaVuelveComplete()
        {
            // The setter is bypassed here, so the hook does not fire a second time and no snap
            // happens. Both fields change together only at the very end of the move.
            animando = false;
            posicionCuadro = Posicion.DERECHA;
        }
        
        /// <summary>
        /// Mueves the izquierda centro.
        /// </summary>
        public void MueveIzquierdaCentro()
        {
            // Left to centre in two phases. abajo fires at the start. Phase one backs away to x
            // -150 while scale grows to 0.7. Then arriba fires, the button fades in, and phase two
            // swings the panel to x 0 at full scale.
            if (!animando)
            {
                animando = true;
                MueveAbajo();
                
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f,
                                                       "to", 1.0f,
                                                       "time", 0.3f,
                                                       "ignoretimescale", true,
                                                       "easetype", iTween.EaseType.easeInSine, 
                                                       "onupdate", "MueveIzquierdaCentroUpdate",
                                                       "oncomplete", "MueveIzquierdaCentroComplete"));
            }
        }
        
        /// <summary>
        /// Mueves the izquierda centro update.
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void MueveIzquierdaCentroUpdate(float paso)
        {
            // x = -100 - 50·paso and scale = 0.6 + 0.1·paso. At paso 1 that gives -150 and 0.7,
            // the values phase two starts from.
            rectTransform.anchoredPosition = new Vector3(-100.0f + (paso * -50.0f), 0.0f, 0.0f);
            rectTransform.localScale = new Vector3(0.6f + 0.1f * paso, 0.6f + 0.1f * paso, 1.0f);
        }
        
        /// <summary>
        /// Mueves the izquierda centro complete.
        /// </summary>
        private void MueveIzquierdaCentroComplete()
        {
            MueveArriba();
            MuestraBotonMejora(true);
            
            iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f,
                                                   "to", 0.0f,
                                                   "time", 0.3f,
                                                   "ignoretimescale", true,
                                                   "easetype", iTween.EaseType.easeOutSine, 
                                                   "onupdate", "MueveIzquierdaCentroVuelveUpdate",
                                                   "oncomplete", "MueveIzquierdaCentroVuelveComplete"));
        }
        
        /// <summary>
        /// Mueves the izquierda centro vuelve update.
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void MueveIzquierdaCentroVuelveUpdate(float paso)
        {
            // paso runs 1→0. At 1 this gives -150 and 0.7; at 0 it gives 0 and 1.0, the CENTRO
            // snap values.
            rectTransform.anchoredPosition = new Vector3(-150.0f * paso, 0.0f, 0.0f);
            rectTransform.localScale = new Vector3(1.0f - 0.3f * paso, 1.0f - 0.3f * paso, 1.0f);
        }
        
        /// <summary>
        /// Mueves the izquierda centro vuelve complete.
        /// </summary>
        private void MueveIzquierdaCentroVuelveComplete()
        {
            // From here on the button listener accepts clicks, because the field is now CENTRO.
            animando = false;
            posicionCuadro = Posicion.CENTRO;
        }
        
        /// <summary>
        /// Mueves the derecha izquierda.
        /// </summary>
        public void MueveDerechaIzquierda()
        {
            // A side-to-side jump is one 0.6 s ease-in-out phase with no overshoot and a fixed
            // scale of 0.6. Only the super abajo hook fires, at the start. The button fade is not
            // touched, since posicionCuadro never becomes CENTRO during the move.
            if (!animando)
            {
                animando = true;
                MueveSuperAbajo();
                
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f,
                                                       "to", 1.0f,
                                                       "time", 0.6f,
                                                       "ignoretimescale", true,
                                                       "easetype", iTween.EaseType.easeInOutSine, 
                                                       "onupdate", "MueveDerechaIzquierdaUpdate",
                                                       "oncomplete", "MueveDerechaIzquierdaComplete"));
            }
        }
        
        /// <summary>
        /// Mueves the derecha izquierda update.
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void MueveDerechaIzquierdaUpdate(float paso)
        {
            // x = 100 - 200·paso: 100 at paso 0, 0 at 0.5 and -100 at 1.
            rectTransform.anchoredPosition = new Vector3(100.0f - 200.0f * paso, 0.0f, 0.0f);
            rectTransform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
        }
        
        /// <summary>
        /// Mueves the derecha izquierda complete.
        /// </summary>
        private void MueveDerechaIzquierdaComplete()
        {
            // Single-phase moves finish here directly, with no second tween.
            animando = false;
            posicionCuadro = Posicion.IZQUIERDA;
        }
        
        /// <summary>
        /// Mueves the centro izquierda.
        /// </summary>
        public void MueveCentroIzquierda()
        {
            // Mirror of MueveCentroDerecha. Phase one goes to x -150 at scale 0.7. Then abajo
            // fires and the button fades out, and phase two settles at x -100, scale 0.6.
            if (!animando)
            {
                animando = true;
                
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f,
                                                       "to", 1.0f,
                                                       "time", 0.3f,
                                                       "ignoretimescale", true,
                                                       "easetype", iTween.EaseType.easeInSine, 
                                                       "onupdate", "MueveCentroIzquierdaUpdate",
                                                       "oncomplete", "MueveCentroIzquierdaComplete"));
            }
        }
        
        /// <summary>
        /// Mueves the centro izquierda update.
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void MueveCentroIzquierdaUpdate(float paso)
        {
            // At paso 1 this gives x -150 and scale 0.7, the values phase two starts from.
            rectTransform.anchoredPosition = new Vector3(paso * -150.0f, 0.0f, 0.0f);
            rectTransform.localScale = new Vector3(1.0f - 0.3f * paso, 1.0f - 0.3f * paso, 1.0f);
        }
        
        /// <summary>
        /// Mueves the centro izquierda complete.
        /// </summary>
        private void MueveCentroIzquierdaComplete()
        {
            MueveAbajo();
            MuestraBotonMejora(false);
            
            iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f,
                                                   "to", 0.0f,
                                                   "time", 0.3f,
                                                   "ignoretimescale", true,
                                                   "easetype", iTween.EaseType.easeOutSine, 
                                                   "onupdate", "MueveCentroIzquierdaVuelveUpdate",
                                                   "oncomplete", "MueveCentroIzquierdaVuelveComplete"));
        }
        
        /// <summary>
        /// Mueves the centro izquierda vuelve update.
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void MueveCentroIzquierdaVuelveUpdate(float paso)
        {
            // Same formula as MueveIzquierdaCentroUpdate, but run 1→0 here: x is -150 at paso 1
            // and -100 at paso 0.
            rectTransform.anchoredPosition = new Vector3(-100.0f + (paso * -50.0f), 0.0f, 0.0f);
            rectTransform.localScale = new Vector3(0.6f + 0.1f * paso, 0.6f + 0.1f * paso, 1.0f);
        }
        
        /// <summary>
        /// Mueves the centro izquierda vuelve complete.
        /// </summary>
        private void MueveCentroIzquierdaVuelveComplete()
        {
            animando = false;
            posicionCuadro = Posicion.IZQUIERDA;
        }
        
        /// <summary>
        /// Mueves the derecha centro.
        /// </summary>
        public void MueveDerechaCentro()
        {
            // Mirror of MueveIzquierdaCentro. abajo fires first, phase one backs out to x 150 at
            // scale 0.7, then arriba fires, the button fades in, and phase two reaches the centre.
            if (!animando)
            {
                animando = true;
                MueveAbajo();
                
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f,
                                                       "to", 1.0f,
                                                       "time", 0.3f,
                                                       "ignoretimescale", true,
                                                       "easetype", iTween.EaseType.easeInSine, 
                                                       "onupdate", "MueveDerechaCentroUpdate",
                                                       "oncomplete", "MueveDerechaCentroComplete"));
            }
        }
        
        /// <summary>
        /// Mueves the derecha centro update.
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void MueveDerechaCentroUpdate(float paso)
        {
            // At paso 1 this gives x = 150 and scale 0.7, the start of phase two.
            rectTransform.anchoredPosition = new Vector3(100.0f + (paso * 50.0f), 0.0f, 0.0f);
            rectTransform.localScale = new Vector3(0.6f + 0.1f * paso, 0.6f + 0.1f * paso, 1.0f);
        }
        
        /// <summary>
        /// Mueves the derecha centro complete.
        /// </summary>
        private void MueveDerechaCentroComplete()
        {
            MueveArriba();
            MuestraBotonMejora(true);
            
            iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f,
                                                   "to", 0.0f,
                                                   "time", 0.3f,
                                                   "ignoretimescale", true,
                                                   "easetype", iTween.EaseType.easeOutSine, 
                                                   "onupdate", "MueveDerechaCentroVuelveUpdate",
                                                   "oncomplete", "MueveDerechaCentroVuelveComplete"));
        }
        
        /// <summary>
        /// Mueves the derecha centro vuelve update.
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void MueveDerechaCentroVuelveUpdate(float paso)
        {
            // paso runs 1→0, taking x from 150 to 0 and scale from 0.7 to 1.0.
            rectTransform.anchoredPosition = new Vector3(150.0f * paso, 0.0f, 0.0f);
            rectTransform.localScale = new Vector3(1.0f - 0.3f * paso, 1.0f - 0.3f * paso, 1.0f);
        }
        
        /// <summary>
        /// Mueves the derecha centro vuelve complete.
        /// </summary>
        private void MueveDerechaCentroVuelveComplete()
        {
            animando = false;
            posicionCuadro = Posicion.CENTRO;
        }
        
        /// <summary>
        /// Mueves the izquierda derecha.
        /// </summary>
        public void MueveIzquierdaDerecha()
        {
            // Mirror of MueveDerechaIzquierda: one 0.6 s phase at a fixed scale of 0.6, with super
            // abajo fired at the start.
            if (!animando)
            {
                animando = true;
                MueveSuperAbajo();
                
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f,
                                                       "to", 1.0f,
                                                       "time", 0.6f,
                                                       "ignoretimescale", true,
                                                       "easetype", iTween.EaseType.easeInOutSine, 
                                                       "onupdate", "MueveIzquierdaDerechaUpdate",
                                                       "oncomplete", "MueveIzquierdaDerechaComplete"));
            }
        }
        
        /// <summary>
        /// Mueves the izquierda derecha update.
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void MueveIzquierdaDerechaUpdate(float paso)
        {
            // x = -100 + 200·paso, reaching 100 at paso 1, the DERECHA snap x.
            rectTransform.anchoredPosition = new Vector3(-100.0f + 200.0f * paso, 0.0f, 0.0f);
            rectTransform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
        }
        
        /// <summary>
        /// Mueves the izquierda derecha complete.
        /// </summary>
        private void MueveIzquierdaDerechaComplete()
        {
            animando = false;
            posicionCuadro = Posicion.DERECHA;
        }
        
        /// <summary>
        /// Mueves the arriba.
        /// </summary>
        private void MueveArriba()
        {
            // These three helpers null-check before invoking. The PosicionCuadro setter makes the
            // same checks inline rather than calling them.
            if (callbackMueveArriba != null)
            {
                callbackMueveArriba();
            }
        }
        
        /// <summary>
        /// Mueves the abajo.
        /// </summary>
        private void MueveAbajo()
        {
            if (callbackMueveAbajo != null)
            {
                callbackMueveAbajo();
            }
        }
        
        /// <summary>
        /// Mueves the super abajo.
        /// </summary>
        private void MueveSuperAbajo()
        {
            if (callbackMueveSuperAbajo != null)
            {
                callbackMueveSuperAbajo();
            }
        }
        
        /// <summary>
        /// Bloquea el valor
        /// </summary>
        public void Bloquea(Action callback)
        {
            // Uses a 0.8 s real-time value tween as a timer. Its update handler does nothing, so
            // the panel does not change and only the completion matters. It does not check
            // animando, so it can run during a move.
            if (!bloqueado)
            {
                bloqueado = true;
                callbackMovimientoCompleto = callback;
                
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f,
                                                       "to", 1, 
                                                       "time", 0.8f,
                                                       "ignoretimescale", true,
                                                       "onupdate", "BloqueaUpdate",
                                                       "oncomplete", "BloqueaComplete"));
            }
        }
        
        /// <summary>
        /// Bloquea the update.
        /// </summary>
        /// <param name="paso">Paso.</param>
        private void BloqueaUpdate(float paso)
        {
            
        }
        
        /// <summary>
        /// Bloquea the complete.
        /// </summary>
        private void BloqueaComplete()
        {
            // bloqueado is cleared before the callback runs, so the callback can call Bloquea
            // again to start another wait.
            bloqueado = false;
            
            if (callbackMovimientoCompleto != null)
            {
                callbackMovimientoCompleto();
            }
        }
        
        /// <summary>
        /// Sets the on boton mejorar.
        /// </summary>
        /// <value>The on boton mejorar.</value>
        public Action OnBotonMejorar
        {
            set
            {
                // Replaces any previous handler. The click listener reads the field when clicked,
                // so this can be set before or after Start.
                callbackBotonMejorar = value;
            }
        }
    }
}
