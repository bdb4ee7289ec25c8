/*
 * Slides a UI block between two anchored positions, posicionOculto and posicionMostrado, by
 * letting iTween drive a progress value that MueveUpdate turns into a position. Awake places the
 * block at its starting position and sets visible from comenzarMostrado. Muestra animates the
 * progress from 0 to 1 and Oculta from 1 to 0. Both share MueveUpdate and differ only in their
 * completion methods, which set visible and then run the stored callback. Only animando guards the
 * calls, so showing a block that is already shown replays the slide from the hidden position.
 */
using UnityEngine;
using System;

namespace CyvaRex.SportsParty
{
	public class BloqueMovil : MonoBehaviour 
	{
		/// <value>La posición mostrado a la que llegará el bloque para su muestra.</value>
		public Vector3 posicionMostrado;

		/// <value>La posición de ocultación del bloque móvil.</value>
		public Vector3 posicionOculto;

		/// <value>Indica si el bloque comienza mostrado.</value>
		public bool comenzarMostrado = false;

		/// <value>El easing de la animación de muestra.</value>
		public iTween.EaseType easingMuestra = iTween.EaseType.easeOutBounce;

		/// <value>El easing de la animación de ocultación.</value>
		public iTween.EaseType easingOculta = iTween.EaseType.linear;

		/// <value>El tiempo en segundos de la animación de muestra.</value>
		[Range(0f, 5f)]
		public float tiempoMuestra = 0.5f;
		
		/// <value>El tiempo en segundos de la animación de ocultación.</value>
		[Range(0f, 5f)]
		public float tiempoOculta = 0.5f;

		// Referencia a los componentes más usados
		private RectTransform rectTransform;

		// Estado
		private bool visible; 
		private bool animando;

		// Callbacks de animación
		private Action callbackMuestra;
		private Action callbackOculta;

		void Awake()
		{
			this.rectTransform = this.GetComponent<RectTransform>();
			// Assigning a Vector3 to the Vector2 anchoredPosition drops z, so only x and y of both
			// positions take effect.
			this.rectTransform.anchoredPosition = this.comenzarMostrado ? this.posicionMostrado : this.posicionOculto;
			this.animando = false;
			// Visible starts out matching the position chosen above, so the Visible getter is
			// correct before any animation has run.
			this.visible = this.comenzarMostrado;
		}

		/// <summary>
		/// Ejecuta la animación de muestra del bloque.
		/// </summary>
		public void Muestra()
		{
			this.Muestra (null);
		}
		
		/// <summary>
		/// Ejecuta la animación de muestra del bloque.
		/// </summary>
		/// <param name="callback">La función de callback a llamar una vez mostrado.</param>
		public void Muestra(Action callback)
		{
			// Sólo mostraremos el componente si no está ya animándose
			if (this.animando == false)
			{
				this.animando = true;
				
				// Guardamos el callback para llamarlo al final de la animación
				this.callbackMuestra = callback;
				
				// Progress 0 means posicionOculto and 1 means posicionMostrado, and MueveUpdate
				// maps every value in between. Because ignoretimescale is set, the slide still
				// runs while Time.timeScale is 0.
				iTween.ValueTo(this.gameObject, iTween.Hash(
					"from", 0f,
					"to", 1f,
					"time", this.tiempoMuestra,
					"ignoretimescale", true,
					"easetype", this.easingMuestra,
					"onupdate", "MueveUpdate",
					"oncomplete", "MuestraComplete"
				));
			}
		}
		
		private void MuestraComplete()
		{
			// Cambiamos la variable de estado
			this.animando = false;
			// Visible only becomes true here, so while the slide in is running the Visible getter
			// still reports the state from before Muestra was called.
			this.visible = true;
			
			// Llamamos a la operación siguiente
			if (this.callbackMuestra != null)
			{
				this.callbackMuestra();
			}
		}

		/// <summary>
		/// Ejecuta la animación de ocultación del objeto.
		/// </summary>
		public void Oculta()
		{
			this.Oculta (null);
		}
		
		/// <summary>
		/// Ejecuta la animación de ocultación del objeto.
		/// </summary>
		/// <param name="callback">La función de callback a llamar una vez ocultado.</param>
		public void Oculta(Action callback)
		{
			// Sólo ocultaremos el componente si no está ya animándose
			if (this.animando == false)
			{
				this.animando = true;

				// Guardamos el callback para llamarlo al final de la animación
				this.callbackOculta = callback;

				// The slide out always starts at posicionMostrado, even if the block is somewhere
				// else.
				iTween.ValueTo(this.gameObject, iTween.Hash(
					"from", 1f,
					"to", 0f,
					"time", this.tiempoOculta,
					"ignoretimescale", true,
					"easetype", this.easingOculta,
					"onupdate", "MueveUpdate",
					"oncomplete", "OcultaComplete"
				));
			}
		}

		private void OcultaComplete()
		{
			// Cambiamos la variable de estado
			this.animando = false;
			// Visible becomes false only when the slide out ends, so the block reads as visible
			// for the whole exit.
			this.visible = false;
			
			// Llamamos a la operación siguiente
			if (this.callbackOculta != null)
			{
				this.callbackOculta();
			}
		}

		private void MueveUpdate(float paso)
		{
			// The position is interpolated linearly on each axis. For example, with
			// posicionOculto.x = -500, posicionMostrado.x = 0 and paso = 0.5, x = -500 - (-500 *
			// 0.5) = -250. The z component computed here is discarded by anchoredPosition.
			this.rectTransform.anchoredPosition = new Vector3(this.posicionOculto.x - ((this.posicionOculto.x - this.posicionMostrado.x) * paso),
			                                  				  this.posicionOculto.y - ((this.posicionOculto.y - this.posicionMostrado.y) * paso),
			                                  				  this.posicionOculto.z - ((this.posicionOculto.z - this.posicionMostrado.z) * paso));
		}

		/// <value>Indica si el bloque está actualmente animándose.</value>
		public bool Animando
		{
			get
			{
				return this.animando;
			}
		}

		/// <value>Indica si el bloque está actualmente visible.</value>
		public bool Visible
		{
			get
			{
				return this.visible;
			}
		}
	}
}
