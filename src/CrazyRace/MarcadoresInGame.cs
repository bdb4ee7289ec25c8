/*
 * Drives the in-race scoreboards: a coin bar, an optional timer bar, and counters for small and
 * large packs. Awake stores the instance in a static field and finds each block and text by child
 * path, so the prefab hierarchy must keep those names. The static methods forward to that instance
 * and do nothing when none exists. Each Muestra resets the counters before showing the blocks, and
 * each addition rewrites the matching text straight away. The timer text is only set from outside,
 * through ActualizaTiempo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

namespace CyvaRex.SportsParty.CrazyRace {
    /// <summary>
    /// Clase que gestiona los marcadores en juego del Crazy Race.
    /// </summary>
    public class MarcadoresInGame : MonoBehaviour {
        /// <summary>
        /// CON_TIEMPO also shows and hides the timer bar; SIN_TIEMPO leaves the timer bar
        /// untouched.
        /// </summary>
        public enum Modo {
            CON_TIEMPO = 0,
            SIN_TIEMPO = 1,
        }

        // Instancia singleton
        private static MarcadoresInGame instancia = null;

        // References a los bloques que contienen actualizaciones del marcador
        private BloqueMovil bloqueBarraMonedas;
        private BloqueMovil bloqueBarraTiempo;
        private BloqueMovil bloquePacksRecogidos;

        // References a los textos con los datos actualizados
        private Text textoMonedas;
        private Text textoTiempo;
        private Text textoPacksPequenos;
        private Text textoPacksGrandes;

        // Modo actual
        private Modo modoActual;

        // Ítems que contabilizan los eventos del juego
        private int monedasRecogidas;
        private int packsPequenos;
        private int packsGrandes;

        // Método inicial
        private void Awake() {
            // The last instance to wake overwrites any earlier one.
            instancia = this;
            bloqueBarraMonedas = this.transform.Find( "Barra Monedas" ).GetComponent<BloqueMovil>();
            bloqueBarraTiempo = this.transform.Find( "Barra Tiempo" ).GetComponent<BloqueMovil>();
            bloquePacksRecogidos = this.transform.Find( "Packs Recogidos" ).GetComponent<BloqueMovil>();

            textoMonedas = bloqueBarraMonedas.transform.Find( "Texto Monedas" ).GetComponent<Text>();
            textoTiempo = bloqueBarraTiempo.transform.Find( "Texto Reloj" ).GetComponent<Text>();
            // Find accepts a slash-separated path to nested children. If a name is missing, Find
            // returns null and the GetComponent call here throws.
            textoPacksPequenos = bloquePacksRecogidos.transform.Find( "Pack 1 Carga/Contador Fondo/Texto" ).GetComponent<Text>();
            textoPacksGrandes = bloquePacksRecogidos.transform.Find( "Pack 5 Cargas/Contador Fondo/Texto" ).GetComponent<Text>();
        }

        private void Start() {
            // Resetting in Start makes the texts show zeros before the first Muestra.
            Resetea();
        }

        // Métodos estáticos
        public static void Muestra( Modo modoDestino ) {
            if ( instancia != null ) {
                instancia.MuestraInstancia( modoDestino );
            }
        }

        public static void Oculta() {
            if ( instancia != null ) {
                instancia.OcultaInstancia();
            }
        }

        public static void AnadeMonedas( int cuantas = 1 ) {
            if ( instancia != null ) {
                instancia.AnadeMonedasInstancia( cuantas );
            }
        }

        public static void AnadePackPequeno() {
            if ( instancia != null ) {
                instancia.AnadePackPequenoInstancia();
            }
        }

        public static void AnadePackGrande() {
            if ( instancia != null ) {
                instancia.AnadePackGrandeInstancia();
            }
        }

        // Métodos de instancia
        public void MuestraInstancia( Modo modoDestino ) {
            // The mode is stored so that OcultaInstancia hides the timer bar only in the mode that
            // showed it.
            modoActual = modoDestino;

            Resetea();

            bloqueBarraMonedas.Muestra();

            if ( modoActual == Modo.CON_TIEMPO ) {
                // Restores white because ActualizaTiempo turns the text red near zero, and that
                // colour persists from the previous run.
                textoTiempo.color = Color.white;
                bloqueBarraTiempo.Muestra();
            }

            bloquePacksRecogidos.Muestra();
        }
        /// <summary>
        /// Uses the mode from the last Muestra. Before any Muestra, modoActual holds the default
        /// value 0, which is CON_TIEMPO.
        /// </summary>
        public void OcultaInstancia() {
            bloqueBarraMonedas.Oculta();

            if ( modoActual == Modo.CON_TIEMPO ) {
                bloqueBarraTiempo.Oculta();
            }

            bloquePacksRecogidos.Oculta();
        }

        private void Resetea() {
            monedasRecogidas = 0;
            packsPequenos = 0;
            packsGrandes = 0;

            ActualizaMonedas();
            ActualizaPacks();
        }

        private void ActualizaMonedas() {
            textoMonedas.text = Core.FormateaNumero( monedasRecogidas );
        }

        private void ActualizaPacks() {
            // Counts of 10 or more are shown as "9+". For example, 9 packs shows "9" and 12 packs
            // shows "9+".
            textoPacksPequenos.text = ( packsPequenos < 10 ? packsPequenos.ToString() : "9+" );
            textoPacksGrandes.text = ( packsGrandes < 10 ? packsGrandes.ToString() : "9+" );
        }

        public string FormateaTiempo( float tiempo ) {
            if ( tiempo < 0 ) {
                tiempo = 0;
            }

            // Negative times are clamped to 0 and fractions are dropped. For example, 125.7
            // becomes 125 seconds, which is 2 minutes and 5 seconds, shown as "2:05". Minutes are
            // neither padded nor capped, so 3725 shows "62:05".
            int segundosTotales = Mathf.FloorToInt( tiempo );
            // Integer division already truncates here, so FloorToInt does not change the value.
            int minutos = Mathf.FloorToInt( segundosTotales / 60 );
            int segundos = Mathf.FloorToInt( segundosTotales % 60 );

            string str = string.Empty;
            str += minutos.ToString();
            str += ":";

            if ( segundos < 10 ) {
                str += "0";
            }

            str += segundos.ToString();

            return str;
        }

        // Métodos de instancia que incrementan los valores de cada ítem
        public void AnadeMonedasInstancia( int cuantas ) {
            // There is no bound here; a negative cuantas lowers the count.
            monedasRecogidas += cuantas;
            ActualizaMonedas();
        }

        public void AnadePackPequenoInstancia() {
            packsPequenos++;
            ActualizaPacks();
        }

        public void AnadePackGrandeInstancia() {
            packsGrandes++;
            ActualizaPacks();
        }

        // Métodos de actualización
        public void ActualizaTiempo( float tiempo ) {
            // The text turns red at 0.5 seconds or less and stays red until the next Muestra in
            // CON_TIEMPO mode.
            if ( tiempo <= 0.5f ) {
                textoTiempo.color = Color.red;
            }

            textoTiempo.text = FormateaTiempo( tiempo );
        }
    }
}
