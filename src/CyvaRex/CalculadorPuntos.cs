/*
 * Turns a ResultadoPartida into a six-slot score breakdown, but only for the game id "cr"; any
 * other id gives null. Slots 0 to 3 score coins, cyvarex pickups, unspent power-ups and
 * achievements the user has. Slots 4 and 5 depend on the user's current mode for the game. The
 * one-argument overload takes the id from Core.JuegoActivo. The result depends on
 * UsuarioLocal.Usuario state at call time.
 */
using UnityEngine;
using System;

using CyvaRex;
using CyvaRex.SportsParty;


namespace CyvaRex
{
	namespace SportsParty
	{
		/// <summary>
		/// Utilidad para calcular los puntos obtenidos al completar un juego en base al resultado conseguido.
		/// </summary>
		public class CalculadorPuntos
		{
			
			/// <summary>
			/// Calcula los puntos conseguidos en la partida de Crazy Race con el ResultadoPartida dado.
			/// </summary>
			/// <param name="resultado">El resultado de la partida.</param>
			public static int[] CalculaPuntos(ResultadoPartida resultado)
			{
				// Ejecución standalone
				return CalculaPuntos(resultado, Core.JuegoActivo.idJuego);
			}
			
			/// <summary>
			/// Calcula los puntos conseguidos en la partida del juego indicado con el ResultadoPartida dado.
			/// </summary>
			/// <param name="resultado">El resultado de la partida.</param>
			/// <param name="idJuego">El ID del juego.</param>
			public static int[] CalculaPuntos(ResultadoPartida resultado, string idJuego)
			{
				// idJuego is dereferenced here, so it must not be null.
				if (idJuego.Equals( "cr" ))
				{
					// Rellenar con la función del juego actual
					int[] puntos = new int[6];

					// Definición de variables
					int puntosMoneda = 50;
					// Small and large cyvarex share one value. With the sample result (3 small, 1
					// large) the total is 4 * 50 = 200, and 23 coins give 1150.
					int puntosCyvarex = 50;
					int puntosPowerUp = 50;
					int puntosSlalom = 100;
					int puntosBandera = 50;
					int puntosLlegada1 = 3000;
					int puntosLlegada2 = 2000;
					int puntosLlegada3 = 1000;
					int puntosLogroDesbloqueado = 500;

					int puntosMargenContraReloj = 50;
					int puntosObstaculoSuperado = 50;

					// Puntuar las monedas
					puntos[0] = resultado.monedasRecogidas * puntosMoneda;

					// Puntuar el cyvarex
					puntos[1] = resultado.cyvarexPequenosRecogidos * puntosCyvarex +
								resultado.cyvarexGrandesRecogidos * puntosCyvarex;

					// Puntuar los power ups
					puntos[2] = resultado.powerUpsNoGastados * puntosPowerUp;

					// Puntuar los logros desbloqueados
					puntos[3] = 0;
					// Achievements only score for a logged-in user. logrosDesbloqueados must then
					// be non-null, or the foreach throws.
					if (UsuarioLocal.Usuario.Logueado)
					{
						foreach (LogroDefinicion.Cual logro in resultado.logrosDesbloqueados)
						{
							// Only achievements that LogroConseguido confirms score points, 500
							// each. A code listed twice counts twice.
							if (UsuarioLocal.Usuario.LogroConseguido(logro))
							{
								puntos[3] += puntosLogroDesbloqueado;
							}
						}
					}

					// Puntuaciones de las pruebas
					switch ( UsuarioLocal.Usuario.ModoJuego[idJuego] )
					{
					case Modo.CR_LLEGAR_A_META:
						// The dictionary indexer throws KeyNotFoundException if the result lacks
						// the key its mode reads.
						switch (resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_POSICION_LLEGADA])
						{
						case 1:
							puntos[4] = puntosLlegada1;
							break;					
						case 2:
							puntos[4] = puntosLlegada2;
							break;					
						case 3:
							puntos[4] = puntosLlegada3;
							break;					
						// Any finishing position other than 1 to 3 scores nothing. Position 2
						// gives 2000.
						default:
							puntos[4] = 0;
							break;
						}
						break;
					case Modo.CR_OBSTACULOS_CONTRARELOJ:
						// With 4 seconds of margin and 6 obstacles, slot 4 is 200 and slot 5 is
						// 300.
						puntos[4] = resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_SEGUNDOS_MARGEN_CONTRARRELOJ] * puntosMargenContraReloj;
						puntos[5] = resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_OBSTACULOS_SUPERADOS_CONTRARRELOJ] * puntosObstaculoSuperado;
						break;
					case Modo.CR_LETRAS_SLALOM:
						// With 7 letters and 18 flags, slot 4 is 700 and slot 5 is 900.
						puntos[4] = resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_LETRAS_CAPTURADAS] * puntosSlalom;
						puntos[5] = resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_BANDERAS_SUPERADAS] * puntosBandera;
						break;
					}

					return puntos;
				}
				else
					return null;
			}
		}
	}
}
