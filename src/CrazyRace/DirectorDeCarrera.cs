using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using System.Collections;
using CyvaRex.SportsParty;

namespace CyvaRex.SportsParty.CrazyRace
{

    /// <summary>
    /// El director de la carrera es el encargado de recibir lo que ha decidido el director de minijuegos
    /// respecto a las variables de los coches, la pista en la que están y los oponentes a los que enfrentarse. 
    /// Con esta información, el director de carrera se encarga de imponer adecuadamente  estas condiciones
    /// en el propio juego.
    /// </summary>
    public class DirectorDeCarrera : MonoBehaviour
    {
        //El prefab de los coches de la IA
        public GameObject prefabIA;
        //El prefab del coche del jugador
        public GameObject prefabJugador;
        //Coches del jugador de distintos colores
        public GameObject prefabCocheOso1;
        public GameObject prefabCochePinguino1;
        public GameObject prefabCocheEsquimal1;

        //Coches de la IA de distintos colores
        public GameObject prefabCocheOso2;
        public GameObject prefabCochePinguino2;
        public GameObject prefabCocheEsquimal2;



        //Prefab del punto del minimapa
        public GameObject prefabPuntoMinimapa;

        //El panel que aparece en el canvas al finalizar la carrera
        public GameObject prefabResultadoPartida;

        public GameObject eventSystemTemp;


        //El HUD inGame
        public Minimapa minimapa;

        //El corazón conductor del juego: como está en rumbo de colisión con el GC de Unity por tan gran
        //cantidad de asignaciones de memoria, decidí cambiarlo por un Singleton.
        private static DirectorDeCarrera instance;
        public static DirectorDeCarrera Instance
        {
            get
            {
                // Until Awake runs, the first access falls back to finding an object literally
                // named "DirectorDeCarrera" in the scene; a rename of that object breaks the
                // lookup.
                if (instance == null)
                {
                    instance = GameObject.Find("DirectorDeCarrera").GetComponent<DirectorDeCarrera>();
                }
                return instance;
            }

            set
            {
                instance = value;
            }
        }

        [SerializeField]
        private Camara camara;

        public Camara Camara
        {
            get
            {
                return camara;
            }

            set
            {
                camara = value;
            }
        }

        private VehiculoRecorrido mainDrive;

        private List<VehiculoRecorrido> IADrive = new List<VehiculoRecorrido>();

        private List<VehiculoFisicas> vehiculosFisica = new List<VehiculoFisicas>();

        public List<VehiculoFisicas> VehiculosFisica
        {
            get
            {
                return vehiculosFisica;
            }

            set
            {
                vehiculosFisica = value;
            }
        }

        private VehiculoFisicas jugadorFisica;

        public VehiculoFisicas JugadorFisica
        {
            get
            {
                return jugadorFisica;
            }

            set
            {
                jugadorFisica = value;
            }
        }

        private List<VehiculoFisicas> iAFisica = new List<VehiculoFisicas>();

        public List<VehiculoFisicas> IAFisica
        {
            get
            {
                return iAFisica;
            }

            set
            {
                iAFisica = value;
            }
        }

        //Los rangos posibles de mejora de cada parámetro
        [MinMaxSliderAttribute(800, 1050)]
        public Vector2 aceleracion;
        [MinMaxSliderAttribute(5, 20)]
        public Vector2 velocidad;
        [MinMaxSliderAttribute(0.01f, 0.1f)]
        public Vector2 manejo;
        [MinMaxSliderAttribute(15, 25)]
        public Vector2 peso;
        [Range(0, 5)]
        public int numeroIAs; //Número de adversarios a los que enfrentarse. Se deja como variable para testear con más o con menos, pero realmente este valor no cambia

        [SerializeField]
        private LetraCyvarex[] cyvarex;

        //Datos a recoger al terminar la partida
        //Diccionario que almacena los vehículos que ha habido en la carrera, y los da como ordenados al que llegó primero.
        private Dictionary<int, float> posicionesFinales;
        public int CyvarexsPequeñoRecogido { get; set; }
        public int CyvarexsGrandeRecogido { get; set; }
        public int PowerupsNoGastados { get; set; }
        public int ColisionesJugador { get; set; }
        public int BanderinesPasados { get; set; }


        //Tiempos iniciales del jugador
        private float momentoInicio;
        private bool carreraEmpezada;

