/*
 * Turns end-of-race figures into the list of achievements earned, using different rules for time
 * trial, normal and slalom races. Each race type reads only its own inputs. Any other race type
 * returns an empty array.
 */
using System.Collections.Generic;

namespace CyvaRex.SportsParty.CrazyRace {
    /// <summary>
    /// Comprueba en función de los parámetros de entrada, los logros que se aplican a la partida y te los devuelve
    /// </summary>
    public class Logros {
        public static LogroDefinicion.Cual[] Comprobar( TipoDeCarrera tipoDeCarrera, int colisiones, float tiempoDeMargen, int posicion, float porcentajeLetrasCruzadas, float porcentajeBanderinesCruzados ) {
            List<LogroDefinicion.Cual> resultado = new List<LogroDefinicion.Cual>();

            if ( tipoDeCarrera == TipoDeCarrera.Contrareloj ) {
                if ( colisiones == 0 ) {
                    resultado.Add( LogroDefinicion.Cual.CR_CUIDADOSO );
                    resultado.Add( LogroDefinicion.Cual.CR_HACHA_AL_VOLANTE );
                    // The thresholds are strict. With zero collisions, a margin of exactly 5 gives
                    // two achievements, a margin of 7 gives three, and a margin of 12 gives all
                    // four.
                    if ( tiempoDeMargen > 5 ) {
                        resultado.Add( LogroDefinicion.Cual.CR_VUELO_RASANTE );
                        if ( tiempoDeMargen > 10 ) {
                            resultado.Add( LogroDefinicion.Cual.CR_JINETE_DEL_VIENTO );
                        }
                    }
                }
            }

            if ( tipoDeCarrera == TipoDeCarrera.Normal ) {
                if ( posicion == 1 ) {
                    resultado.Add( LogroDefinicion.Cual.CR_NACIDO_PARA_CORRER );
                    resultado.Add( LogroDefinicion.Cual.CR_CABALLERO_AL_VOLANTE );
                    resultado.Add( LogroDefinicion.Cual.CR_PILOTO_PROFESIONAL );
                    resultado.Add( LogroDefinicion.Cual.CR_EL_REY_DEL_ASFALTO );
                }
            }

            if ( tipoDeCarrera == TipoDeCarrera.Slalom ) {
                // The comparison is exact equality with 1, so the percentages are fractions where
                // 1 means every item was crossed. A value of 0.99 earns nothing here.
                if ( porcentajeLetrasCruzadas == 1 ) {
                    resultado.Add( LogroDefinicion.Cual.CR_RECOLECTOR_EMPEDERNIDO );
                }

                if ( colisiones == 0 ) {
                    resultado.Add( LogroDefinicion.Cual.CR_RECOLECTOR_EFICAZ );
                }

                if ( porcentajeBanderinesCruzados == 1 ) {
                    resultado.Add( LogroDefinicion.Cual.CR_PUNTERIA_Y_PRECISION );
                }

                // This achievement is added on top of the two individual ones. A full slalom with
                // zero collisions therefore returns four achievements.
                if ( porcentajeLetrasCruzadas == 1 && porcentajeBanderinesCruzados == 1 ) {
                    resultado.Add( LogroDefinicion.Cual.CR_AMO_DE_LA_CARRETERA );
                }
            }

            return resultado.ToArray();
        }
    }
}
