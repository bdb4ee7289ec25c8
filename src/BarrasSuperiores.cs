/*
 * Drives the top bars that show the player's coins, five energy blocks with a refill countdown,
 * and the counts of small and large packs. Awake finds every child by its path in the hierarchy,
 * Start hooks handlers onto the Core change events, and OnDestroy removes them. Muestra refreshes
 * every display from UsuarioLocal.Usuario and slides the three blocks in, while Oculta slides them
 * out. The animando flag drops overlapping show and hide calls and button presses until the packs
 * block's completion callback clears it. At most one speech bubble is kept, and an old one is
 * destroyed before a new one is made.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
	public class BarrasSuperiores : MonoBehaviour
	{
		// variables
		private Action callbackBotonMonedas = null;
		/// <summary>
		/// Both callbacks are optional and are run only by the add buttons, and only while the bars
		/// are visible and not animating.
		/// </summary>
		private Action callbackBotonEnergia = null;

		// visuales
		public PuntoBocadillo puntoBocadilloMoneda;
		public PuntoBocadillo puntoBocadilloTiempo;
		private BloqueMovil barraMonedas;
		private BloqueMovil barraEnergia;
		private BloqueMovil packsRecogidos;
		private Text textoMonedas;
		/// <summary>
		/// Block index b is lit when b is less than LastBloqueEnergiaCual, so a value of 5 means
		/// all blocks are lit and the energy is full.
		/// </summary>
		private BarraEnergiaBloque[] bloquesEnergia;
		private BarraEnergiaTiempoProximo bloquesEnergiaContador;
		private Text textoNumPacksPequenos;
		private Text textoNumPacksGrandes;
		private Button botonAnadirMonedas;
		private Button botonAnadirEnergia;

		// bocadillos
		private Bocadillo bocadillo = null;

		// manejadores de los eventos de Core, guardados para quitarlos en OnDestroy
		private Core.AccionCambioMonedas alCambiarMonedas;
		private Core.AccionCambioEnergia alCambiarEnergia;
		private Core.AccionCambioPacks alCambiarPacks;

		// estados
		private bool animando = false;
		/// <summary>
		/// Set true at the start of Muestra but false only when the hide animation has finished, so
		/// Update keeps ticking the countdown during the slide-out.
		/// </summary>
		private bool visible = false;

		// animaciones e intercambio de monedas
		private int monedasPreAnimacion = 0;
		/// <summary>
		/// Captured when a coin tween starts. For example, a shown 100 and a new total of 150 give
		/// a start of 100 and a difference of 50.
		/// </summary>
		private int monedasDiferenciaAnimacion = 0;


		//=============================================================================================
		// PROPIEDADES
		//=============================================================================================

		public bool Visible { get { return visible; } }
		public bool Animando { get { return animando; } }
		public Action OnBotonMonedas { get { return callbackBotonMonedas; } set { callbackBotonMonedas = value; } }
		public Action OnBotonEnergia { get { return callbackBotonEnergia; } set { callbackBotonEnergia = value; } }

		//=============================================================================================
		// INICIALIZACION
		//=============================================================================================
		private void Awake()
		{
			// Each path must match the hierarchy exactly; Find returns null for a missing child,
			// and the GetComponent call on it then throws.
			barraMonedas = transform.Find("Barra Monedas").GetComponent<BloqueMovil>();
			barraEnergia = transform.Find("Barra Energia").GetComponent<BloqueMovil>();
			packsRecogidos = transform.Find("Packs Recogidos").GetComponent<BloqueMovil>();

			botonAnadirMonedas = barraMonedas.transform.Find("Boton Anadir").GetComponent<Button>();
			botonAnadirEnergia = barraEnergia.transform.Find("Boton Anadir").GetComponent<Button>();

			textoMonedas = barraMonedas.transform.Find("Texto Monedas").GetComponent<Text>();
			textoNumPacksPequenos = packsRecogidos.transform.Find("Pack 1 Carga/Contador Fondo/Texto").GetComponent<Text>();
			textoNumPacksGrandes = packsRecogidos.transform.Find("Pack 5 Cargas/Contador Fondo/Texto").GetComponent<Text>();

			bloquesEnergia = new BarraEnergiaBloque[5];
			bloquesEnergia[0] = barraEnergia.transform.Find("Energia Bloque 1").GetComponent<BarraEnergiaBloque>();
			bloquesEnergia[1] = barraEnergia.transform.Find("Energia Bloque 2").GetComponent<BarraEnergiaBloque>();
			bloquesEnergia[2] = barraEnergia.transform.Find("Energia Bloque 3").GetComponent<BarraEnergiaBloque>();
			bloquesEnergia[3] = barraEnergia.transform.Find("Energia Bloque 4").GetComponent<BarraEnergiaBloque>();
			bloquesEnergia[4] = barraEnergia.transform.Find("Energia Bloque 5").GetComponent<BarraEnergiaBloque>();

			bloquesEnergiaContador = barraEnergia.transform.Find("Tiempo Proximo").GetComponent<BarraEnergiaTiempoProximo>();

			animando = false;
			visible = false;
		}

		private void Start()
		{
			// Subscribing here rather than in Awake means that every reference the handlers use
			// has already been resolved.
			ConfiguraAcciones();
		}

		private void OnDestroy()
		{
			Core.OnCambioMonedas -= alCambiarMonedas;
			Core.OnCambioEnergia -= alCambiarEnergia;
			Core.OnCambioPacks -= alCambiarPacks;
		}

		private void ConfiguraAcciones()
		{
			// These handlers are added in Start and removed in OnDestroy, so a destroyed instance
			// no longer hears the Core events.
			Core.OnCambioMonedas += alCambiarMonedas = () =>
			{
				MueveMonedas();
				SonidosMenu.Monedas();
			};
			Core.OnCambioEnergia += alCambiarEnergia = () =>
			{
				MueveEnergia();
			};
			Core.OnCambioPacks += alCambiarPacks = () =>
			{
				MuevePacks();
			};

			// A press while hidden or mid-animation is ignored silently, with no sound, and the
			// click sound plays even when no callback is set.
			botonAnadirMonedas.onClick.AddListener(() =>
			{
				if (visible && !animando)
				{
					SonidosMenu.Boton();
					if (callbackBotonMonedas != null)
					{
						callbackBotonMonedas();
					}
				}
			});

			botonAnadirEnergia.onClick.AddListener(() =>
			{
				if (visible && !animando)
				{
					SonidosMenu.Boton();
					if (callbackBotonEnergia != null)
					{
						callbackBotonEnergia();
					}
				}
			});
		}

		//=============================================================================================
		// ACTUALIZACION
		//=============================================================================================
		private void Update()
		{
			if (visible)
			{
				// The countdown is refreshed only while the bars are visible.
				bloquesEnergiaContador.ActualizaTiempo(Core.SegundosRestantesEnergia);
			}
		}

		//=============================================================================================
		// COMUNICACION EXTERNA
		//=============================================================================================
		public void Muestra()
		{
			Muestra(null);
		}

		public void Muestra(Action callback)
		{
			// A call made during an animation is dropped entirely, and its callback is never run.
			if (!animando)
			{
				animando = true;
				visible = true;
				// The texts are refreshed before the slide-in so that the bars appear with current
				// values and not with the ones shown last.
				ActualizaMonedas();
				ActualizaPacks();
				ActualizaEnergia();

				// The refill tip is shown at most once for as long as
				// AvisosUsuario.AvisoTiempoEnergia stays true, and only when energy is below the
				// full five blocks.
				if (UsuarioLocal.Usuario.LastBloqueEnergiaCual != 5 && !AvisosUsuario.AvisoTiempoEnergia)
				{
					AvisosUsuario.AvisoTiempoEnergia = true;
					AvisoTiempo();
				}

				barraMonedas.Muestra();
				barraEnergia.Muestra();
				// Only the packs block is given a completion callback, so its animation alone
				// decides when animando clears and the caller's callback runs.
				packsRecogidos.Muestra(() =>
				{
					animando = false;
					if (callback != null)
					{
						callback();
					}
				});
			}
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
				barraMonedas.Oculta();
				barraEnergia.Oculta();
				packsRecogidos.Oculta(() =>
				{
					// The visible flag drops only here, after the slide-out, which keeps the
					// buttons blocked through animando and the countdown running until then.
					visible = false;
					animando = false;
					if (callback != null)
					{
						callback();
					}
				});
			}
		}

		public void AvisoOfflineMonedas()
		{
			// Destroying the previous bubble first keeps the coin and time warnings from stacking
			// on screen.
			if (bocadillo != null)
			{
				Destroy(bocadillo.gameObject);
				bocadillo = null;
			}
			bocadillo = Bocadillo.Crea(puntoBocadilloMoneda, "No puedes utilizar esta opción en el modo sin conexión", Bocadillo.Tipo.ERROR);
		}

		private void AvisoTiempo()
		{
			if (bocadillo != null)
			{
				Destroy(bocadillo.gameObject);
				bocadillo = null;
			}
			bocadillo = Bocadillo.Crea(puntoBocadilloTiempo, "Pronto recuperaras automáticamente una unidad de energía", Bocadillo.Tipo.PROMO);
		}

		private void ActualizaMonedas()
		{ 
			textoMonedas.text = Core.FormateaNumero(UsuarioLocal.Usuario.Monedas);
		}

		private void ActualizaEnergia()
		{
			for (int b = 0; b < 5; b++)
			{
				bloquesEnergia[b].Activo = false;
			}
			for (int b = 0; b < UsuarioLocal.Usuario.LastBloqueEnergiaCual; b++)
			{
				bloquesEnergia[b].Activo = true;
			}
			// The countdown is hidden only when all five blocks are lit.
			bloquesEnergiaContador.Visible = (UsuarioLocal.Usuario.LastBloqueEnergiaCual == 5) ? false : true;
		}

		private void ActualizaPacks()
		{ 
			// A count of 10 or more shows as "9+": 9 gives "9" and 12 gives "9+".
			textoNumPacksPequenos.text = (UsuarioLocal.Usuario.PacksPequenos < 10) ? UsuarioLocal.Usuario.PacksPequenos.ToString() : "9+";
			textoNumPacksGrandes.text = (UsuarioLocal.Usuario.PacksGrandes < 10) ? UsuarioLocal.Usuario.PacksGrandes.ToString() : "9+";
		}

		private void MueveEnergia()
		{
			for (int b = 0; b < bloquesEnergia.Length; b++)
			{
				// Compares each block's lit state with the target count and animates only those
				// that differ. For example, going from 3 to 4 shows block 3, and going from 5 to 4
				// hides block 4 and brings back the countdown.
				if (!bloquesEnergia[b].Activo && b < UsuarioLocal.Usuario.LastBloqueEnergiaCual)
				{
					bloquesEnergia[b].Muestra();
					if (b == 4)
					{
						bloquesEnergiaContador.Oculta();
					}
				}
				if (bloquesEnergia[b].Activo && b >= UsuarioLocal.Usuario.LastBloqueEnergiaCual)
				{
					bloquesEnergia[b].Oculta();
					if (b == 4)
					{
						bloquesEnergiaContador.Muestra();
					}
				}
			}
		}

		private void MueveMonedas()
		{
			// configura movimiento
			monedasPreAnimacion = Core.DesformateaMonedas(textoMonedas.text);
			monedasDiferenciaAnimacion = UsuarioLocal.Usuario.Monedas - monedasPreAnimacion;

			// Tweens from 0 to 1 over one second regardless of Time.timeScale, and iTween calls
			// MueveMonedasUpdate by name on each step.
			iTween.ValueTo(gameObject, iTween.Hash(
			    "from", 0.0f,
			    "to", 1.0f,
			    "time", 1.0f,
				"ignoretimescale", true,
				"easetype", iTween.EaseType.easeOutCubic,
				"onupdate", "MueveMonedasUpdate"));
		}

		private void MueveMonedasUpdate(float paso)
		{

			// With a start of 100 and a difference of 50, a step of 0.33 gives 116.5, which rounds
			// up to 117, and a step of 1 lands exactly on 150. A negative difference counts down
			// in the same way.
			textoMonedas.text = Core.FormateaNumero(Mathf.CeilToInt(monedasPreAnimacion + monedasDiferenciaAnimacion * paso));
		}

		private void MuevePacks()
		{
			// Uses the same "9+" rule as ActualizaPacks, but pack changes are shown at once with
			// no animation.
			textoNumPacksPequenos.text = (UsuarioLocal.Usuario.PacksPequenos < 10) ? UsuarioLocal.Usuario.PacksPequenos.ToString() : "9+";
			textoNumPacksGrandes.text = (UsuarioLocal.Usuario.PacksGrandes < 10) ? UsuarioLocal.Usuario.PacksGrandes.ToString() : "9+";
		}
	}
}