        //Datos de interés del jugador
        private int monedasRecogidas; //Las monedas recogidas directamente en juego: en tienda son infinitas
        private float tiempoContrareloj;

        //Referencia a si corremos o paramos
        public bool corriendo;

        //Nuestro flag de pausa
        private bool pause;


        //El tipo de carrera actual
        private TipoDeCarrera tipoDeCarreraActual;
        public TipoDeCarrera TipoDeCarreraActual
        {
            get
            {
                return tipoDeCarreraActual;
            }

            set
            {
                tipoDeCarreraActual = value;
            }
        }

        //El contador de tiempo que lleva jugado el jugador
        private float tiempoJugado;

        public AudioSource sonidoLetra;


        /////////////// FUNCIONES DE MONOBEHAVIOUR ///////////////

        //Ponemos la instancia a esta si no hay otra
        void Awake()
        {
            //Si no hay nadie por encima de mí, paloma, lo seré yo
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            { //muérete!
                // Only this component is destroyed, not its GameObject, so a duplicate director
                // leaves the rest of its object in the scene.
                Destroy(this);
            }

            // With a central game running, the scene's own event system is removed so that only
            // one event system exists; in the editor, with no Core game, it is kept.
            if(Core.JuegoActivo != null)
            {
                Destroy(eventSystemTemp);
            }
        }

        // Use this for initialization
        void Start()
        {
            carreraEmpezada = false;
            posicionesFinales = new Dictionary<int, float>();
            // Letters are refreshed before any race data is built, so the letter panel starts from
            // its stored state.
            foreach (LetraCyvarex item in cyvarex) {
                item.ActualizarLetra();
            }

            //Enganches para Core
            Core.OnCargado = () =>
            {
                // The volume is set to silence while a card is being shown, and to 0.2 otherwise.
                AudioListener.volume = UsuarioLocal.Usuario.CartelaMostrando ? 0f : 0.2f;
            };

            Core.OnPausa = (sentido) => {
                pause = sentido;
                AudioListener.volume = sentido ? 0.2f : 1f;
                Pausador.Pausar(pause);
            };

            Pistas pista;
            CyvaRex.SportsParty.Coche mio;
            // With a central game, the track is picked at random out of a pair that matches the
            // chosen mode: finish-line, time trial, or any other mode for slalom.
            if (Core.JuegoActivo != null)
            {
                mio = Core.JuegoActivo.coches[UsuarioLocal.Usuario.CocheSeleccionado()];
                if (UsuarioLocal.Usuario.ModoSeleccionado() == Modo.CR_LLEGAR_A_META)
                {
                    pista = UnityEngine.Random.value > 0.5f ? Pistas.pista1 : Pistas.pista3;
                }
                else if (UsuarioLocal.Usuario.ModoSeleccionado() == Modo.CR_OBSTACULOS_CONTRARELOJ)
                {
                    pista = UnityEngine.Random.value > 0.5f ? Pistas.pista2 : Pistas.pista5;
                }
                else
                {
                    pista = UnityEngine.Random.value > 0.5f ? Pistas.pista4 : Pistas.pista6;
                }
            }
            else {
                // This fallback car is for editor runs with no central game, and it always races
                // on pista1.
                mio = new CyvaRex.SportsParty.Coche()
                {
                    idCoche = "cr3",
                    aceleracion = new CyvaRex.SportsParty.Coche.CocheVariable()
                    { minima = 5, comprada = 5 },
                    velocidad = new CyvaRex.SportsParty.Coche.CocheVariable()
                    { minima = 5, comprada = 5 },
                    peso = new CyvaRex.SportsParty.Coche.CocheVariable()
                    { minima = 5, comprada = 0 },
                    manejo = new CyvaRex.SportsParty.Coche.CocheVariable()
                    { minima = 5, comprada = 5 },

                };
                pista = Pistas.pista1;
            }


            // Each stat is mapped from the bought level into the inspector range of this director
            // before the car is built.
            Coche CocheJugador = new Coche(
                 TransformarId(mio.idCoche),
                 TransformarVariable(mio.aceleracion, aceleracion, "a"),
                 TransformarVariable(mio.velocidad, velocidad, "v"),
                 TransformarVariable(mio.manejo, manejo, "m"),
                 TransformarVariable(mio.peso, peso, "p")
                 );


            // DecidirCochesPista also sets TipoDeCarreraActual as it runs, so it must run before
            // PonerCoches, whose grid order reads that value.
            PonerCoches(pista, CocheJugador, DecidirCochesPista(pista, CocheJugador));

            //Comienza el juego
            Core.Comenzar = () =>
            {
                AudioListener.volume = 1;
                Ready();
            };

            //Si estamos en el editor, empezamos el juego directamente, que no hay sistema central.
            if (Core.JuegoActivo == null)
            {
                // In the editor nothing else calls Comenzar, so the race is started by hand here.
                Core.Comenzar();
            }

        }

