/*
 * Shows a paged panel of control instructions for a game over a dark backdrop. Muestra brings in
 * the backdrop and the animated block, fills the three slides for the selected game and platform
 * through Configura, and starts the first slide's frame loop. The arrow buttons call Mueve, which
 * slides the current page out and the next one in with wrap-around; animando makes it ignore
 * clicks until the incoming slide has arrived. The close button only plays a sound and invokes
 * OnCerrar, and hiding is left to Oculta.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CyvaRex.SportsParty
{
    public class PantallaComandos : MonoBehaviour
    {
        [Header("Juego")]
        [Space]
        public string juego = "cr";

        private Action callbackCerrar;

        private FondoNegro fondoNegro;
        private BloqueAnimado bloqueAnimado;

        private PantallaComandosCuadro zonaDireccion;
        private PantallaComandosCuadro zonaDerrapar;
        private PantallaComandosCuadro zonaPowerUp;

        private PantallaComandosCuadro[] diapositivas;
        private int diapositivasTotal;
        /// <summary>
        /// A page number that starts at 1; array access subtracts 1.
        /// </summary>
        private int diapositivaActual = 1;

        private Button botonCerrar;
        private Button botonDerecha;
        private Button botonIzquierda;

        private bool animando;

        [Header("Crazy Race")]
        public int crDiapositivas;
        [Space]
        public Sprite[] crDireccionDesktop;
        public float[] crTiempoDireccionDesktop;
        public Sprite[] crDireccionMobile;
        public float[] crTiempoDireccionMobile;
        public string crTituloDireccion;
        public string crDescripcionDireccionDesktop;
        public string crDescripcionDireccionMobile;
        [Space]
        public Sprite[] crDerraparDesktop;
        public float[] crTiempoDerraparDesktop;
        public Sprite[] crDerraparMobile;
        public float[] crTiempoDerraparMobile;
        public string crTituloDerrapar;
        public string crDescripcionDerraparDesktop;
        public string crDescripcionDerraparMobile;
        [Space]
        public Sprite[] crPowerUpDesktop;
        public float[] crTiempoPowerUpDesktop;
        public Sprite[] crPowerUpMobile;
        public float[] crTiempoPowerUpMobile;
        public string crTituloPowerUp;
        public string crDescripcionPowerUpDesktop;
        public string crDescripcionPowerUpMobile;

        private void Awake()
        {
            this.fondoNegro = this.transform.Find("Fondo Negro").GetComponent<FondoNegro>();
            this.bloqueAnimado = this.transform.Find("Cuadro Instrucciones").GetComponent<BloqueAnimado>();
            this.zonaDireccion = this.bloqueAnimado.transform.Find("Zona Instrucciones/Direccion").GetComponent<PantallaComandosCuadro>();
            this.zonaDerrapar = this.bloqueAnimado.transform.Find("Zona Instrucciones/Derrapar").GetComponent<PantallaComandosCuadro>();
            this.zonaPowerUp = this.bloqueAnimado.transform.Find("Zona Instrucciones/PowerUp").GetComponent<PantallaComandosCuadro>();

            this.botonCerrar = this.bloqueAnimado.transform.Find("Boton Cerrar").GetComponent<Button>();
            this.botonDerecha = this.bloqueAnimado.transform.Find("Boton Derecha").GetComponent<Button>();
            this.botonIzquierda = this.bloqueAnimado.transform.Find("Boton Izquierda").GetComponent<Button>();
        }

        private void Start()
        {
            // Both start hidden, and Muestra brings them in.
            this.fondoNegro.Visible = false;
            this.bloqueAnimado.Visible = false;
            this.botonCerrar.onClick.RemoveAllListeners();
            this.botonCerrar.onClick.AddListener(() =>
            {
                SonidosMenu.Boton();
                // Closing only plays the sound and reports to the owner, which must call Oculta
                // itself.
                if (callbackCerrar!= null)
                {
                    callbackCerrar();
                }
            });
            this.botonDerecha.onClick.RemoveAllListeners();
            this.botonDerecha.onClick.AddListener(() =>
            {
                SonidosMenu.Boton();
                Mueve(1);
            });
            this.botonIzquierda.onClick.RemoveAllListeners();
            this.botonIzquierda.onClick.AddListener(() =>
            {
                SonidosMenu.Boton();
                Mueve(-1);
            });
        }

        private void Configura(string juego)
        {
            switch(juego)
            {
                case "cr":
                    this.diapositivasTotal = this.crDiapositivas;
                    // Android and iOS get the mobile sprites, times and descriptions, and every
                    // other platform gets the desktop ones; titles are shared.
                    if (Config.plataforma == Config.Plataforma.ANDROID || Config.plataforma == Config.Plataforma.IOS)
                    {
                        this.zonaDireccion.Configurar(this.crTituloDireccion, this.crDescripcionDireccionMobile, this.crDireccionMobile, this.crTiempoDireccionMobile);
                        this.zonaDerrapar.Configurar(this.crTituloDerrapar, this.crDescripcionDerraparMobile, this.crDerraparMobile, this.crTiempoDerraparMobile);
                        this.zonaPowerUp.Configurar(this.crTituloPowerUp, this.crDescripcionPowerUpMobile, this.crPowerUpMobile, this.crTiempoPowerUpMobile);
                    }
                    else
                    {
                        this.zonaDireccion.Configurar(this.crTituloDireccion, this.crDescripcionDireccionDesktop, this.crDireccionDesktop, this.crTiempoDireccionDesktop);
                        this.zonaDerrapar.Configurar(this.crTituloDerrapar, this.crDescripcionDerraparDesktop, this.crDerraparDesktop, this.crTiempoDerraparDesktop);
                        this.zonaPowerUp.Configurar(this.crTituloPowerUp, this.crDescripcionPowerUpDesktop, this.crPowerUpDesktop, this.crTiempoPowerUpDesktop);
                    }
                    // The array order is the page order: zonaDireccion is page 1, zonaDerrapar
                    // page 2, zonaPowerUp page 3.
                    this.diapositivas = new PantallaComandosCuadro[] {this.zonaDireccion, this.zonaDerrapar, this.zonaPowerUp};
                    break;
            }

            // The first slide sits at the origin and the others are parked at y 800, so each
            // Muestra starts from page 1 wherever paging left them.
            this.diapositivas[0].GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 0f, 0f);
            for (int a = 1; a < this.diapositivas.Length; a++)
            {
                this.diapositivas[a].GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 800f, 0f);
            }
        }

        public void Muestra(Action callback)
        {
            this.fondoNegro.Muestra();
            this.bloqueAnimado.Muestra(callback);

            // Configura runs before Anima because Configurar supplies the sprites and times that
            // the frame loop reads.
            this.diapositivaActual = 1;
            this.Configura(this.juego);
            this.diapositivas[0].Anima();
        }

        public void Oculta(Action callback)
        {
            this.fondoNegro.Oculta();
            this.bloqueAnimado.Oculta(callback);
        }

        private void Mueve(int sentido)
        {
            if (!this.animando)
            {
                this.animando = true;

                int diapositivaDestino = this.diapositivaActual + sentido;

                // Wraps both ways: with 3 pages, page 3 plus 1 becomes 1, and page 1 minus 1
                // becomes 3.
                if (diapositivaDestino > this.diapositivasTotal)
                {
                    diapositivaDestino = 1;
                }
                if (diapositivaDestino < 1)
                {
                    diapositivaDestino = this.diapositivasTotal;
                }

                // Moving right (sentido 1), the outgoing slide's hidden position is x -800 and the
                // incoming slide's is x 800; moving left mirrors both. The outgoing slide's frame
                // loop is stopped at once.
                this.diapositivas[this.diapositivaActual - 1].GetComponent<BloqueMovil>().posicionOculto = new Vector3(sentido > 0 ? -800f : 800f, 0f, 0f);
                this.diapositivas[this.diapositivaActual - 1].GetComponent<BloqueMovil>().Oculta();
                this.diapositivas[this.diapositivaActual - 1].Para();

                this.diapositivas[diapositivaDestino - 1].GetComponent<BloqueMovil>().posicionOculto = new Vector3(sentido > 0 ? 800f : -800f, 0f, 0f);
                this.diapositivas[diapositivaDestino - 1].GetComponent<BloqueMovil>().Muestra(() =>
                {
                    this.diapositivas[diapositivaDestino - 1].Anima();
                    // animando is cleared only here, so clicks stay ignored until the incoming
                    // slide has arrived.
                    this.animando = false;
                });

                // Updated at once, before the slide arrives; the callback uses the local
                // destination, which does not change after this.
                this.diapositivaActual = diapositivaDestino;
            }
        }

        public Action OnCerrar
        {
            get
            {
                return this.callbackCerrar;
            }
            set
            {
                this.callbackCerrar = value;
            }
        }
    }
}
