/*
 * Runs a carousel of three car panels with left and right buttons. Each panel sits in the centre,
 * right or left slot. MueveCoches changes the selected car, numbered 1 to 3, with wraparound, and
 * OrdenCoches then lists the cars for the centre, right and left slots so each panel is told which
 * move to animate. Callbacks set in Start move panels between three layer transforms as they
 * travel, which changes their drawing order. animando blocks new moves until the first panel's
 * Bloquea callback fires, and every change of selection is reported through OnCambiaCoche.
 */
using CyvaRex.SportsParty;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CyvaRex.SportsParty
{
    public class SelectorCoches : MonoBehaviour
    {
        private const int NUMERO_COCHES = 3;
        //acciones
        private Action<int> callbackAjustaCoche;
        private Action<int> callbackCambiaCoche;
        private Action<int> callbackDebloqueaCoche;
        //variables
//-contenido-
        private SelectorCochesElemento[] coches;
//-capas-
        private Transform capaSuperior;
        private Transform capaInferior;
        private Transform capaSuperInferior;
//-botones-
        private Button botonIzquierda;
        private Button botonDerecha;
//-estado-
        private bool animando;
        /// <summary>
        /// The selected car, from 1 to NUMERO_COCHES, while panel indices run from 0. It stays 0
        /// until ConfiguraCoches clamps it.
        /// </summary>
        private int cocheSeleccionado;

        public int CocheSeleccionado
        {
            get { return cocheSeleccionado; }
        }

        /// <summary>
        /// The upgrade callback receives the panel index starting at 0, unlike OnCambiaCoche, which
        /// receives the selection starting at 1.
        /// </summary>
        public Action<int> OnAjustaCoche
        {
            set { callbackAjustaCoche = value; }
        }
        public Action<int> OnCambiaCoche
        {
            set { callbackCambiaCoche = value; }
        }
        
        void Awake(){
            // The array order must match the panel names, because OrdenCoches maps car number n to
            // coches[n - 1].
            coches = new SelectorCochesElemento[NUMERO_COCHES];
            coches[0] = transform.Find("Coche 1").GetComponent<SelectorCochesElemento>();
            coches[1] = transform.Find("Coche 2").GetComponent<SelectorCochesElemento>();
            coches[2] = transform.Find("Coche 3").GetComponent<SelectorCochesElemento>();
            
            capaSuperior = transform.Find("Capa Superior").transform;
            capaInferior = transform.Find("Capa Inferior").transform;
            capaSuperInferior = transform.Find("Capa Super Inferior").transform;

            botonIzquierda = transform.Find("Boton Izquierda").GetComponent<Button>();
            botonDerecha = transform.Find("Boton Derecha").GetComponent<Button>();

        }
        
        void Start(){
           ConfiguraAcciones();
        }
        #region FUNCIONES PUBLICAS
        private void ConfiguraAcciones(){
			// Each panel reparents itself into a layer when its own move asks for it. Because
			// sibling order within the canvas decides what is drawn on top, this controls overlap
			// during a move.
			coches[0].OnMueveAbajo = () => {coches[0].transform.SetParent(capaInferior);};
			coches[0].OnMueveArriba = () => {coches[0].transform.SetParent(capaSuperior);};
			coches[0].OnMueveSuperAbajo = () => 
            {
                coches[0].transform.SetParent(capaSuperInferior);
            };
			
			coches[1].OnMueveAbajo = () => {coches[1].transform.SetParent(capaInferior);};
			coches[1].OnMueveArriba = () => {coches[1].transform.SetParent(capaSuperior);};
			coches[1].OnMueveSuperAbajo = () => 
            {
                coches[1].transform.SetParent(capaSuperInferior);
            };
			
			coches[2].OnMueveAbajo = () => {coches[2].transform.SetParent(capaInferior);};
			coches[2].OnMueveArriba = () => {coches[2].transform.SetParent(capaSuperior);};
			coches[2].OnMueveSuperAbajo = () => 
            {
                coches[2].transform.SetParent(capaSuperInferior);
            };
			
			// This is the layout for selection 1, which matches OrdenCoches [1, 2, 3]. Because it
			// runs in Start, a ConfiguraCoches call made before Start has its layout replaced
			// here.
			coches[0].PosicionCuadro = SelectorCochesElemento.Posicion.CENTRO;
			coches[1].PosicionCuadro = SelectorCochesElemento.Posicion.DERECHA;
			coches[2].PosicionCuadro = SelectorCochesElemento.Posicion.IZQUIERDA;
			
			botonDerecha.onClick.AddListener( () => {MueveCoches(1);} );
			botonIzquierda.onClick.AddListener( () => {MueveCoches(-1);} );

			coches[0].OnBotonMejorar = () => { if(callbackAjustaCoche != null)  callbackAjustaCoche(0);};
			coches[1].OnBotonMejorar = () => { if(callbackAjustaCoche != null)  callbackAjustaCoche(1);};
			coches[2].OnBotonMejorar = () => { if(callbackAjustaCoche != null)  callbackAjustaCoche(2);};
		}

        /// <summary>
        /// Se configuran los coches y se pone como coche seleccionado
        /// el indicado, limitado entre 1 y el numero de coches
        /// </summary>
        public void ConfiguraCoches(Coche[] definicionesCoches, int seleccionado)
        {

            // Panels are configured only when exactly three definitions are passed. With any other
            // count, the selection below is still applied.
            if (definicionesCoches.Length == NUMERO_COCHES)
            {
                for (int i = 0; i < NUMERO_COCHES; i++)
                {
					coches[i].Configura(i);
                }
            }

            // The selection is clamped, not wrapped: 0 or a negative number becomes 1, and 5
            // becomes 3.
            if(seleccionado <= 0)
            {
                cocheSeleccionado = 1;
            }
            else if(seleccionado > NUMERO_COCHES)
            {
                cocheSeleccionado = NUMERO_COCHES;
            }
            else
            {
                cocheSeleccionado = seleccionado;
            }
            int[] ordenCoches = OrdenCoches();
            // Panels are placed directly, with no move animation. Only the centre panel shows its
            // upgrade button.
            coches[ordenCoches[0] - 1].PosicionCuadro = SelectorCochesElemento.Posicion.CENTRO;
            coches[ordenCoches[0] - 1].BotonMejorarVisible = true;

            coches[ordenCoches[1] - 1].PosicionCuadro = SelectorCochesElemento.Posicion.DERECHA;
            coches[ordenCoches[1] - 1].BotonMejorarVisible = false;

            coches[ordenCoches[2] - 1].PosicionCuadro = SelectorCochesElemento.Posicion.IZQUIERDA;
            coches[ordenCoches[2] - 1].BotonMejorarVisible = false;

            if(callbackCambiaCoche != null)
                callbackCambiaCoche(cocheSeleccionado);
        }
        #endregion

        /*
         * Valores sentido: 1 -> Derecha, -1 -> Izquierda
         * Controla el movimiento de los bloques en el selector,
         * Actualiza el valor del coche seleccionado y avisa del cambio,
         * Controla que no haya movimientos consecutivos.
         */
        private void MueveCoches(int sentido){
			// A click during a move is dropped. The lock is released only by the callback passed
			// to Bloquea below.
			if(animando == false){
				animando = true;
				SonidosMenu.FocusInput();
				// The selection wraps around. From 3, a move right gives 4 and becomes 1; from 1,
				// a move left gives 0 and becomes 3.
				cocheSeleccionado = cocheSeleccionado + sentido;
				if(cocheSeleccionado > NUMERO_COCHES)
				{
					cocheSeleccionado = 1;
				}
				if(cocheSeleccionado < 1)
				{
					cocheSeleccionado = NUMERO_COCHES;
				}

				// OrdenCoches is read after the selection changes, so it gives the new slots.
				// Moving right from 1 to 2 gives the order [2, 3, 1]: car 2 goes from right to
				// centre, car 3 from left to right, and car 1 from centre to left.
				if(sentido > 0){
					coches[OrdenCoches()[0] - 1].MueveDerechaCentro();
					coches[OrdenCoches()[1] - 1].MueveIzquierdaDerecha();
					coches[OrdenCoches()[2] - 1].MueveCentroIzquierda();
				}
				else{
					coches[OrdenCoches()[0] - 1].MueveIzquierdaCentro();
					coches[OrdenCoches()[1] - 1].MueveCentroDerecha();
					coches[OrdenCoches()[2] - 1].MueveDerechaIzquierda();
				}
				
				if(callbackCambiaCoche != null)
					callbackCambiaCoche(cocheSeleccionado);

					// Only the first panel's Bloquea callback ends the lock;
					// SelectorCochesElemento decides when it fires.
					coches[0].Bloquea(() => 
					{
						animando = false;
					});
				
			}
		}

        /// <summary>
        /// Lists the cars, numbered from 1, in centre, right and left order. Each entry after the
        /// first is the previous number plus one, wrapped past 3. Selection 2 gives [2, 3, 1], and
        /// selection 3 gives [3, 1, 2].
        /// </summary>
        private int[] OrdenCoches()
        {
            int[] ordenCoches = new int[NUMERO_COCHES];
            ordenCoches[0] = cocheSeleccionado;
            ordenCoches[1] = cocheSeleccionado+1;
            if(ordenCoches[1] > NUMERO_COCHES)
            {
                ordenCoches[1] = ordenCoches[1]-NUMERO_COCHES;
            }
            ordenCoches[2] = cocheSeleccionado+2;
            if(ordenCoches[2] > NUMERO_COCHES)
            {
                ordenCoches[2] = ordenCoches[2]-NUMERO_COCHES;
            }

            return ordenCoches;
        }
    }
}