        void OnGUI()
        {
            if (Config.debugEnabled)
            {
                if (GUI.Button(new Rect(500, 400, 200, 40), "FIN PARTIDA!"))
                {
                    ResultadoPartida victoria = new ResultadoPartida()
                    {
                        logrosDesbloqueados = new LogroDefinicion.Cual[] { LogroDefinicion.Cual.CR_VUELO_RASANTE, LogroDefinicion.Cual.CR_AMO_DE_LA_CARRETERA, LogroDefinicion.Cual.CR_JINETE_DEL_VIENTO },

                        monedasRecogidas = 69,
                        cyvarexPequenosRecogidos = 2,
                        cyvarexGrandesRecogidos = 1,
                        powerUpsNoGastados = 1,
                        camposAdicionales = new Dictionary<ResultadoPartida.CampoAdicional, System.Int32>(){
                            { ResultadoPartida.CampoAdicional.CR_BANDERAS_SUPERADAS, 1 },
                            { ResultadoPartida.CampoAdicional.CR_LETRAS_CAPTURADAS, 3 },
                            { ResultadoPartida.CampoAdicional.CR_OBSTACULOS_SUPERADOS_CONTRARRELOJ, 10 },
                            { ResultadoPartida.CampoAdicional.CR_POSICION_LLEGADA, 2 },
                            { ResultadoPartida.CampoAdicional.CR_SEGUNDOS_MARGEN_CONTRARRELOJ, 3 }
                        }

                    };
                    Core.JuegoActivo.resultadoPartida = victoria;
                    Core.PartidaFinalizada = true;
                }
                GUI.color = Color.red;
                GUI.Label(new Rect(10, 10, 200, 30), corriendo.ToString());
            }
        }

        //Decide el resto de los coches de la pista según el tipo de carrera
        private Coche[] DecidirCochesPista(Pistas pistaEnum, Coche cocheJugador)
        {
            // The race type follows from the track alone: pista1 and pista3 (and any unknown
            // track) give Normal, pista2 and pista5 give Contrareloj, pista4 and pista6 give
            // Slalom.
            switch (pistaEnum)
            {
                case Pistas.pista1:
                case Pistas.pista3:
                default:
                    TipoDeCarreraActual = TipoDeCarrera.Normal;
                    break;
                case Pistas.pista2:
                case Pistas.pista5:
                    TipoDeCarreraActual = TipoDeCarrera.Contrareloj;
                    break;
                case Pistas.pista4:
                case Pistas.pista6:
                    TipoDeCarreraActual = TipoDeCarrera.Slalom;
                    break;
            }

            Coche[] cochesIA;
            if (TipoDeCarreraActual == TipoDeCarrera.Contrareloj)
            {
                //En la prueba contrarreloj no hay ningún coche más: el esforzado piloto corre en solitario!
                cochesIA = new Coche[0];
            }
            else
            {
                cochesIA = new Coche[numeroIAs];

                List<Coche.IdCoches> coches = new List<Coche.IdCoches>();
                // The candidate list is every car id except the player's; with numeroIAs higher
                // than that count, coches[i] would run out of range.
                foreach (Coche.IdCoches coche in Enum.GetValues(typeof(Coche.IdCoches)))
                {
                    //Meto como posible todos los coches, menos el del jugador
                    if (coche != cocheJugador.id)
                    {
                        coches.Add(coche);
                    }
                }

                //Desordenamos los Cochespara que no salgan siempre en el mismo orden y generamos el coche en cuestión
                for (int i = 0; i < numeroIAs; i++)
                {
                    // Random.Range with ints leaves out its upper bound, so slot i takes any
                    // candidate from i to the last one still unpicked.
                    int numeroRandom = UnityEngine.Random.Range(i, coches.Count);
                    if (numeroRandom != i)
                    {
                        Coche.IdCoches interc = coches[numeroRandom];
                        coches[numeroRandom] = coches[i];
                        coches[i] = interc;
                    }
                }

                //Antes de usarlo: necesitamos convertir los delimitadores del editor en Unity en los de (más) verdad

                for (int i = 0; i < numeroIAs; i++)
                {
                    // The i/10 argument gives each rival a different value: 0, 0.1, 0.2, and so
                    // on.
                    cochesIA[i] = Coche.Generar(cocheJugador, aceleracion, velocidad, manejo, peso, TipoDeCarreraActual, i / 10f, coches[i]);
                }
            }




            return cochesIA;
        }

