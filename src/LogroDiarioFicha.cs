/*
 * Drives one daily achievement card: its text colour, status sprite, progress text, claim button
 * and completion tick all follow two flags, Logrado and Cobrado. Each property setter redraws the
 * whole visible state from both flags, so they can be set in any order once Awake has found the
 * child objects. Pressing the claim button asks the Online service to redeem the achievement's
 * code. On success the card updates the user's stored achievement and coins, then shrinks the
 * button and bounces in the tick through chained iTween animations guarded by animando.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
    public class LogroDiarioFicha : MonoBehaviour
    {
        private RectTransform rectTransform;
        private RectTransform rectTransformFondo;
        private Image imageLogroEstado;
        private Text textoLogro;
        private GameObject marcaCompletado;
        private Button botonCobrar;
        private Text textoMonedasBotonCobrar;
        private GameObject avance;
        private Text textoAvance;

        /// <summary>
        /// These sprites and colours are set in the Inspector. The sprites can also be replaced
        /// through ImagenCompletado and ImagenPendiente.
        /// </summary>
        public Sprite imagenLogroPendiente;
        public Sprite imagenLogroCompletado;
        public Color colorTextoNoLogrado;
        public Color colorTextoPendiente;
        public Color colorTextoCompletado;

        private LogroDefinicion.Cual cual;
        private string codigo = string.Empty;
        private bool cobrado;
        private bool logrado;
        private int recompensa;
        private bool animando;

        /// <summary>
        /// One-shot triggers, settable from the Inspector; Update acts on each and clears it within
        /// a frame.
        /// </summary>
        public bool cambiaLogrado;
        public bool cambiaCobrado;
        public bool desapareceBoton;
        public bool apareceTick;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            rectTransformFondo = transform.Find("Fondo").GetComponent<RectTransform>();
            imageLogroEstado = transform.Find("Logro Estado").GetComponent<Image>();
            textoLogro = transform.Find("Texto").GetComponent<Text>();
            marcaCompletado = transform.Find("Marca Completado").gameObject;
            botonCobrar = transform.Find("Boton Cobrar Punto/Boton Cobrar").GetComponent<Button>();
            textoMonedasBotonCobrar = botonCobrar.transform.Find("Texto").GetComponent<Text>();
            avance = transform.Find("Avance").gameObject;
            textoAvance = avance.transform.Find("Texto").GetComponent<Text>();
            animando = false;
            // Both fields are still false here, so this shows the card as not achieved: progress
            // visible, button and tick hidden.
            Logrado = logrado;
            Cobrado = cobrado;
        }

        private void Start()
        {
            ConfiguraAcciones();
        }

        private void ConfiguraAcciones()
        {
            // Clicks only act on an achieved, unclaimed card; the wait overlay stays up until the
            // redeem callback reports a result.
            botonCobrar.onClick.AddListener(delegate ()
            {
                if (Logrado && !Cobrado)
                {
                    SonidosMenu.BotonLevantado();
                    Espera.MuestraEspera(true);
                    // The callback's recompensa parameter hides the field, so the coins added
                    // below are the amount the server returns, not the figure shown on the button.
                    Online.Redimir(UsuarioLocal.Usuario.IdUsuario, Codigo, delegate (Online.RedimirStatus resultado, int recompensa)
                    {
                        if (resultado == Online.RedimirStatus.CORRECTO)
                        {
                            var logrosJuego = UsuarioLocal.Usuario.LogrosDiarios[Core.JuegoActivo.idJuego];
                            // Marks this achievement, keyed by Cual, for the active game in the
                            // user's stored daily achievements.
                            logrosJuego[Cual].estado = 99;
                            Espera.CompletadoResultadoEspera = true;
                            UsuarioLocal.Usuario.Monedas += recompensa;
                            Core.OnCambioMonedas();
                            // Cobrado is not changed here; the claimed look comes from the button
                            // shrink, the colour fade and the tick animation that OcultaBoton
                            // starts.
                            OcultaBoton();
                        }
                        else
                        {
                            Espera.CompletadoResultadoEspera = false;
                        }
                    });
                }
            });
        }

        private void Update()
        {
            if (cambiaLogrado)
            {
                cambiaLogrado = false;
                Logrado = !Logrado;
            }
            if (cambiaCobrado)
            {
                cambiaCobrado = false;
                Cobrado = !Cobrado;
            }
            if (desapareceBoton)
            {
                desapareceBoton = false;
                OcultaBoton();
            }
            if (apareceTick)
            {
                apareceTick = false;
                MuestraTick();
            }
        }

        private void OcultaBoton()
        {
            if (!animando && Logrado && !Cobrado)
            {
                animando = true;
                // Two tweens run side by side: the button scales from 1 to 0 in 0.15 s, and the
                // text colour fades over 0.4 s. Only the first has a completion method, so the
                // tick starts before the fade has finished.
                iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "OcultaBotonUpdate", "oncomplete", "OcultaBotonComplete"));
                iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.4f, "ignoretimescale", true, "onupdate", "ColorCobradoUpdate"));
            }
        }

        private void OcultaBotonUpdate(float paso)
        {
            botonCobrar.transform.localScale = new Vector3(paso, paso, 1);
        }

        private void OcultaBotonComplete()
        {
            // animando must be cleared before MuestraTick, whose own guard would otherwise reject
            // the call.
            animando = false;
            MuestraTick();
        }

        private void ColorCobradoUpdate(float paso)
        {
            // Linear blend per channel with alpha fixed at 1 by the three-argument Color
            // constructor. Example: a red of 0.2 pending and 1.0 completed gives 0.6 at step 0.5.
            textoLogro.color = new Color(colorTextoPendiente.r + (colorTextoCompletado.r - colorTextoPendiente.r) * paso, colorTextoPendiente.g + (colorTextoCompletado.g - colorTextoPendiente.g) * paso, colorTextoPendiente.b + (colorTextoCompletado.b - colorTextoPendiente.b) * paso);
        }

        private void MuestraTick()
        {
            if (!animando && Logrado && !Cobrado)
            {
                animando = true;
                // The tick starts at zero scale before it is activated, so it never flashes at
                // full size.
                marcaCompletado.transform.localScale = new Vector3(0f, 0f, 1f);
                marcaCompletado.SetActive(true);
                // The ease-out bounce makes the scale overshoot and settle at 1 over one second.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraTickUpdate", "oncomplete", "MuestraTickComplete"));
            }
        }

        private void MuestraTickUpdate(float paso)
        {
            marcaCompletado.transform.localScale = new Vector3(paso, paso, 1);
        }

        private void MuestraTickComplete()
        {
            animando = false;
        }

        public LogroDefinicion.Cual Cual
        {
            get { return cual; }
            set { cual = value; }
        }

        public bool Logrado
        {
            get
            {
                return logrado;
            }
            // The setter touches UI fields found in Awake, so it cannot be used before Awake has
            // run. States by (Logrado, Cobrado): (false, false) shows progress; (true, false)
            // shows the claim button; (true, true) shows the tick.
            set
            {
                logrado = value;
                textoLogro.color = value ? (Cobrado ? colorTextoCompletado : colorTextoPendiente) : colorTextoNoLogrado;
                imageLogroEstado.sprite = value ? imagenLogroCompletado : imagenLogroPendiente;
                avance.SetActive(!value && !Cobrado);
                marcaCompletado.SetActive(value && Cobrado);
                botonCobrar.gameObject.SetActive(value && !Cobrado);
            }
        }

        public bool Cobrado
        {
            get
            {
                return cobrado;
            }
            // Same state table as Logrado, except that the status sprite is left as it is.
            set
            {
                cobrado = value;
                textoLogro.color = value ? colorTextoCompletado : (Logrado ? colorTextoPendiente : colorTextoNoLogrado);
                avance.SetActive(!value && !Logrado);
                marcaCompletado.SetActive(Logrado && value);
                botonCobrar.gameObject.SetActive(Logrado && !value);
            }
        }

        public int Recompensa
        {
            get { return recompensa; }
            // Only displays the amount on the claim button; the redeem call credits whatever the
            // server returns.
            set
            {
                recompensa = value;
                textoMonedasBotonCobrar.text = value.ToString();
            }
        }

        public bool Animando
        {
            get
            {
                return animando;
            }
        }

        public string Descripcion
        {
            set { textoLogro.text = value; }
        }

        public string Avance
        {
            set { textoAvance.text = value; }
        }

        public string Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }

        /// <summary>
        /// Only stores the sprite; the status image changes the next time Logrado is set.
        /// </summary>
        public Sprite ImagenCompletado
        {
            set { imagenLogroCompletado = value; }
        }

        public Sprite ImagenPendiente
        {
            set { imagenLogroPendiente = value; }
        }
    }
}
