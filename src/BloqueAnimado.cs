/*
 * Shows and hides a UI block by scaling its RectTransform from 0 up to escalaMuestra and back,
 * using iTween.ValueTo to feed each step to an update method on this GameObject. The flags
 * animando and visible gate the calls: Muestra only starts when the block is idle and hidden, and
 * Oculta only when it is idle and visible. Each animation stores its optional callback and runs it
 * from the matching completion method. The Visible setter snaps the scale instantly without
 * touching animando. Awake caches the RectTransform, so it must have run before any other member
 * is used.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CyvaRex.SportsParty
{
	/// <summary>
	/// Animación que muestra y/u oculta aplicando una escala al objeto. Es necesario que el sistema de coordenadas esté centrado.
	/// </summary>
	public class BloqueAnimado : MonoBehaviour 
	{
		/// <value>El tipo de transición de muestra del bloque.</value>
		public iTween.EaseType easeMuestra = iTween.EaseType.easeOutBounce;

		/// <value>El tiempo en segundos de la animación de muestra del bloque.</value>
		public float tiempoMuestra = 0.5f;

		/// <value>La escala a alcanzar al finalizar una animación de muestra.</value>
		public float escalaMuestra = 1f;
		
		/// <value>El tipo de transición de ocultación del bloque.</value>
		public iTween.EaseType easeOculta = iTween.EaseType.easeOutCirc;

		/// <value>El tiempo en segundos de la animación de ocultación del bloque.</value>
		public float tiempoOculta = 0.25f;

		// Callbacks para las animaciones
		private Action callbackMuestra;
		private Action callbackOculta;

		// Estado
		private bool animando;
		private bool visible;

		// Referencia para facilitar el rendimiento
		private RectTransform rectTransform;
		
		/// <summary>
		/// Caches the RectTransform that every update method and the Visible setter write to.
		/// </summary>
		void Awake()
		{
			// Recuperamos de antemano la referencia del componente
			this.rectTransform = this.transform.GetComponent<RectTransform>();
		}

		/// <summary>
		/// Muestra el bloque.
		/// </summary>
		public void Muestra()
		{
			Muestra (null);
		}

		/// <summary>
		/// Muestra el bloque.
		/// </summary>
		/// <param name="callback">La función de callback a llamar al final de la animación.</param>
		public void Muestra(Action callback)
		{
			// Sólo mostraremos el bloque si no está ya mostrándose o ya mostrado
			if (this.animando == false && this.visible == false)
			{
				this.animando = true;
				this.callbackMuestra = callback;

				// iTween finds MuestraUpdate and MuestraComplete by name on this GameObject, so
				// renaming them silently stops the animation. With ignoretimescale the block still
				// animates while Time.timeScale is 0.
				iTween.ValueTo(this.gameObject, iTween.Hash(
					"from", 0f,
					"to", escalaMuestra,
					"time", tiempoMuestra,
					"ignoretimescale", true,
					"easetype", easeMuestra,
					"onupdate", "MuestraUpdate",
					"oncomplete", "MuestraComplete"
				));
			}
		}

		private void MuestraUpdate(float paso)
		{
			// Only x and y are scaled and z stays at 1, so a step of 0.5 gives a scale of (0.5,
			// 0.5, 1).
			this.rectTransform.localScale = new Vector3(paso, paso, 1f);
		}

		private void MuestraComplete()
		{
			this.animando = false;
			// The block counts as visible only once the show animation finishes, so Oculta is
			// refused while it is still growing.
			this.visible = true;

			if (this.callbackMuestra != null)
			{
				// The callback runs after the flags are updated, so it may call Oculta straight
				// away.
				this.callbackMuestra();
			}
		}
		
		/// <summary>
		/// Oculta el bloque.
		/// </summary>
		public void Oculta()
		{
			Oculta (null);
		}
		
		/// <summary>
		/// Oculta el bloque.
		/// </summary>
		/// <param name="callback">La función de callback a llamar al final de la animación.</param>
		public void Oculta(Action callback)
		{
			// Sólo ocultaremos el bloque si no está animándose y está visible
			if (this.animando == false && this.visible == true)
			{
				this.animando = true;
				// Hidden is set at the start rather than the end, but animando still blocks
				// Muestra until OcultaComplete clears it.
				this.visible = false;
				this.callbackOculta = callback;
				
				// The shrink always starts from escalaMuestra, whatever the current scale is.
				iTween.ValueTo(this.gameObject, iTween.Hash(
					"from", escalaMuestra,
					"to", 0f,
					"time", tiempoOculta,
					"ignoretimescale", true,
					"easetype", easeOculta,
					"onupdate", "OcultaUpdate",
					"oncomplete", "OcultaComplete"
				));
			}
		}
		
		private void OcultaUpdate(float paso)
		{
			this.rectTransform.localScale = new Vector3(paso, paso, 1f);
		}
		
		private void OcultaComplete()
		{
			this.animando = false;
			
			if (this.callbackOculta != null)
			{
				this.callbackOculta();
			}
		}

		/// <summary>
		/// Cambia de golpe la visibilidad del bloque sin animación alguna.
		/// </summary>
		public bool Visible
		{
			set
			{
				this.visible = value;
				// With escalaMuestra 1, true gives a scale of (1, 1, 1) and false gives (0, 0, 1).
				this.rectTransform.localScale = new Vector3(value ? this.escalaMuestra : 0f, value ? this.escalaMuestra : 0f, 1f);
			}
		}
	}
}