        private float TransformarVariable(CyvaRex.SportsParty.Coche.CocheVariable variable, Vector2 rango, string cual)
        {

            // The value of disponible is read as a level out of ten, so it is linearly mapped into
            // the range. For example, disponible 5 with aceleracion (800,1050) gives 800 + 250*0.5
            // = 925.
            float proporcion = variable.disponible / 10f;
            return rango.x + ((rango.y - rango.x) * proporcion); //Quédate con esta versión
        }


        private Coche.IdCoches TransformarId(string id)
        {
            //Super sencillo: el manejo del servidor en cuanto a los colores es:
            //cr1: oso
            //cr2: esquimal
            //cr3: pinguino
            if(id.Equals("cr1"))
            {
                return Coche.IdCoches.OsoRojo;
            }
            else if(id.Equals("cr2"))
            {
                return Coche.IdCoches.EsquimalAmarillo;
            }
            else
            {
                return Coche.IdCoches.PinguinoNegro;
            }
        }

        //Coloca en la parrilla de inicio los coches. El director de carrera es agnóstico respecto a la posición en la que pones el coche _jugador_
        private void PonerCoches(Pistas enumPista, Coche cocheJugador, Coche[] cochesIA)
        {
            // A null rival list is treated as an empty one, which gives a solo race.
            if (cochesIA == null)
                cochesIA = new Coche[0];

            //Posicionamos la pista que nos han mandado
            Pista pista = FindObjectOfType<Pista>();
            pista.Iniciar(enumPista);
            minimapa.CambiarFondo((int)enumPista);

            CochesEnParrilla[] cochesEnParrilla = OrdenarCochesEnParrilla(pista.DameParrillaActual(), cocheJugador, cochesIA);
            InstanciarCochesEnParrilla(cochesEnParrilla);
            tiempoContrareloj = pista.DameTiempoContrarelojActual();

        }

        ///<summary>
        ///Ordena los coches en la parrilla. Mete al azar a VehiculoPlayer.
        /// </summary>
        CochesEnParrilla[] OrdenarCochesEnParrilla(Transform[] parrilla, Coche jugador, Coche[] iA)
        {
            CochesEnParrilla[] cochesEnParrilla;
            // The grid takes at most as many cars as the track has spawn points; extra rivals are
            // left out.
            cochesEnParrilla = new CochesEnParrilla[(((iA.Length + 1) > parrilla.Length) ? parrilla.Length : iA.Length + 1)];
            int posicionJugador = 0;

            switch (TipoDeCarreraActual)
            {
                case TipoDeCarrera.Normal:
                    // This slot index assumes that the track grid has at least six points; with
                    // fewer rivals the points between them and the player stay empty.
                    posicionJugador = 5; //La última del grid
                    break;
                case TipoDeCarrera.Slalom:
                    // Random.Range(0,5) on ints gives 0 to 4.
                    posicionJugador = UnityEngine.Random.Range(0, 5); //La primera la obviamos: sólo una vuelta
                    break;
                default:
                    posicionJugador = 0;
                    break;
            }

            // Slot 0 is always the player. InstanciarCochesEnParrilla relies on that to spawn the
            // player prefab and to tie index 0 to Meta.
            cochesEnParrilla[0].coche = jugador;
            cochesEnParrilla[0].parrilla = parrilla[posicionJugador];

            int rivalIA = 1;
            // Rivals fill the grid points in order, skipping the player's point, until every
            // slot is filled. So rival k maps to iA[k-1] and to the k-th free point.
            for (int i = 0; rivalIA < cochesEnParrilla.Length; i++)
            {
                if (i != posicionJugador)
                {
                    cochesEnParrilla[rivalIA].parrilla = parrilla[i];
                    cochesEnParrilla[rivalIA].coche = iA[rivalIA - 1];
                    rivalIA++;
                }
            }

            return cochesEnParrilla;
        }

