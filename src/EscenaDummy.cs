/*
 * A test scene for the game flow. Start registers Comienza as Core.Comenzar. OnGUI draws a button
 * that builds a fixed ResultadoPartida, hands it to Core.JuegoActivo, flags the match as finished
 * and stops game time.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyvaRex.SportsParty
{
	/// <summary>
	/// Comportamiento del juego dummy.
	/// </summary>
	public class EscenaDummy : MonoBehaviour 
	{
		// Use this for initialization
		void Start () 
		{
			Debug.Log("Comenzar");
			// The lambda wraps Comienza so that Core can start the game without holding a
			// reference to this component.
			Core.Comenzar = () => {Comienza();};
		}

		void OnGUI()
		{
			// Controles de prueba

			GUI.Label(new Rect(20, 20, 250, 30), "=== Escena Dummy ===");

			// Botones
			if (GUI.Button(new Rect(20,100,150,50), "Fin partida"))
			{
				// Crear el resultado de partida
				ResultadoPartida resultado = new ResultadoPartida ();

				// Rellenar los campos adicionales
				resultado.camposAdicionales = new Dictionary<ResultadoPartida.CampoAdicional, int> ();
				// All five CR keys are filled in, so every mode branch in CalculadorPuntos finds
				// the key it reads. Each click builds a new dictionary, so Add never hits a
				// duplicate key.
				resultado.camposAdicionales.Add (ResultadoPartida.CampoAdicional.CR_POSICION_LLEGADA, 2);
				resultado.camposAdicionales.Add (ResultadoPartida.CampoAdicional.CR_BANDERAS_SUPERADAS, 18);
				resultado.camposAdicionales.Add (ResultadoPartida.CampoAdicional.CR_LETRAS_CAPTURADAS, 7);
				resultado.camposAdicionales.Add (ResultadoPartida.CampoAdicional.CR_OBSTACULOS_SUPERADOS_CONTRARRELOJ, 6);
				resultado.camposAdicionales.Add (ResultadoPartida.CampoAdicional.CR_SEGUNDOS_MARGEN_CONTRARRELOJ, 4);

				// Marcar los logros desbloqueados
				resultado.logrosDesbloqueados = new LogroDefinicion.Cual[]{ LogroDefinicion.Cual.CR_NACIDO_PARA_CORRER, 
																			LogroDefinicion.Cual.CR_PUNTERIA_Y_PRECISION };

				// Marcar los objetos conseguidos
				resultado.cyvarexGrandesRecogidos = 1;
				resultado.cyvarexPequenosRecogidos = 3;
				resultado.monedasRecogidas = 23;
				// With these values and the sample achievements, the fixed slots score 1150 for
				// coins, 200 for cyvarex and 100 for power-ups.
				resultado.powerUpsNoGastados = 2;

				// Asignar el resultado de partida al juego activo y notificar la finalización de la partida
				Core.JuegoActivo.resultadoPartida = resultado;
				// The result is assigned before the flag is raised, so anything reacting to
				// PartidaFinalizada finds it in place. Time is frozen afterwards.
				Core.PartidaFinalizada = true;

				// Parar el tiempo
				Time.timeScale = 0;
			}
		}

		public void Comienza()
		{
			Debug.Log("Comienza!!");
		}
	}
}
