/*
 * A plain holder for the outcome of one match, filled in by a game and read by CalculadorPuntos.
 * The shared counters default to 0. logrosDesbloqueados and camposAdicionales stay null until
 * assigned, and scoring needs both in the cases it reads them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyvaRex
{
	namespace SportsParty
	{
		public class ResultadoPartida
		{
			/// <summary>
			/// Enumeración de los campos adicionales de resultado en cada juego.
			/// </summary>
			public enum CampoAdicional
			{
				/// <summary>
				/// CalculadorPuntos reads the two CONTRARRELOJ keys in obstacle time-trial mode,
				/// CR_POSICION_LLEGADA in reach-the-finish mode, and the letter and flag keys in
				/// slalom mode. A result must contain the keys for its mode.
				/// </summary>
				CR_SEGUNDOS_MARGEN_CONTRARRELOJ,
				CR_OBSTACULOS_SUPERADOS_CONTRARRELOJ,
				CR_POSICION_LLEGADA,
				CR_LETRAS_CAPTURADAS,
				CR_BANDERAS_SUPERADAS
			}

			/// <value>Array con los logros del juego desbloqueados.</value>
			public LogroDefinicion.Cual[] logrosDesbloqueados;

			/// <value>El número de monedas recogidas.</value>
			public int monedasRecogidas;

			/// <value>El número de bandejas de pequeño tamaño recogidas.</value>
			public int cyvarexPequenosRecogidos;

			/// <value>El número de bandejas de gran tamaño recogidas.</value>
			public int cyvarexGrandesRecogidos;

			/// <value>El número de power ups no gastados en la partida.</value>
			public int powerUpsNoGastados;

			/// <value>Diccionario que representa los campos adicionales a la información compartida entre todos los juegos.</value>
			public Dictionary<CampoAdicional, int> camposAdicionales;
		}
	}
}