        public void Ready()
        {
            StartCoroutine(Steady());
        }

        public IEnumerator Steady()
        {
            // The lights are shown only once the intro camera has finished, plus half a second.
            yield return new WaitForSeconds(camara.AnimacionIntro() + 0.5f);  //Esperamos a que termine la cámara de intro
            Interfaz.Instance.Semaforo.Muestra(
                () =>
                {
                    //Tiempo +  y  carrera!
                    GO();
                }
            );

        }

        //A correr!
        public void GO()
        {
            corriendo = true;

            if (TipoDeCarreraActual == TipoDeCarrera.Normal)
            {
                Interfaz.Instance.TextoPosicionMovil.Muestra();
            }
            // The clock shows for time trial only; every other race type goes without it.
            Interfaz.Instance.MarcadoresIngame.MuestraInstancia(TipoDeCarreraActual == TipoDeCarrera.Contrareloj ? MarcadoresInGame.Modo.CON_TIEMPO : MarcadoresInGame.Modo.SIN_TIEMPO);

            // The race clock starts after the drive events are fired, so Meta measures times from
            // this moment.
            mainDrive.Empezar.Invoke();
            foreach (var item in IADrive)
            {
                item.Empezar.Invoke();
            }
            momentoInicio = Time.time;
            carreraEmpezada = true;
        }

