/*
 * Drives a five-day daily reward strip. SetDia marks each day tile as past, active or pending.
 * Muestra reveals the tiles one at a time, and after the fifth tile it launches flying coins from
 * the chosen day to a coin marker. The timing comes from a tween with an empty update that serves
 * only as a delay: each completion shows the next tile and starts the next delay, with
 * diasMostrados as the shared counter, and Oculta runs the same chain to hide them. Public bool
 * flags are polled in Update to trigger actions. Start marks day 3 and then hides every tile.
 */
using CyvaRex.SportsParty;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
namespace CyvaRex.SportsParty
{
    public class RetoDiario : MonoBehaviour {
        public Sprite[] fondos;
        public Color[] colores;
        public RectTransform puntoMonedaMarcador;
//Variables
//-Ajustes de la UI-
        RetoDiarioDia[] retoDiarioDias;
        /// <summary>
        /// This is the anchor from which the hint bubble is created.
        /// </summary>
        private PuntoBocadillo puntoBocadillo;
        private Bocadillo bocadillo;
        /// <summary>
        /// The selected day, counted from 1. GeneraMonedas uses it both as the coin multiplier and
        /// to build the tile's child path.
        /// </summary>
        private int diaReto;
        /// <summary>
        /// Number of tiles revealed, shared by both chains. After a full show it ends at 4, not 5,
        /// because the last tile does not increment it. After a full hide it returns to 0.
        /// </summary>
        private int diasMostrados;

        public bool muestra;
        public bool oculta;
        public bool muestraAviso;
        public bool setDia1;
        public bool setDia4;


        void Awake(){
            // Indices 0 to 4 hold the tiles named "Dia 1 Reto" to "Dia 5 Reto", which is why a day
            // number d maps to index d - 1 elsewhere.
            retoDiarioDias = new RetoDiarioDia[5];
            retoDiarioDias[0] = transform.Find("Dia 1 Reto").GetComponent<RetoDiarioDia>();
            retoDiarioDias[1] = transform.Find("Dia 2 Reto").GetComponent<RetoDiarioDia>();
            retoDiarioDias[2] = transform.Find("Dia 3 Reto").GetComponent<RetoDiarioDia>();
            retoDiarioDias[3] = transform.Find("Dia 4 Reto").GetComponent<RetoDiarioDia>();
            retoDiarioDias[4] = transform.Find("Dia 5 Reto").GetComponent<RetoDiarioDia>();

            puntoBocadillo = transform.Find("Punto Bocadillo").GetComponent<PuntoBocadillo>();
        }
        
        void Start(){
            // SetDia must run before Inicializa. PonerEstado sets scale to 1 or 1.2, and Resetea
            // then sets scale and alpha back to 0 so that every tile starts hidden.
            SetDia(3);
            Inicializa();
        }
        
        void Update(){
            if(muestra)
            {
                muestra = false; 
                Muestra();                           
            }
            if(setDia1)
            {
                setDia1 = false; 
                SetDia(1);                           
            }
            
            if(setDia4)
            {
                setDia4 = false; 
                SetDia(4);                           
            }
            if(oculta)
            {
                oculta = false; 
                Oculta();                           
            }
             
             
            if(muestraAviso)
            {
                muestraAviso = false; 
                MuestraAviso();
            }
        }
        
        #region Funciones de la UI
        public void MuestraAviso(){
            // The bubble appears at most once while AvisosUsuario.AvisoDiario stays true, because
            // it is set here before the bubble is created. Any bubble already present is
            // destroyed, so only one exists at a time.
            if(!AvisosUsuario.AvisoDiario)
            {
                AvisosUsuario.AvisoDiario = true;
                if(bocadillo != null)
                {
                    Destroy(bocadillo.gameObject);
                }
                bocadillo = Bocadillo.Crea(puntoBocadillo, "¡Entra cada día para obtener recompensas!", Bocadillo.Tipo.PROMO, true, null);
            }
        }
        public void Muestra(){
            // MuestraUpdate is empty. The tween only waits tiempoRetoDiarioEntreDiasMuestra before
            // MuestraComplete reveals the next tile.
            iTween.ValueTo(gameObject, iTween.Hash( "from", 0f, 
                                                    "to", 1f, 
                                                    "time", Config.tiempoRetoDiarioEntreDiasMuestra,
                                                    "ignoretimescale", true,
                                                    "onupdate", "MuestraUpdate", 
                                                    "oncomplete", "MuestraComplete"));
            // Only the first call of a chain reveals tile 0 at once; the other tiles are revealed
            // from MuestraComplete.
            if(diasMostrados == 0)
            {
                retoDiarioDias[diasMostrados].Muestra();
                diasMostrados++;
            }
        }
        public void MuestraUpdate(float paso){

        }
        public void MuestraComplete(){
            // Trace from 0: Muestra reveals tile 0 and sets the counter to 1. Each completion then
            // reveals tiles 1, 2 and 3, raising the counter to 4. The next completion reveals tile
            // 4 and does not call Muestra again.
            if(diasMostrados <= 4)
            {
                if(diasMostrados != 4)
                {
                    retoDiarioDias[diasMostrados].Muestra();
                    diasMostrados++;
                    Muestra();
                }
                else
                {
                    // The coins are launched only after the fifth tile's own show animation has
                    // finished.
                    retoDiarioDias[diasMostrados].Muestra(() => {
                       StartCoroutine(GeneraMonedas(diaReto));
                    });
                }
            }
        }

