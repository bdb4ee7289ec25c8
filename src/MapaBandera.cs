/*
 * Shows a map marker that bobs up and down forever while its shadow fades, and passes taps to the
 * handler set through Click. Awake caches the marker, shadow and logo children and the marker's
 * rest position. Start then begins a pair of iTween value tweens, ping and pong, that start each
 * other on completion and share one update method.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
	public class MapaBandera : MonoBehaviour
	{
		void Awake()
		{
			datosJuego = GetComponent<DatosJuego>();

			// On Android or iOS, a marker whose game data is not flagged for mobile is
			// deactivated, so Unity never calls Start and the bobbing never begins.
			if( !datosJuego.juegoMobile ) {
				if( Config.plataforma == Config.Plataforma.ANDROID || Config.plataforma == Config.Plataforma.IOS ) {
					gameObject.SetActive( false );
				}
			}

			rectTransformMarcador = transform.Find( "Marcador" ).GetComponent<RectTransform>();
			imagenSombra = transform.Find( "Sombra" ).GetComponent<Image>();
			imagenLogo = transform.Find( "Marcador/Imagen/Imagen" ).GetComponent<Image>();

			// Each animation frame offsets from this rest position, so the bob cannot drift over
			// time.
			offsetInicial = rectTransformMarcador.anchoredPosition;

			imagenLogo.sprite = datosJuego.imagenPrincipal;
		}

		void Start()
		{
			AnimacionPing();
		}

		private void AnimacionPing()
		{
			iTween.ValueTo( gameObject, iTween.Hash(
				"from"             , 0f,
				"to"               , 1f,
				"time"             , 1f,
				"ignoretimescale"  , true,
				"easetype"         , iTween.EaseType.easeInOutSine,
				"onupdate"         , "AnimacionUpdate",
				"oncomplete"       , "AnimacionPong"
			) );
		}

		private void AnimacionPong()
		{
			iTween.ValueTo( gameObject, iTween.Hash(
				"from"             , 1f,
				"to"               , 0f,
				"time"             , 1f,
				"ignoretimescale"  , true,
				"easetype"         , iTween.EaseType.easeInOutSine,
				"onupdate"         , "AnimacionUpdate",
				"oncomplete"       , "AnimacionPing"
			) );
		}

		private void AnimacionUpdate( float paso )
		{
			// paso runs 0 to 1 and back: at 0.5 the marker is 5 units above rest and the shadow
			// alpha is 0.75, and at the top these reach 10 units and 0.5.
			rectTransformMarcador.anchoredPosition = new Vector2( offsetInicial.x, offsetInicial.y + 10f * paso );
			imagenSombra.color = new Color( 1f, 1f, 1f, 1f - 0.5f * paso );
		}

		public void OnClick( BaseEventData eventData )
		{
			// Clicks that arrive between OnBeginDrag and OnEndDrag are ignored, and a null handler
			// is skipped.
			if( !arrastrando && callbackClick != null ) {
				callbackClick();
			}
		}

		public void OnBeginDrag( BaseEventData eventData )
		{
			arrastrando = true;
		}

		public void OnEndDrag( BaseEventData eventData )
		{
			arrastrando = false;
		}

		public System.Action Click { set { callbackClick = value; } }

		private System.Action callbackClick;
		private DatosJuego datosJuego;
		private RectTransform rectTransformMarcador;
		private Image imagenSombra;
		private Image imagenLogo;
		private Vector2 offsetInicial;
		private bool arrastrando;
	}
}
