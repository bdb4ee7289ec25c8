/*
 * Shows and hides a game detail panel by sliding an upper and a lower block between fixed anchored
 * Y positions with iTween, over a dimmed background. Each time the panel is shown, Muestra
 * rebuilds the panel from Core.JuegoActivo. It picks one of three modes, and the ModoFicha setter
 * uses that mode to switch whole groups of children on or off. In the car-based mode, the car
 * selector, the Jugar button and the unlock button are kept in step through scale tweens. The
 * animando flag is shared by all button handlers, Muestra and Oculta, and it blocks input while
 * the panel is sliding.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
	public class FichaJuego : MonoBehaviour
	{
		/// <summary>
		/// The two classic modes show a description and three thumbnails. The Sports Party mode
		/// shows the car selector, the unlock button, the weekly ranking and the daily achievements
		/// instead.
		/// </summary>
		public enum ModoFichaJuego
		{
			JUEGO_CLASICO_DESCARGAR,
			JUEGO_CLASICO_INSTALADO,
			JUEGO_SPORTS_PARTY_INSTALADO
		}

		/// <summary>
		/// The show and hide callbacks are stored when Muestra or Oculta starts and run only from
		/// the matching completion method. The others are set through the write-only properties at
		/// the end of the class.
		/// </summary>
		private System.Action callbackMuestra;
		private System.Action callbackOculta;
		private System.Action callbackVolver;
		private System.Action callbackAccion;
		private System.Action<int> callbackDesbloquear;
		private System.Action<int> callbackAjustaCoche;

		private RectTransform bloqueSuperior;
		private RectTransform bloqueInferior;
		private FondoNegro fondoNegro;
		private Button botonVolver;

		private GameObject juegoDescripcion;
		private Button botonDescargar;
		private Button botonJugar;
		private Button botonDesbloquearCoche;
		private RectTransform rectTransformBotonJugar;
		private RectTransform rectTransformBotonDesbloquearCoche;
		private Text textoMonedasBotonDesbloquear;
		private SelectorCoches selectorCoches;
		private Text textoDescripcion;
		private Image imagenPrincipal;
		private Image imagenCabecera;
		private FichaJuegoThumbnail thumbnailInfo1;
		private FichaJuegoThumbnail thumbnailInfo2;
		private FichaJuegoThumbnail thumbnailInfo3;

		private GameObject logrosDeHoy;
		private FichaJuegoLogrosDiarios logrosDeHoyFicha;
		private FichaJuegoRankingSemanal rankingSemanal;

		private string idJuego;
		private Coche[] cochesJuego;

		/// <summary>
		/// True only while the panel slides in or out. The button scale tweens never set it.
		/// </summary>
		private bool animando;
		private bool visible;

		private ModoFichaJuego modo = ModoFichaJuego.JUEGO_SPORTS_PARTY_INSTALADO;
		/// <summary>
		/// While this stays empty, OnApplicationPause does not touch the Jugar and Descargar
		/// buttons.
		/// </summary>
		private string bundleAndroid = string.Empty;

		/// <summary>
		/// Anchored Y of each block when shown and when hidden. MuevePaso interpolates between each
		/// pair.
		/// </summary>
		private float bloqueSuperiorMostradoY = 170;
		private float bloqueSuperiorOcultadoY = 550;

		private float bloqueInferiorMostradoY = -190;
		private float bloqueInferiorOcultadoY = -530;

		void Awake ()
		{
			// These paths must match the prefab hierarchy. If a child is renamed, Find returns
			// null and Awake throws.
			bloqueSuperior = transform.Find("Bloque Superior").GetComponent<RectTransform>();
			bloqueInferior = transform.Find("Bloque Inferior").GetComponent<RectTransform>();
			fondoNegro = transform.Find("Fondo Negro").GetComponent<FondoNegro>();
			botonVolver = bloqueSuperior.Find("Boton Volver").GetComponent<Button>();
			
			juegoDescripcion = bloqueSuperior.Find("Texto Juego Descripcion").gameObject;
			botonDescargar = bloqueSuperior.Find("Punto Botones/Boton Descargar").GetComponent<Button>();
			botonJugar = bloqueSuperior.Find("Punto Botones/Boton Jugar").GetComponent<Button>();
			botonDesbloquearCoche = bloqueSuperior.Find("Punto Botones/Boton Desbloquear").GetComponent<Button>();
			rectTransformBotonJugar = botonJugar.GetComponent<RectTransform>();
			rectTransformBotonDesbloquearCoche = botonDesbloquearCoche.GetComponent<RectTransform>();
			textoMonedasBotonDesbloquear = botonDesbloquearCoche.transform.Find("Texto Monedas").GetComponent<Text>();
			selectorCoches = bloqueSuperior.Find("Selector Coches").GetComponent<SelectorCoches>();
			textoDescripcion = bloqueSuperior.Find("Texto Juego Descripcion/Texto").GetComponent<Text>();
			imagenPrincipal = bloqueSuperior.Find("Imagen Juego/Imagen Juego/Imagen").GetComponent<Image>();
			imagenCabecera = bloqueSuperior.Find("Fondo").GetComponent<Image>();

			thumbnailInfo1 = bloqueInferior.Find("Diapositiva 1").GetComponent<FichaJuegoThumbnail>();
			thumbnailInfo2 = bloqueInferior.Find("Diapositiva 2").GetComponent<FichaJuegoThumbnail>();
			thumbnailInfo3 = bloqueInferior.Find("Diapositiva 3").GetComponent<FichaJuegoThumbnail>();

			logrosDeHoy = bloqueInferior.Find("Logros Diarios").gameObject;
			logrosDeHoyFicha = logrosDeHoy.GetComponent<FichaJuegoLogrosDiarios>();

			rankingSemanal = bloqueInferior.Find("Ranking Semanal").GetComponent<FichaJuegoRankingSemanal>();

			animando = false;
			// Snaps both blocks to their hidden positions with no tween, so the panel starts
			// off-screen.
			this.Visible = false;

			// Runs after every lookup above, because the ModoFicha setter toggles those objects.
			this.ModoFicha = modo;

			// Handlers are wired once here. The selector handler is wired only if the mode is
			// already Sports Party at this point, which is the field's initial value.
			ConfiguraAcciones();
		}

		void OnApplicationPause(bool estado)
		{
			// A false argument means the app is resuming. An app may have been installed or
			// removed while paused, so the installed state is checked again.
			if(!estado)
			{
				AndroidUtils.CompruebaJuegos();

				if(bundleAndroid != string.Empty)
				{
					botonJugar.gameObject.SetActive(AndroidUtils.CompruebaApp(bundleAndroid));
					botonDescargar.gameObject.SetActive(!AndroidUtils.CompruebaApp(bundleAndroid));
				}
			}
		}

		private void ConfiguraAcciones()
		{
			if(ModoFicha == ModoFichaJuego.JUEGO_SPORTS_PARTY_INSTALADO)
			{
				selectorCoches.OnCambiaCoche = (cual) => 
				{
					// cual is 1-based, so cual 2 reads coches[1]. An unlocked car brings Jugar
					// back if it was hidden and is stored as the user's choice.
					if((Core.JuegoActivo.coches[cual-1].desbloqueado)&&(!botonJugar.gameObject.activeSelf))
					{
						MuestraBotonJugar();
						OcultaBotonDesbloquearCoche();
						UsuarioLocal.Usuario.CocheSeleccionado(cual-1);
					}
					else if((!Core.JuegoActivo.coches[cual-1].desbloqueado)&&(botonJugar.gameObject.activeSelf))
					{
						OcultaBotonJugar();
						MuestraBotonDesbloquearCoche();
					}
					else if((Core.JuegoActivo.coches[cual-1].desbloqueado)&&(botonJugar.gameObject.activeSelf))
					{
						UsuarioLocal.Usuario.CocheSeleccionado(cual-1);
					}

					// The unlock price is updated on every change to a locked car, even when the
					// buttons stay as they are.
					if(!Core.JuegoActivo.coches[cual-1].desbloqueado)
					{
						ActualizaBotonDesbloquearCoche(Core.JuegoActivo.coches[cual-1].costeDesbloqueo);
					}
				};
			}

			// Each button handler does nothing while the panel is sliding. Clicks made during an
			// animation are dropped, not queued.
			botonVolver.onClick.AddListener(() => 
			{
				if(!animando)
				{					
					SonidosMenu.Boton();
					if(callbackVolver != null)
					{
						callbackVolver();
					}
				}
			});

			botonJugar.onClick.AddListener(() => 
			{
				if(!animando)
				{					
					SonidosMenu.Boton();
					if(callbackAccion != null)
					{
						callbackAccion();
					}
				}
			});

			// Descargar invokes the same Accion callback as Jugar. The caller must tell the two
			// cases apart on its own side.
			botonDescargar.onClick.AddListener(() => 
			{
				if(!animando)
				{					
					SonidosMenu.Boton();
					if(callbackAccion != null)
					{
						callbackAccion();
					}
				}
			});

			botonDesbloquearCoche.onClick.AddListener(() => 
            {
				if(!animando)
				{
					SonidosMenu.Boton();
					if(callbackDesbloquear != null)
					{
						// The selector's index is 1-based, so the callback receives a 0-based car
						// index.
						callbackDesbloquear(selectorCoches.CocheSeleccionado - 1);
					}
				}
			});
		}

		private void ConfiguraJuego(Core.DefinicionJuego definicion)
		{
			// A classic game on Android is in download mode only when its bundle is not available.
			// On other platforms, classic games are always treated as installed.
			if(definicion.juegoClassic)
			{
				if(Config.plataforma == Config.Plataforma.ANDROID)
				{
					if(AndroidUtils.DisponibleJuego(definicion.bundleIdAndroid))
					{
						ModoFicha = ModoFichaJuego.JUEGO_CLASICO_INSTALADO;
					}
					else
					{
						ModoFicha = ModoFichaJuego.JUEGO_CLASICO_DESCARGAR;
					}
				}
				else
				{
					ModoFicha = ModoFichaJuego.JUEGO_CLASICO_INSTALADO;
				}
			}
			else
			{
				ModoFicha = ModoFichaJuego.JUEGO_SPORTS_PARTY_INSTALADO;
			}

			idJuego = definicion.idJuego;
			bundleAndroid = definicion.bundleIdAndroid;

			textoDescripcion.text = definicion.descripcion;
			imagenPrincipal.sprite = definicion.imagenPrincipal;
			imagenCabecera.sprite = definicion.imagenCabecera;

			// Classic definitions must provide at least three thumbnails, or these indexes throw.
			if((ModoFicha == ModoFichaJuego.JUEGO_CLASICO_INSTALADO)||(ModoFicha == ModoFichaJuego.JUEGO_CLASICO_DESCARGAR))
			{
				thumbnailInfo1.Texto = definicion.thumbnails[0].texto;
				thumbnailInfo1.Imagen = definicion.thumbnails[0].imagen;
				thumbnailInfo2.Texto = definicion.thumbnails[1].texto;
				thumbnailInfo2.Imagen = definicion.thumbnails[1].imagen;
				thumbnailInfo3.Texto = definicion.thumbnails[2].texto;
				thumbnailInfo3.Imagen = definicion.thumbnails[2].imagen;

				// Restores full scale in case an earlier hide tween left Jugar shrunk to zero.
				rectTransformBotonJugar.localScale = new Vector3(1, 1, 1);
				botonJugar.gameObject.SetActive((ModoFicha == ModoFichaJuego.JUEGO_CLASICO_INSTALADO) ? true : false);
				botonDescargar.gameObject.SetActive((ModoFicha == ModoFichaJuego.JUEGO_CLASICO_INSTALADO) ? false : true);
			}

			if(ModoFicha == ModoFichaJuego.JUEGO_SPORTS_PARTY_INSTALADO)
			{
				cochesJuego = definicion.coches;
				// Writes the user's saved 0-based car back into the shared definition. The
				// selector gets it as 1-based.
				definicion.cocheSeleccionado = UsuarioLocal.Usuario.CocheSeleccionado(definicion.idJuego);
				selectorCoches.ConfiguraCoches(cochesJuego, definicion.cocheSeleccionado + 1);
				selectorCoches.OnAjustaCoche = (cual) => 
				{
					if(callbackAjustaCoche != null)
					{
						callbackAjustaCoche(cual);
					}
				};

				// The ModoFicha setter has just activated both buttons. This block keeps only one,
				// at scale 1, and sets the other to scale 0 so that a later show tween can grow
				// it.
				if(definicion.coches[definicion.cocheSeleccionado].desbloqueado)
				{
					rectTransformBotonJugar.localScale = new Vector3(1, 1, 1);
					botonJugar.gameObject.SetActive(true);
					botonDesbloquearCoche.gameObject.SetActive(false);
					rectTransformBotonDesbloquearCoche.localScale = new Vector3(0, 0, 1);
				}
				else
				{
					rectTransformBotonDesbloquearCoche.localScale = new Vector3(1, 1, 1);
					botonDesbloquearCoche.gameObject.SetActive(true);
					botonJugar.gameObject.SetActive(false);
					rectTransformBotonJugar.localScale = new Vector3(0, 0, 1);
				}				

				// With no login, null is passed so that the achievements panel shows its
				// registration text.
				if(UsuarioLocal.Usuario.Logueado)
				{
					logrosDeHoyFicha.ConfiguraLogros(UsuarioLocal.Usuario.LogrosDiarios[idJuego]);
				}
				else
				{
					logrosDeHoyFicha.ConfiguraLogros(null);
				}

				rankingSemanal.RecuperaRanking(definicion.idJuego);
			}
		}

		public void Muestra()
		{
			Muestra(null);
		}

		public void Muestra(System.Action callback)
		{
			if(!animando)
			{
				// The panel is rebuilt before the slide starts, so it never appears with the
				// previous game's content.
				ConfiguraJuego(Core.JuegoActivo);

				animando = true;
				// visible becomes true when the slide begins, but Oculta clears it only when its
				// slide ends.
				visible = true;
				callbackMuestra = callback;

				fondoNegro.Muestra(0.35f);
				// iTween calls MuevePaso and MuestraComplete by name on this GameObject. Renaming
				// them stops the slide from moving or from ever clearing animando. ignoretimescale
				// keeps it running when the game is paused.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.75f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuevePaso", "oncomplete", "MuestraComplete"));
			}
		}

		/// <summary>
		/// Clears animando before the callback, so the callback may call Oculta straight away.
		/// </summary>
		public void MuestraComplete()
		{
			animando = false;

			if(callbackMuestra != null)
			{
				callbackMuestra();
			}
		}

		public void Oculta()
		{
			Oculta(null);
		}

		public void Oculta(System.Action callback)
		{
			if(!animando)
			{
				animando = true;
				callbackOculta = callback;

				fondoNegro.Oculta(0.35f);
				// Hiding uses a shorter 0.35 s sine ease with no bounce. The same MuevePaso runs
				// backwards from 1 to 0.
				iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.35f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutSine, "onupdate", "MuevePaso", "oncomplete", "OcultaComplete"));
			}
		}

		public void OcultaComplete()
		{
			animando = false;
			visible = false;

			if(callbackOculta != null)
			{
				callbackOculta();
			}
		}

		private void MuevePaso(float paso)
		{
			// paso 0 gives the hidden Y values and paso 1 the shown ones. For example, at 0.5 the
			// upper block is at 550 + (-380 × 0.5) = 360 and the lower block at -530 + (340 × 0.5)
			// = -360.
			bloqueSuperior.anchoredPosition = new Vector2(0, bloqueSuperiorOcultadoY + ((bloqueSuperiorMostradoY - bloqueSuperiorOcultadoY) * paso));
			bloqueInferior.anchoredPosition = new Vector2(0, bloqueInferiorOcultadoY + ((bloqueInferiorMostradoY - bloqueInferiorOcultadoY) * paso));
		}

		private void MuestraBotonJugar()
		{
			// Starts at zero scale before activating, so the button never shows for one frame at
			// full size.
			rectTransformBotonJugar.localScale = new Vector3(0, 0, 1);
			botonJugar.gameObject.SetActive(true);
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraBotonJugarUpdate"));
		}

		private void MuestraBotonJugarUpdate(float paso)
		{
			rectTransformBotonJugar.localScale = new Vector3(paso, paso, 1);
		}

		/// <summary>
		/// Like the others, this tween has ignoretimescale, so it also runs while Time.timeScale is 0.
		/// </summary>
		private void OcultaBotonJugar()
		{
			rectTransformBotonJugar.localScale = new Vector3(1, 1, 1);
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "OcultaBotonJugarUpdate", "oncomplete", "OcultaBotonJugarComplete"));
		}

		private void OcultaBotonJugarUpdate(float paso)
		{
			rectTransformBotonJugar.localScale = new Vector3(paso, paso, 1);
		}

		/// <summary>
		/// The button is deactivated only once it has shrunk to zero, so its click area lasts for
		/// the whole tween.
		/// </summary>
		private void OcultaBotonJugarComplete()
		{
			botonJugar.gameObject.SetActive(false);
		}

		private void MuestraBotonDesbloquearCoche()
		{
			rectTransformBotonDesbloquearCoche.localScale = new Vector3(0, 0, 1);
			botonDesbloquearCoche.gameObject.SetActive(true);
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraBotonDesbloquearCocheUpdate"));
		}

		private void MuestraBotonDesbloquearCocheUpdate(float paso)
		{
			rectTransformBotonDesbloquearCoche.localScale = new Vector3(paso, paso, 1);
		}

		private void OcultaBotonDesbloquearCoche()
		{
			rectTransformBotonDesbloquearCoche.localScale = new Vector3(1, 1, 1);
			// This hide lasts 0.1 s against 0.3 s for the other button tweens. It ends before
			// Jugar has grown far.
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.1f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "OcultaBotonDesbloquearCocheUpdate", "oncomplete", "OcultaBotonDesbloquearCocheComplete"));
		}

		private void OcultaBotonDesbloquearCocheUpdate(float paso)
		{
			rectTransformBotonDesbloquearCoche.localScale = new Vector3(paso, paso, 1);
		}

		private void OcultaBotonDesbloquearCocheComplete()
		{
			botonDesbloquearCoche.gameObject.SetActive(false);
		}

		private void ActualizaBotonDesbloquearCoche(int coste)
		{
			// The cost is shown through Core.FormateaNumero, not as the raw integer.
			textoMonedasBotonDesbloquear.text = Core.FormateaNumero(coste);
		}

		/// <summary>
		/// Swaps the unlock button for Jugar with the same tweens that the selector handler uses.
		/// It does not store the car selection.
		/// </summary>
		public void CambiaBoton()
		{
			OcultaBotonDesbloquearCoche();
			MuestraBotonJugar();
		}

		public bool Animando { get { return animando; } }
		/// <summary>
		/// Setting this moves both blocks and the background at once, with no tween, and does not
		/// change animando.
		/// </summary>
		public bool Visible { get { return visible; } set { visible = value; fondoNegro.Visible = value; MuevePaso(visible ? 1 : 0); } }
		/// <summary>
		/// The only place that switches the mode's visibility groups. In Sports Party mode it
		/// activates both Jugar and the unlock button, so ConfiguraJuego must choose between them
		/// afterwards.
		/// </summary>
		public ModoFichaJuego ModoFicha { get { return modo; } set { modo = value; juegoDescripcion.gameObject.SetActive((value == ModoFichaJuego.JUEGO_CLASICO_DESCARGAR) || (value == ModoFichaJuego.JUEGO_CLASICO_INSTALADO)); botonDescargar.gameObject.SetActive(value == ModoFichaJuego.JUEGO_CLASICO_DESCARGAR); botonJugar.gameObject.SetActive((value == ModoFichaJuego.JUEGO_SPORTS_PARTY_INSTALADO) || (value == ModoFichaJuego.JUEGO_CLASICO_INSTALADO)); botonDesbloquearCoche.gameObject.SetActive(value == ModoFichaJuego.JUEGO_SPORTS_PARTY_INSTALADO); selectorCoches.gameObject.SetActive(value == ModoFichaJuego.JUEGO_SPORTS_PARTY_INSTALADO); thumbnailInfo1.gameObject.SetActive((value == ModoFichaJuego.JUEGO_CLASICO_DESCARGAR) || (value == ModoFichaJuego.JUEGO_CLASICO_INSTALADO)); thumbnailInfo2.gameObject.SetActive((value == ModoFichaJuego.JUEGO_CLASICO_DESCARGAR) || (value == ModoFichaJuego.JUEGO_CLASICO_INSTALADO)); thumbnailInfo3.gameObject.SetActive((value == ModoFichaJuego.JUEGO_CLASICO_DESCARGAR) || (value == ModoFichaJuego.JUEGO_CLASICO_INSTALADO)); rankingSemanal.gameObject.SetActive(value == ModoFichaJuego.JUEGO_SPORTS_PARTY_INSTALADO); logrosDeHoy.SetActive(value == ModoFichaJuego.JUEGO_SPORTS_PARTY_INSTALADO); } }
		public System.Action Volver { set { callbackVolver = value; } }
		/// <summary>
		/// One handler serves both Jugar and Descargar. Each setter replaces any earlier handler.
		/// </summary>
		public System.Action Accion { set { callbackAccion = value; } }	
		public System.Action<int> AjustaCoche { set { callbackAjustaCoche = value; } }	
		public System.Action<int> DesbloqueaCoche { set { callbackDesbloquear = value; } }	
	}
}
