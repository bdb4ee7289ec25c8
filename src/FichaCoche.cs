/*
 * Drives a car details panel: it fills the name, picture, description and four upgrade bars from
 * Core.JuegoActivo.coches, scales itself in and out with iTween, and spins a halo while shown or
 * animating. Start hides the panel and wires the close button and each bar's purchase callback, so
 * Configura can only run after Start. A purchase shows the Espera dialog, then either deducts
 * coins offline or asks Online.Mejora online. It hands the outcome to Espera as a deferred result
 * and, on success, raises the stat count and refreshes the bars. The animando flag is shared by
 * the tweens and the purchases, so while either is in progress, further purchases, closing,
 * showing and hiding are refused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CyvaRex.SportsParty
{
    public class FichaCoche : MonoBehaviour
    {
        /// <summary>
        /// Each callback is stored per call; callbackError reports refused purchases to whatever
        /// was set through OnError.
        /// </summary>
        private System.Action callbackMostrar;
        private System.Action callbackOcultar;
        private System.Action callbackCerrar;
        private System.Action<string> callbackError;

        private Button botonCerrar;
        private RectTransform rectTransform;
        private RectTransform haloCoche;
        private FichaCocheBarra barraVelocidad;
        private FichaCocheBarra barraAceleracion;
        private FichaCocheBarra barraManejo;
        private FichaCocheBarra barraPeso;

        private Image imagenCoche;
        private Text nombreCoche;
        private Text descripcionCoche;
        /// <summary>
        /// Index into Core.JuegoActivo.coches set by Configura; the purchase handlers read it when
        /// they run, and the online ones only when the reply arrives.
        /// </summary>
        private int cocheSeleccionado;

        /// <summary>
        /// Guards every action: the tweens and a pending purchase set it, and the close button,
        /// purchases, Muestra and Oculta do nothing while it is true.
        /// </summary>
        private bool animando;
        private bool visible;

        /// <summary>
        /// Halo spin rate: localEulerAngles are in degrees, so the halo turns by -15 degrees each
        /// second, reaching -30 after two.
        /// </summary>
        private float giro = -15;
        // Use this for initialization
        void Awake()
        {

            rectTransform = GetComponent<RectTransform>();
            haloCoche = transform.Find("Coche/Imagen Halo").GetComponent<RectTransform>();
        }
        // Use this for initialization
        void Start()
        {
            animando = false;
            // Goes through the property, so the panel starts at scale 0 and inactive.
            Visible = false;

            // Finds the text and image children as well as the bars, so Configura depends on this
            // having run.
            ConfiguraAcciones();

        }

        void Update()
        {
            if (animando || visible)
            {
                // Scaled by Time.deltaTime, so the spin follows the game's time scale while the
                // show and hide tweens ignore it. It also runs while animando is set, so the halo
                // keeps turning during the hide tween until OcultaComplete.
                haloCoche.localEulerAngles += new Vector3(0, 0, giro * Time.deltaTime);
            }
        }

        private void ConfiguraAcciones()
        {
            imagenCoche = transform.Find("Coche/Imagen Coche").GetComponent<Image>();
            nombreCoche = transform.Find("Nombre Coche").GetComponent<Text>();
            descripcionCoche = transform.Find("Descripcion Coche").GetComponent<Text>();
            
            botonCerrar = transform.Find("Boton Cerrar").GetComponent<Button>();
            // Only forwards the click, and hiding is left to the OnCerrar handler. Clicks are
            // ignored during a tween or purchase, while the panel is hidden, or when no handler is
            // set.
            botonCerrar.onClick.AddListener( () =>
            {
                if( !animando && visible && callbackCerrar != null )
                {
                    callbackCerrar();
                }
            });
            
            barraVelocidad = transform.Find("Estadisticas Velocidad").GetComponent<FichaCocheBarra>();
            barraAceleracion = transform.Find("Estadisticas Aceleracion").GetComponent<FichaCocheBarra>();
            barraManejo = transform.Find("Estadisticas Manejo").GetComponent<FichaCocheBarra>();
            barraPeso = transform.Find("Estadisticas Peso").GetComponent<FichaCocheBarra>();

            // The four purchase handlers differ only in the stat and bar they touch. Each one sets
            // animando and shows the Espera dialog before settling the purchase, so a second click
            // cannot start another purchase in the meantime.
            barraVelocidad.OnComprar = (int cantidad) =>
            {
                if( !animando && visible )
                {
                    animando = true;
                    SonidosMenu.Boton();
                    // The result set below is stored by Espera and applied once its 0.3 s show
                    // tween has finished, even offline, where the result is known at once.
                    Espera.MuestraEspera(true);

                    if (UsuarioLocal.Usuario.ModoOffline)
                    {
                        // The player may spend down to zero: with 100 coins, a cost of 100 is
                        // accepted and leaves 0, while a cost of 101 is refused.
                        if (cantidad <= UsuarioLocal.Usuario.Monedas)
                        {
                            UsuarioLocal.Usuario.Monedas -= cantidad;
                            Core.OnCambioMonedas();
                            // Set before the local data changes; with the dialog on, Espera shows
                            // the finished mark and then hides itself.
                            Espera.CompletadoResultadoEspera = true;
                            // comprada is raised before ActualizaBarras, so the costs it reads are
                            // taken after the count has changed.
                            Core.JuegoActivo.coches[cocheSeleccionado].velocidad.comprada++;
                            barraVelocidad.AnadeCuadro();
                            ActualizaBarras();
                        }
                        else
                        {
                            Espera.CompletadoResultadoEspera = false;
                            // callbackError is called without a null check, so OnError has to be
                            // set before a purchase can be refused. The false result makes Espera
                            // hide without the finished mark.
                            callbackError("No tienes suficientes monedas");
                        }
                        // Released at once offline, since the purchase is already settled.
                        animando = false;
                    }
                    else
                    {
                        // Online, the coins and the stat change only after the reply. animando
                        // stays true until the callback runs, blocking the panel for that whole
                        // time.
                        Online.Mejora(Core.JuegoActivo.coches[cocheSeleccionado].idCocheAPI, Online.MejoraCual.VELOCIDAD, cantidad, resultado =>
                        {
                            if (resultado == Online.MejoraStatus.CORRECTO)
                            {
                                // Coins are deducted locally only on CORRECTO; any other status
                                // leaves them untouched and reports Online.MejoraMensaje.
                                UsuarioLocal.Usuario.Monedas -= cantidad;
                                Core.OnCambioMonedas();

                                Espera.CompletadoResultadoEspera = true;
                                Core.JuegoActivo.coches[cocheSeleccionado].velocidad.comprada++;
                                barraVelocidad.AnadeCuadro();
                                ActualizaBarras();
                            }
                            else
                            {
                                Espera.CompletadoResultadoEspera = false;
                                callbackError(Online.MejoraMensaje);
                            }

                            animando = false;
                        });
                    }
                }
            };

            // Same flow as the speed handler, applied to aceleracion.
            barraAceleracion.OnComprar = (int cantidad) =>
            {
                if (!animando && visible)
                {
                    animando = true;
                    SonidosMenu.Boton();
                    Espera.MuestraEspera(true);

                    if (UsuarioLocal.Usuario.ModoOffline)
                    {
                        if (cantidad <= UsuarioLocal.Usuario.Monedas)
                        {
                            UsuarioLocal.Usuario.Monedas -= cantidad;
                            Core.OnCambioMonedas();
                            Espera.CompletadoResultadoEspera = true;
                            Core.JuegoActivo.coches[cocheSeleccionado].aceleracion.comprada++;
                            barraAceleracion.AnadeCuadro();
                            ActualizaBarras();
                        }
                        else
                        {
                            Espera.CompletadoResultadoEspera = false;
                            callbackError("No tienes suficientes monedas");
                        }
                        animando = false;
                    }
                    else
                    {
                        Online.Mejora(Core.JuegoActivo.coches[cocheSeleccionado].idCocheAPI, Online.MejoraCual.ACELERACION, cantidad, resultado =>
                        {
                            if (resultado == Online.MejoraStatus.CORRECTO)
                            {
                                
                                UsuarioLocal.Usuario.Monedas -= cantidad;
                                Core.OnCambioMonedas();
                                Espera.CompletadoResultadoEspera = true;
                                Core.JuegoActivo.coches[cocheSeleccionado].aceleracion.comprada++;
                                barraAceleracion.AnadeCuadro();
                                ActualizaBarras();
                            }
                            else
                            {
                                Espera.CompletadoResultadoEspera = false;
                                callbackError(Online.MejoraMensaje);
                            }

                            animando = false;
                        });
                    }
                }
            };

            // Same flow, applied to manejo.
            barraManejo.OnComprar = (int cantidad) =>
            {
                if (!animando && visible)
                {
                    animando = true;
                    SonidosMenu.Boton();
                    Espera.MuestraEspera(true);
                    
                    if (UsuarioLocal.Usuario.ModoOffline)
                    {
                        if (cantidad <= UsuarioLocal.Usuario.Monedas)
                        {
                            UsuarioLocal.Usuario.Monedas -= cantidad;
                            Core.OnCambioMonedas();
                            Espera.CompletadoResultadoEspera = true;
                            Core.JuegoActivo.coches[cocheSeleccionado].manejo.comprada++;
                            barraManejo.AnadeCuadro();
                            ActualizaBarras();
                        }
                        else
                        {
                            Espera.CompletadoResultadoEspera = false;
                            callbackError("No tienes suficientes monedas");
                        }
                        animando = false;
                    }
                    else
                    {
                        Online.Mejora(Core.JuegoActivo.coches[cocheSeleccionado].idCocheAPI, Online.MejoraCual.MANEJO, cantidad, resultado =>
                        {
                            if (resultado == Online.MejoraStatus.CORRECTO)
                            {
                                UsuarioLocal.Usuario.Monedas -= cantidad;
                                Core.OnCambioMonedas();
                                Espera.CompletadoResultadoEspera = true;
                                Core.JuegoActivo.coches[cocheSeleccionado].manejo.comprada++;
                                barraManejo.AnadeCuadro();
                                ActualizaBarras();
                            }
                            else
                            {
                                Espera.CompletadoResultadoEspera = false;
                                callbackError(Online.MejoraMensaje);
                            }

                            animando = false;
                        });
                    }
                }
            };

            // Same flow, applied to peso.
            barraPeso.OnComprar = (int cantidad) =>
            {
                if (!animando && visible)
                {
                    animando = true;
                    SonidosMenu.Boton();
                    Espera.MuestraEspera(true);
                    
                    if (UsuarioLocal.Usuario.ModoOffline)
                    {
                        if (cantidad <= UsuarioLocal.Usuario.Monedas)
                        {
                            UsuarioLocal.Usuario.Monedas -= cantidad;
                            Core.OnCambioMonedas();
                            Espera.CompletadoResultadoEspera = true;
                            Core.JuegoActivo.coches[cocheSeleccionado].peso.comprada++;
                            barraPeso.AnadeCuadro();
                            ActualizaBarras();
                        }
                        else
                        {
                            Espera.CompletadoResultadoEspera = false;
                            callbackError("No tienes suficientes monedas");
                        }
                        animando = false;
                    }
                    else
                    {
                        Online.Mejora(Core.JuegoActivo.coches[cocheSeleccionado].idCocheAPI, Online.MejoraCual.PESO, cantidad, resultado =>
                        {
                            if (resultado == Online.MejoraStatus.CORRECTO)
                            {
                                UsuarioLocal.Usuario.Monedas -= cantidad;
                                Core.OnCambioMonedas();
                                Espera.CompletadoResultadoEspera = true;
                                Core.JuegoActivo.coches[cocheSeleccionado].peso.comprada++;
                                barraPeso.AnadeCuadro();
                                ActualizaBarras();
                            }
                            else
                            {
                                Espera.CompletadoResultadoEspera = false;
                                callbackError(Online.MejoraMensaje);
                            }

                            animando = false;
                        });
                    }
                }
            };
        }

        /// <summary>
        /// Only costs are refreshed here, and all four bars are updated, not just the one bought;
        /// the bought bar's filled count is advanced by AnadeCuadro in the handler.
        /// </summary>
        private void ActualizaBarras()
        {
            barraVelocidad.ActualizaCoste(Core.JuegoActivo.coches[cocheSeleccionado].velocidad.coste);
            barraAceleracion.ActualizaCoste(Core.JuegoActivo.coches[cocheSeleccionado].aceleracion.coste);
            barraManejo.ActualizaCoste(Core.JuegoActivo.coches[cocheSeleccionado].manejo.coste);
            barraPeso.ActualizaCoste(Core.JuegoActivo.coches[cocheSeleccionado].peso.coste);
        }

        /// <summary>
        /// Must run after Start, since the image and text fields are found in ConfiguraAcciones;
        /// cual must be a valid index into Core.JuegoActivo.coches.
        /// </summary>
        public void Configura(int cual)
        {
            cocheSeleccionado = cual;
            imagenCoche.sprite = Core.JuegoActivo.coches[cual].imagenCoche;
            nombreCoche.text = Core.JuegoActivo.coches[cual].nombre;
            descripcionCoche.text = Core.JuegoActivo.coches[cual].descripcion;

            // Each bar gets its available and maximum levels, the BarraVisible flag and the
            // current cost; the bar order here matches the propiedad indices 0 to 3 that
            // BarraVisible uses.
            barraVelocidad.ConfiguraBarra(
                Core.JuegoActivo.coches[cual].velocidad.disponible,
                Core.JuegoActivo.coches[cual].velocidad.maxima,
                BarraVisible(cual, 0),
                Core.JuegoActivo.coches[cual].velocidad.coste
                );
            barraAceleracion.ConfiguraBarra(
                Core.JuegoActivo.coches[cual].aceleracion.disponible,
                Core.JuegoActivo.coches[cual].aceleracion.maxima,
                BarraVisible(cual, 1),
                Core.JuegoActivo.coches[cual].aceleracion.coste
                );
            barraManejo.ConfiguraBarra(
                Core.JuegoActivo.coches[cual].manejo.disponible,
                Core.JuegoActivo.coches[cual].manejo.maxima,
                BarraVisible(cual, 2),
                Core.JuegoActivo.coches[cual].manejo.coste
                );
            barraPeso.ConfiguraBarra(
                Core.JuegoActivo.coches[cual].peso.disponible,
                Core.JuegoActivo.coches[cual].peso.maxima,
                BarraVisible(cual, 3),
                Core.JuegoActivo.coches[cual].peso.coste
                );
        }

        /// <summary>
        /// Returns false for every stat of a locked car, and for any stat whose disponible equals
        /// maxima: 5 of 5 gives false, 4 of 5 gives true. propiedad 0 to 3 selects velocidad,
        /// aceleracion, manejo and peso.
        /// </summary>
        private bool BarraVisible(int cual, int propiedad)
        {
            if (!Core.JuegoActivo.coches[cual].desbloqueado)
            {
                return false;
            }

            if (propiedad == 0)
            {
                if (Core.JuegoActivo.coches[cual].velocidad.disponible == Core.JuegoActivo.coches[cual].velocidad.maxima)
                {
                    return false;
                }
            }
            else if (propiedad == 1)
            {
                if (Core.JuegoActivo.coches[cual].aceleracion.disponible == Core.JuegoActivo.coches[cual].aceleracion.maxima)
                {
                    return false;
                }
            }
            else if (propiedad == 2)
            {
                if (Core.JuegoActivo.coches[cual].manejo.disponible == Core.JuegoActivo.coches[cual].manejo.maxima)
                {
                    return false;
                }
            }
            else if (propiedad == 3)
            {
                if (Core.JuegoActivo.coches[cual].peso.disponible == Core.JuegoActivo.coches[cual].peso.maxima)
                {
                    return false;
                }
            }
            
            // Also reached for a propiedad outside 0 to 3, which therefore counts as true on an
            // unlocked car.
            return true;
        }

        public void Muestra()
        {
            Muestra(null);
        }

        /// <summary>
        /// Ignored while a tween or purchase is running, and the callback is dropped in that case
        /// too.
        /// </summary>
        public void Muestra(System.Action callback)
        {
            if (!animando)
            {
                callbackMostrar = callback;

                // The tween below still starts at 0, so an already visible panel drops to scale 0
                // on the first update and grows back; the scale set here only holds until then.
                if (visible)
                {
                    rectTransform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    rectTransform.localScale = new Vector3(0, 0, 1);
                }
                
                // Needed because Visible = false in Start deactivated the object.
                gameObject.SetActive (true);
                animando = true;
                // Tween length and easing come from Config, and ignoretimescale keeps the tween
                // running when the game's time scale changes.
                iTween.ValueTo (gameObject, iTween.Hash (
					      "from", 0f,
					      "to", 1f,
					      "time", Config.tiempoFichaCocheMostrar,
                          "ignoretimescale", true,
                          "easetype", Config.easeFichaCocheMostrar,
                          "onupdate", "MuestraUpdate",
                          "oncomplete", "MuestraComplete"));
            }
        }

        private void MuestraUpdate(float paso)
        {
            rectTransform.localScale = new Vector3(paso, paso, 1);
        }

        /// <summary>
        /// visible becomes true only here, so purchases and the close button stay blocked for the
        /// whole show tween.
        /// </summary>
        private void MuestraComplete()
        {
            animando = false;
            visible = true;
            if (callbackMostrar != null)
            {
                callbackMostrar();
            }
        }

        public void Oculta()
        {
            Oculta(null);
        }

        public void Oculta(System.Action callback)
        {
            if (!animando)
            {
                // Overwritten even with null, so Oculta() drops a callback passed to an earlier
                // call.
                callbackOcultar = callback;

                animando = true;
                // Cleared at the start of the tween, while Muestra sets visible only at the end of
                // its tween; purchases and closing are refused from this moment.
                visible = false;

                iTween.ValueTo(gameObject, iTween.Hash(
					      "from", 1f,
					      "to", 0f,
					      "time", Config.tiempoFichaCocheOcultar,
                          "ignoretimescale", true,
                          "easetype", Config.easeFichaCocheOcultar,
                          "onupdate", "OcultaUpdate",
                          "oncomplete", "OcultaComplete"));
            }
        }

        private void OcultaUpdate(float paso)
        {
            rectTransform.localScale = new Vector3(paso, paso, 1);
        }

        /// <summary>
        /// The panel is left active at scale 0; only the Visible setter deactivates it.
        /// </summary>
        private void OcultaComplete()
        {
            animando = false;
            if (callbackOcultar != null)
            {
                callbackOcultar();
            }
        }

        /// <summary>
        /// Setting it snaps the scale to 1 or 0 with no tween and activates or deactivates the
        /// object, without touching animando or the callbacks.
        /// </summary>
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;

                if (visible)
                {
                    rectTransform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    rectTransform.localScale = new Vector3(0, 0, 1);
                }

                gameObject.SetActive(visible);
            }
        }

        /// <summary>
        /// Write-only; the close button runs this handler only when the panel is fully shown and
        /// idle.
        /// </summary>
        public System.Action OnCerrar
        {
            set
            {
                callbackCerrar = value;
            }
        }

        /// <summary>
        /// Also readable, unlike OnCerrar.
        /// </summary>
        public System.Action<string> OnError
        {
            get
            {
                return callbackError;
            }
            set
            {
                callbackError = value;
            }
        }
    }
}