        //Coloca los coches en la parrilla de salida del circuito.
        private void InstanciarCochesEnParrilla(CochesEnParrilla[] cochesEnParrilla)
        {
            if (cochesEnParrilla.Length < 1)
            {
                Debug.LogError("Se ha tratado de empezar una carrera sin coches! Esto no puede hacerse, por lo que crearemos un coche por defecto.");
                return;
            }

            PuntoMinimapa jugadorPuntoMinimapa = null;

            for (int i = 0; i < cochesEnParrilla.Length; i++)
            {
                VehiculoFisicas fisicaTemp = null;

                // The index is copied so that each Acabar lambda captures its own grid slot, not
                // the shared loop variable.
                int cachedIndex = i;
                GameObject newCar; //el gameobject, que no es más que un coche clónico
                VehiculoRecorrido vehiculoRecorridoTemp; //el componente "conductor"
                
                if (i == 0)
                {
                    newCar = Instantiate(prefabJugador, cochesEnParrilla[i].parrilla.position, cochesEnParrilla[i].parrilla.rotation);
                    vehiculoRecorridoTemp = newCar.GetComponentInChildren<VehiculoRecorrido>();
                    mainDrive = vehiculoRecorridoTemp;
                    camara.NuevoObjeto(newCar.transform.FindChild("Posicion Camara").transform, newCar.transform.FindChild("Position Objetivo Camara").transform);

                    fisicaTemp = mainDrive.gameObject.GetComponent<VehiculoFisicas>();
                    jugadorFisica = fisicaTemp;


                    // Physics is switched on only when the race starts, and switched off again
                    // when this car finishes.
                    mainDrive.Empezar.AddListener(() => { fisicaTemp.Activado = true; }); //pista de mejora: añadir a un system
                    mainDrive.Acabar.AddListener(() => { fisicaTemp.Activado = false; });

                    mainDrive.Acabar.AddListener(
                        () =>
                        {
                            //Damos por terminada la partida
                            Meta(cachedIndex);
                        });

                    mainDrive.Acabar.AddListener(
                        () =>
                        {
                            // The pause is delayed by two seconds (see PausarConRetraso), so the
                            // finish stays visible before the game freezes.
                            Pausar(true);
                        });

                    GameObject puntoMinimapa = Instantiate(prefabPuntoMinimapa);
                    puntoMinimapa.transform.SetParent(minimapa.rectTransform);
                    jugadorPuntoMinimapa = puntoMinimapa.GetComponent<PuntoMinimapa>();
                    // The player uses the icon at the car id; rivals use id + 6, so iconosMinimapa
                    // holds six player icons followed by the rival icons.
                    jugadorPuntoMinimapa.CambiarSprite(minimapa.iconosMinimapa[(int)cochesEnParrilla[i].coche.id], 1, 1);

                    newCar.GetComponent<VehiculoMinimapa>().PuntoMinimapa = jugadorPuntoMinimapa;
                }
                else
                {
                    newCar = Instantiate(prefabIA, cochesEnParrilla[i].parrilla.position, cochesEnParrilla[i].parrilla.rotation);
                    vehiculoRecorridoTemp = newCar.GetComponentInChildren<VehiculoRecorrido>();
                    IADrive.Add(vehiculoRecorridoTemp);

                    fisicaTemp = IADrive[IADrive.Count - 1].GetComponent<VehiculoFisicas>();
                    IAFisica.Add(fisicaTemp);

                    IADrive[IADrive.Count - 1].Empezar.AddListener(() => { fisicaTemp.Activado = true; }); //pista de mejora: añadir a un system
                    IADrive[IADrive.Count - 1].Acabar.AddListener(() => { fisicaTemp.Activado = false; });

                    IADrive[IADrive.Count - 1].Acabar.AddListener(
                        () =>
                        {
                            //Damos por terminada la partida
                            Meta(cachedIndex);
                        });

                    GameObject puntoMinimapa = Instantiate(prefabPuntoMinimapa);
                    puntoMinimapa.transform.SetParent(minimapa.rectTransform);
                    PuntoMinimapa iAPuntoMinimapa = puntoMinimapa.GetComponent<PuntoMinimapa>();
                    iAPuntoMinimapa.CambiarSprite(minimapa.iconosMinimapa[(int)cochesEnParrilla[i].coche.id + 6], .5f, .8f);

                    newCar.GetComponent<VehiculoMinimapa>().PuntoMinimapa = iAPuntoMinimapa;
                }

                //Buscamos el coche del mismo color para el gameobject generico
                GameObject elementoSeguidor = InstanciaPrefab(cochesEnParrilla[i].coche.id, newCar.transform);
                //Inicializamos el monocuerpo (chasis)
                elementoSeguidor.GetComponent<VehiculoChasis>().Init(fisicaTemp);

                // On a respawn, the visual body jumps straight to the driver rather than easing
                // across the track.
                vehiculoRecorridoTemp.Reaparecer.AddListener(() =>
                {
                    elementoSeguidor.GetComponent<ElementoSeguidor>().Teleportarse();
                });

                //Gestionamos los componentes del VehiculoVisual
                vehiculoRecorridoTemp.VehiculoRenderers = elementoSeguidor.GetComponent<VehiculoRenderers>();
                VehiculoRuedas ruedas = elementoSeguidor.GetComponent<VehiculoRuedas>();
                ruedas.Init(fisicaTemp);

                //Y metemos el componente físicas, inicializándolo con los valores de la instancia del coche para esta carrera
                fisicaTemp.Init(ruedas, 
                    elementoSeguidor.GetComponent<Animator>(), 
                    elementoSeguidor.transform.FindChild("particles ice1").GetComponent<ParticleSystem>(), 
                    elementoSeguidor.transform.FindChild("particles ice2").GetComponent<ParticleSystem>(), 
                    elementoSeguidor.transform.FindChild("particles snow").GetComponent<ParticleSystem>(),  
                    cochesEnParrilla[i].coche.aceleracion, 
                    cochesEnParrilla[i].coche.velocidad, 
                    cochesEnParrilla[i].coche.anguloGiro, 
                    cochesEnParrilla[i].coche.masa);

                VehiculosFisica.Add(fisicaTemp);

                //(y no se te olvide tu padre)
                //Editado de post. Hacemos que el padre de newCar sea el padre del script (invertido para no confundir el uso de "parent" como verbo y sustantivo)
                newCar.transform.SetParent(transform.parent);
            }

            // The player's dot is moved to the last sibling so that it draws above the rival dots.
            if (jugadorPuntoMinimapa != null)
                jugadorPuntoMinimapa.transform.SetAsLastSibling();
        }
        
        private void Pausar(bool b)
        {
            StartCoroutine(PausarConRetraso(b));
        }

        IEnumerator PausarConRetraso(bool b)
        {
            yield return new WaitForSeconds(2);
            // The value of b is ignored; this path always pauses and marks the game as finished.
            Pausador.Pausar(true);
            AudioListener.volume = 0.2f;
            Core.PartidaFinalizada = true;
        }
        
