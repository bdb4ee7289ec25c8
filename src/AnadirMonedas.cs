/*
 * Runs a coin popup with a coin counter and up to four ways to earn coins: watching a video,
 * giving an email, sharing, and rating the app. Muestra picks a ModoVentana layout from login
 * state and platform, then refreshes the counter, the button scales and which buttons are active.
 * It then scales the panel up from 0 to 1 with an iTween value tween, and Oculta scales it back
 * down. The animando flag blocks overlapping show and hide tweens and makes the action buttons
 * ignore taps meanwhile. Each action button reports its Accion with an amount of 50 through
 * OnAccion, and the caller can then shrink that button with OcultaBoton. Core coin events animate
 * the counter from its shown value to the user's total.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

namespace CyvaRex.SportsParty {
	public class AnadirMonedas : MonoBehaviour {

		public enum Resultado {
			OK,
			NO,
			ERROR_INTERNET
		}

		public enum Accion {
			VER_VIDEO = 0,
			EMAIL,
			COMPARTIR,
			VALORAR
		}

		/// <summary>
		/// Chosen in Muestra. The CON variants are used on Android and iOS, and the ANONIMO
		/// variants are used when the user is not logged in.
		/// </summary>
		public enum ModoVentana {
			SIN_VALORAR,
			CON_VALORAR,
			SIN_VALORAR_ANONIMO,
			CON_VALORAR_ANONIMO
		}

		


		private Action callbackMuestra;
		private Action callbackOculta;
		private Action callbackCerrar;
		/// <summary>
		/// Called with the tapped action and the amount 50.
		/// </summary>
		private Action<Accion, int> callbackAccion;
		private Action callbackBotonOcultado;
		private Core.AccionCambioMonedas alCambiarMonedas;

		// COMPONENTES
		private RectTransform rectTransform;
		private Text textoMonedas;
		
		
		private Button botonCerrar;
		
		
		private RectTransform fondo;
		private RectTransform zonaVideo;
		private RectTransform zonaEmail;
		private RectTransform zonaComparte;
		private RectTransform zonaValorar;
		
		private Button botonVideo;
		private Button botonEmail;
		private Button botonComparte;
		private Button botonValorar;
		
		private GameObject imagenValorarGoogle;
		private GameObject imagenValorarIOS;
		private Text textoValorar;

		// ESTADO
		private ModoVentana modoVentana = ModoVentana.CON_VALORAR;
		/// <summary>
		/// animando is true while the show or hide tween runs. visible is true from show completion
		/// until a hide starts.
		/// </summary>
		private bool animando;
		private bool visible;
		/// <summary>
		/// monedasPreAnimacion is the start value and monedasDiferenciaAnimacion the change spread
		/// over the coin tween.
		/// </summary>
		private int monedasPreAnimacion;
		private int monedasDiferenciaAnimacion;
		/// <summary>
		/// The button being shrunk by OcultaBoton, or null when none is.
		/// </summary>
		private RectTransform botonAOcultar;
		
		#region CICLO DE VIDA

		private void Awake() {
			rectTransform = GetComponent<RectTransform>();
			textoMonedas = transform.Find("Barra Monedas/Texto Monedas").GetComponent<Text>();
			
			botonCerrar = transform.Find("Boton Cerrar").GetComponent<Button>();
			
			fondo = transform.Find("Fondo").GetComponent<RectTransform>();
			zonaVideo = transform.Find("Zona Video").GetComponent<RectTransform>();
			zonaEmail = transform.Find("Zona Email").GetComponent<RectTransform>();
			zonaComparte = transform.Find("Zona Comparte").GetComponent<RectTransform>();
			zonaValorar = transform.Find("Zona Valorar").GetComponent<RectTransform>();
			textoValorar = zonaValorar.transform.Find("Texto Valorar").GetComponent<Text>();
			imagenValorarGoogle = zonaValorar.transform.Find("Imagen Valorar").gameObject;
			imagenValorarIOS = zonaValorar.transform.Find("Imagen Valorar iOS").gameObject;
			
			botonVideo = zonaVideo.Find("Boton Video").GetComponent<Button>();
			botonEmail = zonaEmail.Find("Boton Email").GetComponent<Button>();
			botonComparte = zonaComparte.Find("Boton Comparte").GetComponent<Button>();
			botonValorar = zonaValorar.Find("Boton Valorar").GetComponent<Button>();

			// Starts at zero scale so nothing shows until Muestra tweens it up.
			rectTransform.localScale = new Vector3(0f, 0f, 1f);
		}
		
		private void Start () {
			ConfiguraAcciones();
		}
		
		private void OnDestroy () {
			Core.OnCambioMonedas -= alCambiarMonedas;
		}
		
		/// <summary>
		/// Escape acts like the close button. It is ignored during a tween or while hidden.
		/// </summary>
		private void Update () {
		
			// ESC PARA CERRAR
			if (Input.GetKeyDown(KeyCode.Escape) && !animando && visible) {
				SonidosMenu.Boton();
				if (callbackCerrar != null) callbackCerrar();
			}
		}

		#endregion


		#region MÉTODOS INTERNOS

		private void ConfiguraAcciones() {
			botonCerrar.onClick.AddListener(() => {
				if (!animando && visible) {
					SonidosMenu.Boton();
					if (callbackCerrar != null) callbackCerrar();
				}
			});
			
			// Every coin change animates the counter and plays a sound, whether the popup is
			// visible or not, until the popup is destroyed.
			Core.OnCambioMonedas += alCambiarMonedas = () => {
				MueveMonedas(); 
				SonidosMenu.Monedas();
			};
			
			// Each action button is ignored only while a show or hide tween runs, not while the
			// popup is hidden.
			botonVideo.onClick.AddListener(() => {
				if (!animando && callbackAccion != null) callbackAccion(Accion.VER_VIDEO, 50);
			});

			botonEmail.onClick.AddListener(() => {
				if (!animando && callbackAccion != null) callbackAccion(Accion.EMAIL, 50);
			});
			
			botonComparte.onClick.AddListener(() => {	
				if (!animando && callbackAccion != null) callbackAccion(Accion.COMPARTIR, 50);
			});
			
			botonValorar.onClick.AddListener(() => {
				if (!animando && callbackAccion != null) callbackAccion(Accion.VALORAR, 50);
			});
		}
		
		/// <summary>
		/// Starts from the number parsed back out of the label rather than a stored value, so a new
		/// change during a running count continues from what is on screen.
		/// </summary>
		private void MueveMonedas() {
			monedasPreAnimacion = Core.DesformateaMonedas(textoMonedas.text);
			monedasDiferenciaAnimacion = UsuarioLocal.Usuario.Monedas - monedasPreAnimacion;			

			// Unlike the show and hide tweens, this one does not set ignoretimescale.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "MueveMonedasUpdate"));
		}
		
		/// <summary>
		/// CeilToInt rounds up. For example, with 1200 shown and 1500 owned, the difference is 300,
		/// so paso 0.5 shows 1350 and paso 1 lands exactly on 1500.
		/// </summary>
		private void MueveMonedasUpdate(float paso) {
			textoMonedas.text = Core.FormateaNumero(Mathf.CeilToInt(monedasPreAnimacion + monedasDiferenciaAnimacion * paso)); 
		}
		
		/// <summary>
		/// Sets the label directly with no animation, so the panel opens showing the current total.
		/// </summary>
		private void ActualizaMonedas() {
			textoMonedas.text = Core.FormateaNumero(UsuarioLocal.Usuario.Monedas); 
		}

		/// <summary>
		/// Restores every button to full scale, since OcultaBoton leaves a hidden button at scale
		/// 0.
		/// </summary>
		private void ActualizaOpciones() {
			botonVideo.GetComponent<RectTransform>().localScale = Vector3.one;
			botonEmail.GetComponent<RectTransform>().localScale = Vector3.one;
			botonComparte.GetComponent<RectTransform>().localScale = Vector3.one;
			botonValorar.GetComponent<RectTransform>().localScale = Vector3.one;
		}

		/// <summary>
		/// Each button is active only while its achievement is DISPONIBLE or POR_ACABAR. Because
		/// &amp;&amp; binds tighter than ||, the rating button uses the Google achievement on
		/// Android and the Apple one on iOS, and it is off on any other platform.
		/// </summary>
		private void ActualizaDisponibles() {
			botonVideo.gameObject.SetActive(
				UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_VER_VIDEO].estado == (int) LogroLocal.Estado.DISPONIBLE ||
				UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_VER_VIDEO].estado == (int) LogroLocal.Estado.POR_ACABAR);
			botonEmail.gameObject.SetActive(
				UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_INTRODUCIR_EMAIL].estado == (int) LogroLocal.Estado.DISPONIBLE ||
				UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_INTRODUCIR_EMAIL].estado == (int) LogroLocal.Estado.POR_ACABAR);
			botonComparte.gameObject.SetActive(
				UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_COMPARTIR_RRSS].estado == (int) LogroLocal.Estado.DISPONIBLE ||
				UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_COMPARTIR_RRSS].estado == (int) LogroLocal.Estado.POR_ACABAR);
			botonValorar.gameObject.SetActive(Config.plataforma == Config.Plataforma.ANDROID && 			
				(UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_VALORAR_EN_GOOGLE].estado == (int) LogroLocal.Estado.DISPONIBLE ||
				UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_VALORAR_EN_GOOGLE].estado == (int) LogroLocal.Estado.POR_ACABAR) ||
				Config.plataforma == Config.Plataforma.IOS && 
				(UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_VALORAR_EN_APPLE].estado == (int) LogroLocal.Estado.DISPONIBLE ||
				UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_VALORAR_EN_APPLE].estado == (int) LogroLocal.Estado.POR_ACABAR));
		}

		#endregion
		
		
		#region API
		
		public void Muestra() { Muestra(null); }
		
		/// <summary>
		/// A call during a tween is dropped along with its callback.
		/// </summary>
		public void Muestra(Action callback) {
			
			if (animando) return;
			animando = true;
			
			callbackMuestra = callback;

			// The layout depends on login state and platform: logged in plus mobile gives
			// CON_VALORAR, logged in otherwise gives SIN_VALORAR, and the anonymous pair follows
			// the same platform rule.
			if (UsuarioLocal.Usuario.Logueado) {
				if (Config.plataforma == Config.Plataforma.ANDROID || Config.plataforma == Config.Plataforma.IOS) Modo = ModoVentana.CON_VALORAR;
				else Modo = ModoVentana.SIN_VALORAR;
			} else {
				if (Config.plataforma == Config.Plataforma.ANDROID || Config.plataforma == Config.Plataforma.IOS) Modo = ModoVentana.CON_VALORAR_ANONIMO;
				else Modo = ModoVentana.SIN_VALORAR_ANONIMO;
			}
			
			// On iOS, swaps the rating image and the store name in the text. Once replaced, later
			// calls find no "GOOGLE PLAY" left to replace.
			if (Config.plataforma == Config.Plataforma.IOS) {
				imagenValorarGoogle.SetActive(false);
				imagenValorarIOS.SetActive(true);
				textoValorar.text = textoValorar.text.Replace("GOOGLE PLAY", "ITUNES");
			}
			
			// Content is refreshed before the tween so the panel grows with current values.
			ActualizaMonedas();
			ActualizaOpciones();
			ActualizaDisponibles();
			
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", Config.tiempoVentanaEmergenteMuestra, "ignoretimescale", true, "easetype", "easeOutElastic", "onupdate", "MueveUpdate", "oncomplete", "MuestraComplete"));
		}
		
		/// <summary>
		/// Called by name from the show tween's oncomplete, so the name must match the string.
		/// </summary>
		private void MuestraComplete() {
			animando = false;
			visible = true;
			if (callbackMuestra != null) callbackMuestra();
		}

		public void Oculta() { Oculta(null); }
		
		/// <summary>
		/// visible is cleared before the tween, so Escape and the close button stop responding at
		/// once.
		/// </summary>
		public void Oculta(Action callback) {
			if (animando) return;
			animando = true;
			visible = false;
			callbackOculta = callback;
			
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", Config.tiempoVentanaEmergenteOculta, "ignoretimescale", true, "easetype", "easeOutCirc", "onupdate", "MueveUpdate", "oncomplete", "OcultaComplete"));
		}
		
		private void OcultaComplete() {
			animando = false;	
			if (callbackOculta != null) callbackOculta();
		}
		
		
		private void MueveUpdate(float paso) {
			rectTransform.localScale = new Vector3(paso, paso, 1f);
		}

		/// <summary>
		/// Shrinks the button for the given action to scale 0 over 0.5 seconds, then runs callback.
		/// A value outside the four actions leaves the target null, so nothing runs and the
		/// callback is never called.
		/// </summary>
		public void OcultaBoton(Accion boton, Action callback) {
			botonAOcultar = null;
			if (boton == Accion.VER_VIDEO) botonAOcultar = botonVideo.GetComponent<RectTransform>();
			if (boton == Accion.EMAIL) botonAOcultar = botonEmail.GetComponent<RectTransform>();
			if (boton == Accion.COMPARTIR) botonAOcultar = botonComparte.GetComponent<RectTransform>();
			if (boton == Accion.VALORAR) botonAOcultar = botonValorar.GetComponent<RectTransform>();
			if (botonAOcultar != null) {
				callbackBotonOcultado = callback;
				iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "OcultaBotonUpdate", "oncomplete", "OcultaBotonComplete"));
			}
		}
		
		private void OcultaBotonUpdate(float paso) {
			botonAOcultar.localScale = new Vector3(paso, paso, 1f);
		}

		/// <summary>
		/// Clears the callback and target after invoking, so a finished hide cannot fire again.
		/// </summary>
		private void OcultaBotonComplete() {
			if (callbackBotonOcultado != null) callbackBotonOcultado();
			callbackBotonOcultado = null;
			botonAOcultar = null;
		}

		#endregion
		
		#region GETTERS
		
		/// <summary>
		/// Sets the background width and horizontal positions of the four zones. Every zone takes
		/// its y from zonaVideo so the row stays aligned. Zones sit 210 apart: four zones at -315,
		/// -105, 105 and 315 in 910 width, three at -210, 0 and 210 in 700 width, and two at -105
		/// and 105 in 490 width.
		/// </summary>
		public ModoVentana Modo { set {
			modoVentana = value;
			
			if (value == ModoVentana.CON_VALORAR) {
				fondo.sizeDelta = new Vector2(910f, fondo.sizeDelta.y);
				
				zonaVideo.gameObject.SetActive(true);
				zonaVideo.anchoredPosition = new Vector2(-315f, zonaVideo.anchoredPosition.y);
				
				zonaEmail.gameObject.SetActive(true);
				zonaEmail.anchoredPosition = new Vector2(-105f, zonaVideo.anchoredPosition.y);
				
				zonaComparte.gameObject.SetActive(true);
				zonaComparte.anchoredPosition = new Vector2(105f, zonaVideo.anchoredPosition.y);

				zonaValorar.gameObject.SetActive(true);
				zonaValorar.anchoredPosition = new Vector2(315f, zonaVideo.anchoredPosition.y);
			}
			else if (value == ModoVentana.SIN_VALORAR || value == ModoVentana.CON_VALORAR_ANONIMO) {
				fondo.sizeDelta = new Vector2(700f, fondo.sizeDelta.y);
				if (value == ModoVentana.SIN_VALORAR) {
					zonaVideo.gameObject.SetActive(true);
					zonaVideo.anchoredPosition = new Vector2(-210f, zonaVideo.anchoredPosition.y);
					
					zonaEmail.gameObject.SetActive(true);
					zonaEmail.anchoredPosition = new Vector2(0f, zonaVideo.anchoredPosition.y);
					
					zonaComparte.gameObject.SetActive(true);
					zonaComparte.anchoredPosition = new Vector2(210f, zonaVideo.anchoredPosition.y);
					
					zonaValorar.gameObject.SetActive(false);
					zonaValorar.anchoredPosition = new Vector2(0f, zonaVideo.anchoredPosition.y);
				}
				else if (value == ModoVentana.CON_VALORAR_ANONIMO) {
					zonaVideo.gameObject.SetActive(true);
					zonaVideo.anchoredPosition = new Vector2(-210f, zonaVideo.anchoredPosition.y);
					
					zonaEmail.gameObject.SetActive(false);
					zonaEmail.anchoredPosition = new Vector2(0f, zonaVideo.anchoredPosition.y);
					
					zonaComparte.gameObject.SetActive(true);
					zonaComparte.anchoredPosition = new Vector2(210f, zonaVideo.anchoredPosition.y);
					
					zonaValorar.gameObject.SetActive(true);
					zonaValorar.anchoredPosition = new Vector2(0f, zonaVideo.anchoredPosition.y);
				}
			}
			else if (value == ModoVentana.SIN_VALORAR_ANONIMO) {
				fondo.sizeDelta = new Vector2(490f, fondo.sizeDelta.y);

				zonaVideo.gameObject.SetActive(true);
				zonaVideo.anchoredPosition = new Vector2(-105f, zonaVideo.anchoredPosition.y);
				
				zonaEmail.gameObject.SetActive(false);
				zonaEmail.anchoredPosition = new Vector2(0f, zonaVideo.anchoredPosition.y);
				
				zonaComparte.gameObject.SetActive(true);
				zonaComparte.anchoredPosition = new Vector2(105f, zonaVideo.anchoredPosition.y);
				
				zonaValorar.gameObject.SetActive(false);
				zonaValorar.anchoredPosition = new Vector2(0f, zonaVideo.anchoredPosition.y);
			}

		} 
		}
		
		/// <summary>
		/// Both Escape and the close button invoke this callback. Hiding the popup is left to
		/// whoever sets it.
		/// </summary>
		public Action OnCerrar {
			get { return callbackCerrar; } 
			set { callbackCerrar = value; }
		}
		
		/// <summary>
		/// Write-only. It receives the tapped Accion and the amount of 50.
		/// </summary>
		public Action<Accion, int> OnAccion  { set { callbackAccion = value; } }
		
		#endregion
	}

}
