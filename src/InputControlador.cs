/*
 * Adds keyboard navigation between InputTexto fields. Each frame, if Tab or Enter is pressed while
 * one is selected, Tab moves the selection to its next field, or to its previous field with Shift.
 * Enter clicks the field's linked button and then clears the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CyvaRex.SportsParty
{
	public class InputControlador : MonoBehaviour 
	{
		// Controlador del sistema de eventos
		EventSystem sistemaEventos;

		void Start()
		{
			// The EventSystem is captured once, so one must exist when Start runs.
			sistemaEventos = EventSystem.current;
		}

		void Update()
		{
			bool inputTabPulsado = Input.GetKeyDown(KeyCode.Tab);
			bool inputEnterPulsado = Input.GetKeyDown(KeyCode.Return);

			// Seleccionamos sólo si hay un objeto seleccionado y se ha pulsado tab o enter
			if (sistemaEventos.currentSelectedGameObject == null || !(inputTabPulsado || inputEnterPulsado))
			{
				// Frames without Tab or Enter, or with nothing selected, end here before any
				// component lookup.
				return;
			}

			// Comprobamos si el objeto es del InputTexto
			InputTexto inputTexto = sistemaEventos.currentSelectedGameObject.GetComponent<InputTexto>();
			if (inputTexto == null)
			{
				return;
			}

			// Comprobamos si el tabulado es hacia atrás o hacia delante
			bool teclaShiftPulsada = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

			// Tomamos la decisión sobre qué enfocar
			if (inputTabPulsado)
			{
				if (!teclaShiftPulsada)
				{
					// Saltar de input en sentido de escritura
					if (inputTexto.inputTabSiguiente != null)
					{
						// A null link leaves the selection where it is, so the first and last
						// fields simply stop tabbing.
						sistemaEventos.SetSelectedGameObject(inputTexto.inputTabSiguiente.gameObject);
					}
				}
				else
				{
					// Saltar de input en sentido contrario a la escritura
					if (inputTexto.inputTabPrevio != null)
					{
						sistemaEventos.SetSelectedGameObject(inputTexto.inputTabPrevio.gameObject);
					}
				}
			}
			else if (inputEnterPulsado)
			{
				if (inputTexto.botonEnter != null)
				{
					// botonEnter must carry a Button component. The click is invoked directly,
					// even if that Button is not interactable.
					inputTexto.botonEnter.GetComponent<Button>().onClick.Invoke();

					sistemaEventos.SetSelectedGameObject(null);
				}
			}
		}
	}
}