        GameObject IniciarElementoSeguidor(GameObject prefab, Transform objetivo)
        {
            // Buscamos el prefab del mismo color
            GameObject elementoSeguidor = Instantiate(prefab);
            // Hacemos que el coche de movimiento compatible sea el padre del coche final
            elementoSeguidor.GetComponent<ElementoSeguidor>().NuevoObjeto(objetivo);
            //Editado en posteriores versiones: de otra forma, los elementos seguidor no dependen del director de carrera al ser instanciados como hijos de otro objeto.
            //Puesto que eso originaba todo tipo de problemas (en especial en cuestión de "Pausa"), esto soluciona la acción
            elementoSeguidor.transform.SetParent(transform.parent);
            return elementoSeguidor;
        }
        
        GameObject InstanciaPrefab(Coche.IdCoches i, Transform trans)
        {
            switch (i)
            {
                case Coche.IdCoches.OsoRojo:
                    return IniciarElementoSeguidor(prefabCocheOso1, trans);
                case Coche.IdCoches.OsoAmarillo:
                    return IniciarElementoSeguidor(prefabCocheOso2, trans);
                case Coche.IdCoches.EsquimalAmarillo:
                    return IniciarElementoSeguidor(prefabCocheEsquimal1, trans);
                case Coche.IdCoches.EsquimalAzul:
                    return IniciarElementoSeguidor(prefabCocheEsquimal2, trans);
                case Coche.IdCoches.PinguinoNegro:
                    return IniciarElementoSeguidor(prefabCochePinguino1, trans);
                case Coche.IdCoches.PinguinoAzul:
                    return IniciarElementoSeguidor(prefabCochePinguino2, trans);
                default:
                    return IniciarElementoSeguidor(prefabCocheOso1, trans);
            }
        }

        //este método es llamado cuando uno de los coches alcanza la meta (id del coche en la posición final)
        public void Meta(int vehiculo)
        {
            //Si no está ya en el diccionario
            if (!posicionesFinales.ContainsKey(vehiculo))
            {
                //Lo añadimos
                float actual = Time.time - momentoInicio;
                posicionesFinales.Add(vehiculo, actual);

                //Comprobamos si es el jugador
                if(vehiculo == 0){
                    //Ha sido el jugador! cerramos el juego
                    corriendo = false; //freezeamos la carrera
                    ResultadoPartida victoria = new ResultadoPartida();
                    
                    //Buscamos la pista actual
                    CyvaRex.SportsParty.CrazyRace.Pista pista = FindObjectOfType<CyvaRex.SportsParty.CrazyRace.Pista>();
                    if (pista == null)
                    {
                        Debug.LogError("No hemos encontrado pista! Ha sido destruida a media partida?");
                    }
                    else
                    {
                        //Preparamos el resultado de la partida: Para ello, tenemos que pedir la información necesaria
                        float tiempoDeMargen = pista.DameTiempoContrarelojActual() - actual;
                        Debug.Log("tiempoDeMargen = " + tiempoDeMargen);
                        int letrasConseguidas = 0;
                        for (int i = 0; i < cyvarex.Length; i++)
                        {
                            if (cyvarex[i].Conseguido)
                            {
                                letrasConseguidas++;
                            }
                        }
                        // Both values are ints, so this division is 1 only when every letter was
                        // taken, and 0 otherwise. For example, 3 of 8 letters gives 0.
                        victoria.logrosDesbloqueados = Logros.Comprobar(TipoDeCarreraActual, ColisionesJugador, tiempoDeMargen, posicionesFinales.Count, letrasConseguidas / cyvarex.Length, 0);

                        //Atributos genéricos
                        victoria.monedasRecogidas = monedasRecogidas;
                        victoria.cyvarexPequenosRecogidos = CyvarexsPequeñoRecogido;
                        victoria.cyvarexGrandesRecogidos = CyvarexsGrandeRecogido;
                        victoria.powerUpsNoGastados = PowerupsNoGastados;

                        //Atributos específicos y cacheados: Si el campo se queda en null, lo equiparo a 0 en el wrapper
                        victoria.camposAdicionales = new Dictionary<ResultadoPartida.CampoAdicional, System.Int32>() {
                                { ResultadoPartida.CampoAdicional.CR_BANDERAS_SUPERADAS, BanderinesPasados },
                                { ResultadoPartida.CampoAdicional.CR_LETRAS_CAPTURADAS, letrasConseguidas },
                                { ResultadoPartida.CampoAdicional.CR_OBSTACULOS_SUPERADOS_CONTRARRELOJ, TipoDeCarreraActual == TipoDeCarrera.Contrareloj ? (pista.DameObstaculosActuales().Count - ColisionesJugador) : 0},
                                { ResultadoPartida.CampoAdicional.CR_POSICION_LLEGADA, posicionesFinales.Count},
                                { ResultadoPartida.CampoAdicional.CR_SEGUNDOS_MARGEN_CONTRARRELOJ, (int)tiempoDeMargen > 0 ? (int)tiempoDeMargen : 0 }
                            };
                    }

                    // In editor runs there is no central game, so the result is not stored.
                    if (Core.JuegoActivo != null)
                        Core.JuegoActivo.resultadoPartida = victoria;
                }
            }
        }

