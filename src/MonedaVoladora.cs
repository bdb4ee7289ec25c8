/*
 * Animates one coin that flies from a start point to a destination while spinning, fading and
 * swinging sideways, then destroys itself. It stays at zero scale until Lanza. Reset must come
 * first, because Lanza snaps the coin to the stored start point. Lanza runs two tweens of the same
 * random length: an eased one for the path and a linear one for fade and swing, whose completion
 * destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
	public class MonedaVoladora : MonoBehaviour
	{
		void Awake()
		{
			imagenMoneda = transform.Find( "Imagen Moneda" ).GetComponent<Image>();

			// The spin is 150 to 350 degrees per second in a random direction, applied in Update
			// with scaled delta time.
			giroRandom = (150f + 200f * Random.value) * ( Random.value < 0.5f ? 1f : -1f );
			tiempoRandom = Config.tiempoRetoDiarioSumaMonedas + 0.1f * Random.value;
			desplazamientoRandom = new Vector2( 20f - 40f * Random.value, 20f - 40f * Random.value );

			transform.localScale = Vector3.zero;
		}

		void Update()
		{
			RectTransform rectTransform = imagenMoneda.rectTransform;
			rectTransform.localEulerAngles = rectTransform.localEulerAngles + new Vector3( 0f, 0f, giroRandom ) * Time.deltaTime;
		}

		public void Reset( Vector3 inicial )
		{
			puntoInicio = inicial;
			transform.position = inicial;
		}

		public void Lanza( Vector3 destino )
		{
			transform.localScale = Vector3.one;
			puntoDestino = destino;
			transform.position = puntoInicio;

			iTween.ValueTo( gameObject, iTween.Hash(
				"from"              , 0f,
				"to"                , 1f,
				"time"              , tiempoRandom,
				"ignoretimescale"   , true,
				"easetype"          , easingMoneda,
				"onupdate"          , "LanzaUpdatePosicion"
			) );
				
			iTween.ValueTo( gameObject, iTween.Hash(
				"from"              , 0f,
				"to"                , 1f,
				"time"              , tiempoRandom,
				"ignoretimescale"   , true,
				"easetype"          , iTween.EaseType.linear,
				"onupdate"          , "LanzaUpdateAlphaYDesplazamiento",
				"oncomplete"        , "LanzaComplete"
			) );
		}

		private void LanzaUpdatePosicion( float paso )
		{
			transform.position = puntoInicio + (puntoDestino - puntoInicio) * paso;
		}

		private void LanzaUpdateAlphaYDesplazamiento( float paso )
		{
			// Alpha rises from 0 to 1 over the first tenth of the flight, holds, and falls back to
			// 0 over the last tenth: paso 0.05 gives 0.5, and 0.5 gives 1.
			float alfa = Mathf.Clamp01( 5f - Mathf.Abs( 5f - paso * 10f ) );
			imagenMoneda.color = new Color( 1f, 1f, 1f, alfa );

			// This is a triangle that peaks at paso 0.5, so the image swings out to its random
			// offset of up to 20 units per axis and comes back.
			float desplazamiento = 1f - Mathf.Abs( 1f - paso * 2f );
			imagenMoneda.rectTransform.anchoredPosition = desplazamientoRandom * desplazamiento;
		}

		private void LanzaComplete()
		{
			Destroy( gameObject );
		}

		private Image imagenMoneda;
		private Vector3 puntoInicio;
		private Vector3 puntoDestino;
		private iTween.EaseType easingMoneda = iTween.EaseType.easeOutSine;
		private float giroRandom;
		private float tiempoRandom;
		private Vector2 desplazamientoRandom;
	}
}
