/*
 * Runs a settings popup made of a corner button, a panel with sound and music toggles, accept,
 * back, commands and exit buttons, and a dark backdrop. Button presses are passed to callbacks
 * assigned through the OnClick properties; the screen itself never opens or closes in response.
 * Muestra lays out the panel for the requested mode and scales it up with an iTween, and Oculta
 * scales it down. The animando flag makes any show or hide asked for mid-animation be ignored.
 * visible gates the panel controls: it turns true only when the show animation ends and false as
 * soon as hiding starts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
	public class PantallaAjustes : MonoBehaviour
	{
		/// <summary>
		/// OFF_GAME shows settings only. IN_GAME makes the panel taller to fit the back and
		/// commands buttons, and ModoActual swaps the corner button to the pause sprite.
		/// </summary>
		public enum Modo { OFF_GAME, IN_GAME }

		public Sprite spriteAjustes;
		public Sprite spritePausa;

		void Awake()
		{
			botonAjustes = transform.Find( "Boton Ajustes" ).GetComponent<Button>();
			botonAjustesImage = botonAjustes.GetComponent<Image>();
			cuadroOpciones = transform.Find( "Cuadro Opciones" ).GetComponent<RectTransform>();
			interruptorSonido = cuadroOpciones.transform.Find( "Boton Sonido" ).GetComponent<Interruptor>();
			interruptorMusica = cuadroOpciones.transform.Find( "Boton Musica" ).GetComponent<Interruptor>();
			botonAceptar = cuadroOpciones.transform.Find( "Boton Aceptar" ).GetComponent<Button>();
			botonVolver = cuadroOpciones.transform.Find( "Boton Volver" ).GetComponent<Button>();
			botonComandos = cuadroOpciones.transform.Find( "Boton Comandos" ).GetComponent<Button>();
			botonSalir = cuadroOpciones.transform.Find( "Boton Salir" ).GetComponent<Button>();

			rectFondo = cuadroOpciones.transform.Find( "Fondo" ).GetComponent<RectTransform>();
			rectTitulo = cuadroOpciones.transform.Find( "Titulo" ).GetComponent<RectTransform>();
			rectTextoSonido = cuadroOpciones.transform.Find( "Texto Sonido" ).GetComponent<RectTransform>();
			rectBotonSonido = interruptorSonido.GetComponent<RectTransform>();
			rectTextoMusica = cuadroOpciones.transform.Find( "Texto Musica" ).GetComponent<RectTransform>();
			rectBotonMusica = interruptorMusica.GetComponent<RectTransform>();
			rectAceptar = botonAceptar.GetComponent<RectTransform>();
			rectBotonVolver = botonVolver.GetComponent<RectTransform>();
			rectBotonComandos = botonComandos.GetComponent<RectTransform>();
			rectBotonSalir = botonSalir.GetComponent<RectTransform>();

			fondoNegro = transform.Find( "Fondo Negro" ).GetComponent<FondoNegro>();

			// Giving the backdrop the same durations as the panel tweens keeps the two moving
			// together.
			fondoNegro.tiempoMuestra = Config.tiempoOpcionesMostrar;
			fondoNegro.tiempoOculta = Config.tiempoOpcionesOcultar;
			infoVersion = rectFondo.transform.Find("Version").GetComponent<Text>();
		}

		void Start()
		{
			ConfiguraAcciones();

			// visible is still false here, so any Click these assignments raise does nothing.
			interruptorSonido.Estado = Preferencias.Sonidos;
			interruptorMusica.Estado = Preferencias.Musica;

			fondoNegro.Visible = false;

			// The panel starts hidden and collapsed, so the first Muestra grows it from zero.
			cuadroOpciones.gameObject.SetActive( false );
			cuadroOpciones.localScale = new Vector3( 0f, 0f, 1f );
			animando = false;
			visible = false;

			modoActual = Modo.OFF_GAME;

			infoVersion.text = Application.version;

			// This never clears the flag, so a true value set on the public field stays in effect
			// on other platforms.
			if(Config.plataforma == Config.Plataforma.STANDALONE_OSX 
				||  Config.plataforma == Config.Plataforma.STANDALONE_WINDOWS)
				modoStandalone = true;
		}

		void OnDestroy() 
		{
			botonComandos.onClick.RemoveAllListeners();
			botonVolver.onClick.RemoveAllListeners();
			botonSalir.onClick.RemoveAllListeners();
		}

		private void ConfiguraAcciones()
		{
			botonAjustes.onClick.AddListener( () => {
				// Acts only while the panel is not shown; opening it is left to callbackBoton.
				if( !visible ) {
					SonidosMenu.Boton();

					if( callbackBoton != null ) {
						callbackBoton();
					}
				}
			} );

			botonAceptar.onClick.AddListener( () => {
				// Ignored unless the panel is fully shown, so presses during the show or hide
				// animation do nothing.
				if( visible ) {
					SonidosMenu.Boton();

					if( callbackCerrar != null ) {
						callbackCerrar();
					}
				}
			} );

			// Only while visible, the new state goes to SonidosMenu before the click sound plays,
			// and is then saved in Preferencias.
			interruptorSonido.Click = ( bool nuevoEstado ) => {
				if( visible ) {
					SonidosMenu.ActivaSonidos( nuevoEstado );
					SonidosMenu.Boton();

					Preferencias.Sonidos = nuevoEstado;
				}
			};

			interruptorMusica.Click = ( bool nuevoEstado ) => {
				if( visible ) {
					SonidosMenu.ActivaMusica( nuevoEstado );
					SonidosMenu.Boton();

					Preferencias.Musica = nuevoEstado;
				}
			};

			// Back, commands and exit pass presses on without checking visible.
			botonVolver.onClick.AddListener( () => {
				if( callbackVolver != null ) {
					callbackVolver();
				}
			} );

			botonComandos.onClick.AddListener( () => {
				if( callbackComandos != null ) {
					callbackComandos();
				}
			} );

			botonSalir.onClick.AddListener( () => {
				if( callbackSalir != null ) {
					callbackSalir();
				}
			} );
		}

		public void Muestra()
		{
			Muestra( null );
		}

		/// <summary>
		/// Returns without effect while a show or hide is animating, and the callback is dropped.
		/// </summary>
		public void Muestra( System.Action callback, Modo modo = Modo.OFF_GAME )
		{
			if( !animando ) {
				// IN_GAME adds 200 to the background height, raises the title 100 and lowers the
				// toggles, exit and accept 100, leaving room for back and commands at fixed
				// heights. The standalone layout is 120 taller (400 against 280) to fit exit, so
				// its sound label sits at 65, or -35 in IN_GAME.
				if(modoStandalone)
				{
					rectFondo.sizeDelta = modo == Modo.OFF_GAME ? new Vector2( 400f, 400f ) : new Vector2( 400f, 600f );
					rectTitulo.anchoredPosition = new Vector2( rectTitulo.anchoredPosition.x, modo == Modo.OFF_GAME ? 130f : 230f );
					rectTextoSonido.anchoredPosition = new Vector2( rectTextoSonido.anchoredPosition.x, modo == Modo.OFF_GAME ? 65f : -35f );
					rectBotonSonido.anchoredPosition = new Vector2( rectBotonSonido.anchoredPosition.x, modo == Modo.OFF_GAME ? 70f : -30f );
					rectTextoMusica.anchoredPosition = new Vector2( rectTextoMusica.anchoredPosition.x, modo == Modo.OFF_GAME ? 5f : -95f );
					rectBotonMusica.anchoredPosition = new Vector2( rectBotonMusica.anchoredPosition.x, modo == Modo.OFF_GAME ? 10f : -90f );
					rectAceptar.anchoredPosition = new Vector2( rectAceptar.anchoredPosition.x, modo == Modo.OFF_GAME ? -200f : -300f );
					rectBotonSalir.anchoredPosition = new Vector2( rectBotonSalir.anchoredPosition.x, modo == Modo.OFF_GAME ? -86f : -186f );
					rectBotonVolver.anchoredPosition = new Vector2( rectBotonVolver.anchoredPosition.x, 147f);
					rectBotonComandos.anchoredPosition = new Vector2( rectBotonComandos.anchoredPosition.x, 45f);
				}
				else
				{
					rectFondo.sizeDelta = modo == Modo.OFF_GAME ? new Vector2( 400f, 280f ) : new Vector2( 400f, 480f );
					rectTitulo.anchoredPosition = new Vector2( rectTitulo.anchoredPosition.x, modo == Modo.OFF_GAME ? 70f : 170f );
					rectTextoSonido.anchoredPosition = new Vector2( rectTextoSonido.anchoredPosition.x, modo == Modo.OFF_GAME ? 5f : -95f );
					rectBotonSonido.anchoredPosition = new Vector2( rectBotonSonido.anchoredPosition.x, modo == Modo.OFF_GAME ? 10f : -90f );
					rectTextoMusica.anchoredPosition = new Vector2( rectTextoMusica.anchoredPosition.x, modo == Modo.OFF_GAME ? -55f : -155f );
					rectBotonMusica.anchoredPosition = new Vector2( rectBotonMusica.anchoredPosition.x, modo == Modo.OFF_GAME ? -50f : -150f );
					rectAceptar.anchoredPosition = new Vector2( rectAceptar.anchoredPosition.x, modo == Modo.OFF_GAME ? -140f : -240f );
					rectBotonVolver.anchoredPosition = new Vector2( rectBotonVolver.anchoredPosition.x, 87f);
					rectBotonComandos.anchoredPosition = new Vector2( rectBotonComandos.anchoredPosition.x, -15f);
				}

				// Exit is shown only on desktop, and back and commands only in game.
				botonSalir.gameObject.SetActive( modoStandalone );
				botonVolver.gameObject.SetActive( modo == Modo.IN_GAME );
				botonComandos.gameObject.SetActive( modo == Modo.IN_GAME );

				callbackMuestra = callback;
				SonidosMenu.PopupAbrir();

				animando = true;
				cuadroOpciones.gameObject.SetActive( true );
				// The grow tween starts from 0, so the panel is collapsed before it appears.
				cuadroOpciones.localScale = new Vector3( 0f, 0f, 1f );
				fondoNegro.Muestra();
				iTween.ValueTo( gameObject, iTween.Hash(
					"from"              , 0f,
					"to"                , 1f,
					"time"              , Config.tiempoOpcionesMostrar,
					"ignoretimescale"   , true,
					"easetype"          , Config.easeOpcionesMostrar,
					"onupdate"          , "MuestraUpdate",
					"oncomplete"        , "MuestraComplete"
				) );
			}
		}

		private void MuestraUpdate( float paso )
		{
			cuadroOpciones.localScale = new Vector3( paso, paso, 1f );
		}

		/// <summary>
		/// The show callback runs after visible is set, so the controls already respond when it
		/// runs.
		/// </summary>
		private void MuestraComplete()
		{
			visible = true;
			animando = false;

			if( callbackMuestra != null ) {
				callbackMuestra();
			}
		}

		public void Oculta()
		{
			Oculta( null );
		}

		public void Oculta( System.Action callback )
		{
			if( !animando ) {
				callbackOculta = callback;

				SonidosMenu.PopupCerrar();

				animando = true;
				// visible drops at once, so the controls stop responding while the panel shrinks.
				visible = false;
				fondoNegro.Oculta();
				iTween.ValueTo( gameObject, iTween.Hash(
					"from"              , 1f,
					"to"                , 0f,
					"time"              , Config.tiempoOpcionesOcultar,
					"ignoretimescale"   , true,
					"easetype"          , Config.easeOpcionesOcultar,
					"onupdate"          , "OcultaUpdate",
					"oncomplete"        , "OcultaComplete"
				) );
			}
		}

		private void OcultaUpdate( float paso )
		{
			cuadroOpciones.localScale = new Vector3( paso, paso, 1f );
		}

		private void OcultaComplete()
		{
			animando = false;

			// The panel is deactivated only once the shrink ends, and the callback runs after
			// that.
			cuadroOpciones.gameObject.SetActive( false );
			cuadroOpciones.localScale = new Vector3( 0f, 0f, 1f );

			if( callbackOculta != null ) {
				callbackOculta();
			}
		}

		/// <summary>
		/// Each setter replaces the previous handler, and a null one is skipped when its button is
		/// pressed.
		/// </summary>
		public System.Action OnClickBoton { get { return callbackBoton; } set { callbackBoton = value; } }
		public System.Action OnClickCerrar { get { return callbackCerrar; } set { callbackCerrar = value; } }
		public System.Action OnClickVolver { get { return callbackVolver; } set { callbackVolver = value; } }
		public System.Action OnClickComandos { get { return callbackComandos; } set { callbackComandos = value; } }
		public System.Action OnClickSalir { get { return callbackSalir; } set { callbackSalir = value; } }

		public Modo ModoActual { get { return modoActual; } set {
				// The sprite swaps only on an actual change, and Start sets modoActual directly,
				// so the scene's sprite stays until the first change.
				if( value != modoActual ) {
					botonAjustesImage.sprite = value == Modo.OFF_GAME ? spriteAjustes : spritePausa;
					modoActual = value;
				}
			} }

		private System.Action callbackBoton;
		private System.Action callbackCerrar;
		private System.Action callbackVolver;
		private System.Action callbackComandos;
		private System.Action callbackSalir;
		private System.Action callbackMuestra;
		private System.Action callbackOculta;
		private Button botonAjustes;
		private Image botonAjustesImage;
		private RectTransform cuadroOpciones;
		private Interruptor interruptorSonido;
		private Interruptor interruptorMusica;
		private Button botonAceptar;
		private Button botonVolver;
		private Button botonComandos;
		private Button botonSalir;
		private RectTransform rectFondo;
		private RectTransform rectTitulo;
		private RectTransform rectTextoSonido;
		private RectTransform rectBotonSonido;
		private RectTransform rectTextoMusica;
		private RectTransform rectBotonMusica;
		private RectTransform rectAceptar;
		private RectTransform rectBotonVolver;
		private RectTransform rectBotonComandos;
		private RectTransform rectBotonSalir;
		private FondoNegro fondoNegro;
		private Text infoVersion;
		/// <summary>
		/// True from Muestra or Oculta until their tween completes, and blocks any further show or
		/// hide call.
		/// </summary>
		private bool animando;
		private bool visible;
		private Modo modoActual;

		public bool modoStandalone;
	}
}