        //Actualiza el tiempo jugado en el marcador
        void Update()
        {
            if (carreraEmpezada)
            {
                tiempoJugado += Time.deltaTime;
                // The display shows time left: with a 60 s limit and 12.5 s played, it shows 47.5.
                Interfaz.Instance.MarcadoresIngame.ActualizaTiempo(tiempoContrareloj - tiempoJugado);
            }
        }

        private void FixedUpdate()
        {
            if (carreraEmpezada)
            {
                CalcularPosiciones();
            }
        }

        //Revisa el camino y ordena los coches por su posición en el mismo
        void CalcularPosiciones()
        {
            List<int> camino = new List<int>();

            // Index 0 of camino is always the player, so IADrive[i-1] is the rival for camino[i].
            camino.Add(mainDrive.IndicePuntoActual);

            for (int i = 0; i < IADrive.Count; i++)
            {
                camino.Add(IADrive[i].IndicePuntoActual);
            }

            int posicion = 1; //el primero al que yo le gano...
            for (int i = 1; i < camino.Count; i++)
            {
                // A higher waypoint index means further along the path, so each rival that is
                // ahead pushes the player down one place.
                if (camino[0] < camino[i])
                {
                    //Si el número de nodo de la "ruta" del jugador es menor, el jugador lleva retraso
                    posicion++;
                }
                else if (camino[0] == camino[i])
                {
                    //Sino, si el número de punto es el mismo, desempataremos con la distancia que nos separa del siguiente punto (.SqrMagnitud)
                    if (mainDrive.DistanciaAlSiguientePuntoAlCuadradro() > IADrive[i - 1].DistanciaAlSiguientePuntoAlCuadradro())
                    {
                        posicion++;
                    }
                }
            }

            //"Cambia" las posiciones de los nombres en la interfaz según la posición de los coches
            if (corriendo)
                Interfaz.Instance.ActualizarTextoPosicion(posicion.ToString());
        }

        //funciones para llevar la cuenta de los power ups y demás al finalizar la partida
        public void AñadirMoneda()
        {
            monedasRecogidas++;
            Interfaz.Instance.MarcadoresIngame.AnadeMonedasInstancia(1);
        }
        public void AñadirCyvarexPeque()
        {
            CyvarexsPequeñoRecogido++;
            Interfaz.Instance.MarcadoresIngame.AnadePackPequenoInstancia();
        }
        public void AñadirCyvarexGrande()
        {
            CyvarexsGrandeRecogido++;
            Interfaz.Instance.MarcadoresIngame.AnadePackGrandeInstancia();
        }

        //Hace que Completemos la letra dada.
        public void ActualizarLetraCyvarex(char letra)
        {
            for (int i = 0; i < cyvarex.Length; i++)
            {
                // Each call claims the first free slot with this letter, so a word that repeats a
                // letter needs one pickup per copy.
                if (!cyvarex[i].Conseguido && cyvarex[i].letra == letra)
                {
                    sonidoLetra.Play();
                    cyvarex[i].Conseguido = true;
                    return;
                }
            }
            Debug.Log("Letra CYVAREX no reconocida o repetida: " + letra);
        }

        public void PauseSwitch()
        {
            pause = !pause;
            Pausador.Pausar(pause);
        }
        
        //Devuelve la simulación a tiempo normal
        void OnDestroy()
        {
            // Time is reset on destroy so that a pause that scaled time does not carry into the
            // next scene.
            Time.timeScale = 1;
        }

        private static Action pu;

        private struct CochesEnParrilla
        {
            public Coche coche;
            public Transform parrilla;
        }
    }
}
