/*
 * Makes a map cloud drift endlessly toward random points in a box around where it was placed. Each
 * leg is a sine-eased iTween lasting 5 to 8 seconds, and its completion picks the next leg.
 * Setting Estatico stops the motion, which Awake does on Android.
 */
using UnityEngine;

namespace CyvaRex.SportsParty
{
	public class MapaNube : MonoBehaviour
	{
		void Awake()
		{
			rectTransform = GetComponent<RectTransform>();

			if( Config.plataforma == Config.Plataforma.ANDROID ) {
				Estatico = true;
			}
		}
			
		void Start()
		{
			anchoredOriginal = rectTransform.anchoredPosition;

			// The first leg starts a random fraction of the way along, so clouds do not move in
			// step.
			AnimaMovimiento( 5f + 3f * Random.value, Random.value );
		}

		private void AnimaMovimiento( float tiempo, float avance = 0f )
		{
			posicionOrigen = rectTransform.anchoredPosition;
			// Offsets span ±50 horizontally and ±25 vertically around the original position.
			posicionDestino = anchoredOriginal + new Vector2( limiteMovimiento.x / 2f - limiteMovimiento.x * Random.value, limiteMovimiento.y / 2f - limiteMovimiento.y * Random.value ) ;

			if( avance != 0f ) {
				rectTransform.anchoredPosition = posicionOrigen + (posicionDestino - posicionOrigen) * avance;

				posicionOrigen = rectTransform.anchoredPosition;
				// With avance 0.5 and tiempo 6.5, the cloud jumps halfway and tweens the other
				// half over 5 seconds.
				tiempo -= 3f * avance;
			}

			if( !estatico ) {
				iTween.ValueTo( gameObject, iTween.Hash(
					"from"              , 0f,
					"to"                , 1f,
					"time"              , tiempo,
					"ignoretimescale"   , true,
					"easetype"          , iTween.EaseType.easeInOutSine,
					"onupdate"          , "AnimaMovimientoUpdate",
					"oncomplete"        , "AnimaMovimientoComplete"
				) );
			}
		}

		private void AnimaMovimientoUpdate( float paso )
		{
			rectTransform.anchoredPosition = posicionOrigen + (posicionDestino - posicionOrigen) * paso;
		}

		private void AnimaMovimientoComplete()
		{
			AnimaMovimiento( 5f + 3f * Random.value, 0f );
		}

		public bool Estatico {
			// Assigning false changes nothing, so a static cloud stays static.
			set {
				if( value ) {
					estatico = value;
					iTween.Stop( gameObject );
				}
			}
		}
			
		private RectTransform rectTransform;
		private Vector2 limiteMovimiento = new Vector2( 100f, 50f );
		private Vector2 anchoredOriginal;
		private Vector2 posicionOrigen;
		private Vector2 posicionDestino;
		private float tiempoTranscurrido;
		private bool estatico;
	}
}
