using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

namespace CyvaRex.SportsParty
{
	/// <summary>
	/// Wraps an InputField on the same GameObject. It forwards select and deselect events to one
	/// optional callback each, stores the Tab and Enter links that InputControlador follows, and
	/// reads and writes the field's text.
	/// </summary>
	public class InputTexto : MonoBehaviour, ISelectHandler, IDeselectHandler 
	{
		// Callbacks
		private Action callbackSeleccionado;
		private Action callbackDeseleccionado;

		// Objetos de relleno
		public InputTexto inputTabPrevio;
		public InputTexto inputTabSiguiente;
		public Button botonEnter;

		// Recibir la notificación de selección
		public void OnSelect(BaseEventData eventData)
		{
			// Notificamos del evento al padre
			if (this.callbackSeleccionado != null)
			{
				this.callbackSeleccionado();
			}
		}

		// Recibir la notificación de pérdida de la selección
		public void OnDeselect(BaseEventData eventData)
		{
			// Mostrar el placeholder del velcro si el texto está vacío
			if (string.IsNullOrEmpty(this.GetComponent<InputField>().text))
			{
				// On deselect with empty text the placeholder's Text is enabled again, which
				// requires the placeholder to have a Text component.
				this.GetComponent<InputField>().placeholder.GetComponent<Text>().enabled = true;
			}

			// Notificamos del evento al padre
			if (this.callbackDeseleccionado != null)
			{
				this.callbackDeseleccionado();
			}
		}

		// Asignación de la selección
		public Action Seleccionado
		{
			set
			{
				// Setting either callback replaces the previous one, so only one listener per
				// event exists. Assigning null disconnects it.
				this.callbackSeleccionado = value;
			}
		}

		// Asignación de la deselección
		public Action Deseleccionado
		{
			set
			{
				this.callbackDeseleccionado = value;
			}
		}

		// Obtención del texto interior
		public string Texto
		{
			get
			{
				// Every access looks up the InputField again, so the GameObject must keep one.
				return this.GetComponent<InputField>().text;
			}

			set
			{
				this.GetComponent<InputField>().text = value;
			}
		}
	}
}