        public void Oculta(){
            // This mirrors Muestra, with a delay of tiempoRetoDiarioEntreDiasOculta.
            iTween.ValueTo(gameObject, iTween.Hash( "from", 1f, 
                                                    "to", 0f, 
                                                    "time", Config.tiempoRetoDiarioEntreDiasOculta,
                                                    "ignoretimescale", true,
                                                    "onupdate", "OcultaUpdate", 
                                                    "oncomplete", "OcultaComplete"));
            // After a full show the counter is 4. Index 4 - 4 = 0 is hidden at once and the
            // counter drops to 3, so tiles are hidden from left to right.
            if(diasMostrados == 4)
            {
                retoDiarioDias[4-diasMostrados].Oculta();
                diasMostrados--; 
            }
        }
        public void OcultaUpdate(float paso){

        }
        public void OcultaComplete(){
            // Trace from 3: the completions hide tiles 1, 2 and 3 while the counter drops to 0.
            // The last completion hides tile 4, and the chain stops because the counter is 0.
            if(diasMostrados >= 0)
            {
                retoDiarioDias[4 - diasMostrados].Oculta();
                if(diasMostrados != 0)
                {
                    diasMostrados--;
                    Oculta();
                }
            }
        }
        
        /// <summary>
        /// Example with dia 3: indices 0 and 1 become PASADO, index 2 becomes ACTIVO, and indices 3
        /// and 4 become PENDIENTE. A dia of 0 or less makes every tile pending, and a dia above 5
        /// makes every tile past.
        /// </summary>
        public void SetDia(int dia){
            diaReto = dia;
            for(int i = 0; i < retoDiarioDias.Length; i++)
            {
                if(i < diaReto - 1)
                {
                    retoDiarioDias[i].PonerEstado(RetoDiarioDia.Estado.PASADO);
                }
                if(i == diaReto - 1)
                {
                    retoDiarioDias[i].PonerEstado(RetoDiarioDia.Estado.ACTIVO);
                }
                if(i > diaReto - 1)
                {
                    retoDiarioDias[i].PonerEstado(RetoDiarioDia.Estado.PENDIENTE);
                }
            }
        }
        #endregion
        /// <summary>
        /// Inicializa los dias de reto diario a su estado transparente (todos escalados a 0)
        /// </summary>
        public void Inicializa(){
            // Resetea only sets scale and alpha to zero. It does not change diasMostrados or any
            // tile's state.
            for(int i = 0; i < retoDiarioDias.Length; i++)
            {
                retoDiarioDias[i].Resetea();
            }
        }

        /// <summary>
        /// Genera las monedas que van volando hasta el marcador de retoDiario
        /// </summary>
        public IEnumerator GeneraMonedas(int dia){
            // For day d, 10 × d coins are spawned, each followed by a wait of
            // tiempoRetoDiarioSalidaMonedas / (10 × d), so the total is about the same for every
            // day. For d = 3, 30 coins are spawned at intervals of one thirtieth of that time.
            // With d of 0 or less no coins are spawned.
            for (int i = 0; i < 10 * dia; ++i)
            {
                // The prefab is loaded by name from a Resources folder. It is parented here and
                // its local scale is reset, because SetParent keeps the world transform and may
                // otherwise leave a scale other than 1.
                MonedaVoladora monedaTemp = ((GameObject)Instantiate(Resources.Load("Moneda Voladora"))).GetComponent<MonedaVoladora>();
                monedaTemp.transform.SetParent(transform);
                monedaTemp.transform.localScale = Vector3.one;
                monedaTemp.name = "Moneda Voladora";
                monedaTemp.Reset(transform.Find("Dia " + dia + " Reto/Monedas").GetComponent<RectTransform>().position);
                monedaTemp.Lanza(puntoMonedaMarcador.position);
                // The wait uses real time, matching the tweens that ignore timescale.
                yield return Core.WaitForSecondsReales(Config.tiempoRetoDiarioSalidaMonedas/(10f*dia));
            }
        }

    }
}
