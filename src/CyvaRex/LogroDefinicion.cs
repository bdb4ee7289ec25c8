/*
 * Lists the achievement codes in an enum and holds one achievement's data: its string code, an
 * integer state and its progress. The CR_ codes are the ones that
 * ResultadoPartida.logrosDesbloqueados carries in the sample result, and CalculadorPuntos checks
 * them against the user.
 */
using UnityEngine;

namespace CyvaRex
{
	namespace SportsParty
	{
		/// <summary>
		/// Esta clase representa la definición de la información de un logro.
		/// </summary>
		public class LogroDefinicion
		{
			/// <summary>
			/// Esta enumeración contiene los códigos para cada logro.
			/// </summary>
			public enum Cual
			{
				/// <summary>
				/// The members get implicit integers from 0 in declaration order. Inserting or
				/// reordering entries changes the number of every later entry.
				/// </summary>
				SP_INTRODUCIR_EMAIL,
				SP_COMPARTIR_RRSS,
				SP_VER_VIDEO,
				SP_VALORAR_EN_APPLE,
				SP_VALORAR_EN_GOOGLE,
				SP_DIAS_CONSECUTIVOS_1,
				SP_DIAS_CONSECUTIVOS_2,
				SP_DIAS_CONSECUTIVOS_3,
				SP_DIAS_CONSECUTIVOS_4,
				SP_DIAS_CONSECUTIVOS_5,
				CR_CUIDADOSO,
				CR_HACHA_AL_VOLANTE,
				CR_VUELO_RASANTE,
				CR_JINETE_DEL_VIENTO,
				CR_NACIDO_PARA_CORRER,
				CR_CABALLERO_AL_VOLANTE,
				CR_PILOTO_PROFESIONAL,
				CR_EL_REY_DEL_ASFALTO,
				CR_RECOLECTOR_EMPEDERNIDO,
				CR_RECOLECTOR_EFICAZ,
				CR_PUNTERIA_Y_PRECISION,
				CR_AMO_DE_LA_CARRETERA
			}

			/// <value>El código del logro.</value>
			public string codigo = string.Empty;

			/// <value>El estado actual del logro.</value>
			public int estado;

			/// <value>El progreso hecho en el logro de estado incompleto.</value>
			public int progreso;
		}
	}
}
