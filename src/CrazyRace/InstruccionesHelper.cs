/*
 * Shows one of three on-screen highlight panels, chosen by a Tipo value, and runs the caller's
 * callback once the player clicks that panel and it has finished hiding. The static MuestraPopUp
 * goes through the instance stored in Awake, so it only works after an Awake has run, and the last
 * instance to wake up is the one used.
 */
using UnityEngine;
using System;

namespace CyvaRex.SportsParty.CrazyRace
{
    //Clase que maneja los resaltos que aparecerán en el juego en la versión online
    public class InstruccionesHelper : MonoBehaviour
    {
        static InstruccionesHelper instruccionesHelper;

        //Los diferentes resaltos que mostraremos:
        public enum Tipo
        {
            POWER_UP_TURBO,
            POWER_UP_GRANITO,
            POWER_UP_BOMBA,
            POWER_UP_ESPACIO,
            BOTE,
            COCHE,
        }

        InstruccionesResalto resaltoPowerUp;
        InstruccionesResalto resaltoBote;
        InstruccionesResalto resaltoCoche;

        void Awake()
        {
            instruccionesHelper = this;
            // Children are looked up by exact name; if one is missing, Find returns null and the
            // GetComponent call throws.
            resaltoPowerUp = transform.Find("Resalto PowerUp").GetComponent<InstruccionesResalto>();
            resaltoBote = transform.Find("Resalto BoteCyvaRex").GetComponent<InstruccionesResalto>();
            resaltoCoche = transform.Find("Resalto Coche").GetComponent<InstruccionesResalto>();
        }

        void Muestra(Tipo tipo, Action callback)
        {
            if (tipo == Tipo.BOTE)
            {
                resaltoBote.Muestra(tipo);
                // OnClick is assigned rather than added to, so a second call for the same panel
                // replaces the callback that was still pending.
                resaltoBote.OnClick = () =>
                {
                    resaltoBote.Oculta(() =>
                    {
                        callback();
                    }
                    );
                };
            }
            // All four power-up types share one panel, and the specific type is passed on to its
            // Muestra.
            if (tipo == Tipo.POWER_UP_TURBO || tipo == Tipo.POWER_UP_GRANITO || tipo == Tipo.POWER_UP_BOMBA || tipo == Tipo.POWER_UP_ESPACIO)
            {
                resaltoPowerUp.Muestra(tipo);
                resaltoPowerUp.OnClick = () =>
                {
                    resaltoPowerUp.Oculta(() =>
                    {
                        callback();
                    }
                    );
                };
            }

            if (tipo == Tipo.COCHE)
            {
                resaltoCoche.Muestra(tipo);
                resaltoCoche.OnClick = () =>
                {
                    resaltoCoche.Oculta(() =>
                    {
                        callback();
                    }
                    );
                };
            }
        }

        public static void MuestraPopUp(Tipo tipo, Action callback)
        {
            instruccionesHelper.Muestra(tipo, callback);
        }

    }
}
