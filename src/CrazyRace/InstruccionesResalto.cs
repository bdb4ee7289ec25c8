/*
 * Shows a speech-bubble hint for one of several tutorial topics and passes clicks on to an action
 * the caller supplies. Muestra activates this object and creates a Bocadillo at puntoBocadillo
 * with the text chosen for the topic. Oculta later hides that bubble and deactivates the object
 * once the bubble has finished hiding. Clicks arrive either through a direct call to ClickEvent or
 * from the Space key being released in Update.
 */
using System;
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace {
    public class InstruccionesResalto : MonoBehaviour {
        /// <summary>
        /// Stays null until OnClick is assigned, and ClickEvent does nothing while it is null.
        /// </summary>
        private Action callbackClick;

        public PuntoBocadillo puntoBocadillo;
        private Bocadillo    bocadillo;

        public Action OnClick {
            get {
                return this.callbackClick;
            }
            set {
                this.callbackClick = value;
            }
        }
        
        /// <summary>
        /// Only stored and returned through Visible; nothing in this class reads it to show or hide
        /// anything.
        /// </summary>
        private bool visible = false;

        public bool Visible {
            get {
                return this.visible;
            }
            set {
                this.visible = value;
            }
        }

        /// <summary>
        /// Update only runs while the object is active, so Space triggers the click action only
        /// while the hint is shown.
        /// </summary>
        private void Update() {
            if ( Input.GetKeyUp( KeyCode.Space ) ) {
                this.ClickEvent();
            }
        }

        /// <summary>
        /// The topic defaults to BOTE. A topic the switch does not handle leaves the text empty,
        /// and a bubble is still created with that empty text.
        /// </summary>
        public void Muestra( InstruccionesHelper.Tipo tipo = InstruccionesHelper.Tipo.BOTE ) {
            this.gameObject.SetActive( true );
            
            string texto = string.Empty;

            switch ( tipo ) {
                case InstruccionesHelper.Tipo.BOTE:
                    texto = "¡Coge botes y packs de CyvaRex para recargar tu energía!\nCada vez que juegues una partida perderás un punto de energía,\n¡Recárgala en Sports Party!";
                    break;
                case InstruccionesHelper.Tipo.POWER_UP_TURBO:
                    texto = "¡Aumenta la velocidad de tu Kart, pero cuidado, pues reduce la manejabilidad!";
                    break;
                case InstruccionesHelper.Tipo.POWER_UP_GRANITO:
                    texto = "¡Aumenta el peso de tu kart para aguantar los impactos!";
                    break;
                case InstruccionesHelper.Tipo.POWER_UP_BOMBA:
                    texto = "¡Frena al resto de Karts!";
                    break;
                case InstruccionesHelper.Tipo.POWER_UP_ESPACIO:
                    texto = "¡Activa tu poder tocando aquí!";
                    break;
                case InstruccionesHelper.Tipo.COCHE:
                    texto = "Controla tu coche con tus dedos\n¡Y pulsa ambos laterales a la vez para derrapar!";
                    break;
            }

            // The bubble is kept so that Oculta can hide it later.
            this.bocadillo = Bocadillo.Crea( this.puntoBocadillo, texto, Bocadillo.Tipo.PROMO, false, null );
        }

        /// <summary>
        /// If Muestra was never called, nothing happens: the callback is not invoked and the object
        /// stays active. Otherwise the callback runs first, and the object is deactivated
        /// afterwards, only once the bubble has finished hiding.
        /// </summary>
        public void Oculta( Action callback ) {
            if ( this.bocadillo != null ) {
                this.bocadillo.Oculta( () => { callback(); this.gameObject.SetActive( false ); } );
            }
        }

        public void ClickEvent() {
            if ( this.callbackClick != null ) {
                this.callbackClick();
            }
        }

    }
}
