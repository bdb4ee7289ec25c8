using UnityEngine;
using UnityEngine.UI;
using System;

namespace CyvaRex.SportsParty
{
	/// <summary>
	/// Script plantilla para los interruptores que interpretan un "sí" y un "no".
	/// </summary>
	public class Interruptor : MonoBehaviour 
	{
		/// <value>Imagen asignada para el estado de activo (Sí).</value>
		public Sprite spriteSi;

		/// <value>Imagen asignada para el estado de inactivo (No).</value>
		public Sprite spriteNo;

		/// <value>El estado base del interruptor.</value>
		public bool estadoInicial = false;

		// Callback de click
		private Action<bool> callbackClick;

		// Componente de imagen
		private Image imagenBoton;

		// Estado del interruptor
		private bool estado;

		// Interruptor activo o inactivo
		private bool activo;

		void Awake()
		{
			this.imagenBoton = this.GetComponent<Image>();
			// The property is used instead of the field so the sprite matches the initial state.
			// It works because imagenBoton is fetched on the line before.
			this.Estado = this.estadoInicial;
			this.activo = true;
		}

		void Start()
		{
			// Control de acciones del click
			this.ConfiguraAcciones();
		}

		/// <summary>
		/// Enlaza las acciones a los objetos del componente.
		/// </summary>
		private void ConfiguraAcciones()
		{
			this.GetComponent<Button>().onClick.AddListener( 
				delegate() { 
					// While inactive, a click changes nothing and the callback is not run.
					if (activo)
					{
						this.Estado = !this.Estado;
						
						// Llamamos al callback para notificar del cambio de estado
						if (this.callbackClick != null)
						{
							// The callback receives the state after the flip, so a switch that was
							// false reports true.
							this.callbackClick(estado);
						}
					}
				});
		}
		
		public bool Estado
		{
			get
			{
				return this.estado;
			}
			set
			{
				this.estado = value;
				// If Estado is set before Awake has cached the Image, only the flag changes and
				// the sprite is updated on the next set.
				if (imagenBoton != null)
				{
					imagenBoton.sprite = (this.estado) ? this.spriteSi : this.spriteNo;
				}
			}
		}

		/// <summary>
		/// Assigning replaces any earlier callback. Setting Estado from code never runs it.
		/// </summary>
		public Action<bool> Click
		{
			set
			{
				this.callbackClick = value;
			}
		}

		public bool Activo
		{
			get
			{
				return this.activo;
			}

			set
			{
				this.activo = value;
			}
		}
	}
}
