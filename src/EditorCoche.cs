/*
 * Shows and hides a car sheet over a black backdrop and passes the sheet's close and error events
 * on to the owner. Show and hide run the backdrop and the sheet together, with times from Config,
 * and the sheet's completion callback ends the animation. While one animation is running, further
 * show or hide calls are ignored, callback included.
 */
using System;
using UnityEngine;

namespace CyvaRex.SportsParty
{
	public class EditorCoche : MonoBehaviour
	{
		Action callbackMuestra;
		Action callbackOculta;
		Action callbackCerrar;
		Action<string> callbackError;
		FondoNegro fondoNegro;
		FichaCoche fichaCoche;
        
		bool animando;
		bool visible;

		// *************************************************************************************
		void Awake()
		{
            // Referencias
            fondoNegro = transform.Find("Fondo Negro").GetComponent<FondoNegro>();
			fichaCoche = transform.Find("Ficha Coche").GetComponent<FichaCoche>();
		}
        
		// *************************************************************************************
		void Start()
		{
			ConfiguraAcciones();
		}

		// *************************************************************************************
		void ConfiguraAcciones()
		{
			// The handlers read callbackCerrar and callbackError when the event fires, so OnCerrar
			// and OnError can be set before or after Start.
			fichaCoche.OnCerrar = delegate () {
				if (callbackCerrar != null)
				{
					callbackCerrar();
				}
			};

			fichaCoche.OnError = delegate (string error) {
				if (callbackError != null)
				{
					callbackError(error);
				}
			};
		}
        
		// *************************************************************************************
		public void Configura(int cual)
		{
			// Passes the selection straight to the sheet without showing it.
			fichaCoche.Configura(cual);
		}

		// *************************************************************************************
		public void Muestra()
		{
			Muestra(null);
		}

		// *************************************************************************************
		public void Muestra(Action callback)
		{
			// Calls made during an animation are dropped, together with their callback, rather
			// than queued.
			if (!animando)
			{
				animando = true;
                // Stored in a field for the sheet's completion delegate. The flag is cleared
                // before the callback runs, so the callback may start a hide.
                callbackMuestra = callback;

                fondoNegro.Muestra(Config.tiempoFichaCocheMostrar);
                fichaCoche.Muestra(delegate () {
					animando = false;
					visible = true;
					if (callbackMuestra != null)
					{
						callbackMuestra();
					}
				});
			}
		}

		// *************************************************************************************
		public void Oculta()
		{
			Oculta(null);
		}

		// *************************************************************************************
		public void Oculta(Action callback)
		{
			if (!animando)
			{
				animando = true;
				// visible turns false at once, while the show path sets it true only when the
				// animation ends.
				visible = false;
				callbackOculta = callback;
                
                fondoNegro.Oculta(Config.tiempoFichaCocheOcultar);
                fichaCoche.Oculta(delegate () {
					animando = false;
					if (callbackOculta != null)
					{
						callbackOculta();
					}
				});
			}
		}

		// *************************************************************************************
		public Action OnCerrar
		{
			set { callbackCerrar = value; }
		}

		// *************************************************************************************
		public Action<string> OnError
		{
			// Unlike OnCerrar, this property can also be read to fetch the current error handler.
			get { return callbackError; }
			set { callbackError = value; }
		}
	}
}
