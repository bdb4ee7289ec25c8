/*
 * Holds one game's inspector data, grouped by headers for general info, store links, Sports
 * Classic, Sports Party and the integrated scene. The Datos property hands this data out as a
 * Core.DefinicionJuego. The nested serializable classes describe the game's modes, achievements
 * and Classic thumbnails so they can be edited as arrays in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Core = CyvaRex.SportsParty.Core;

namespace CyvaRex.SportsParty
{
    public class DatosJuego : MonoBehaviour
    {
        [Header("Generales")]
        public string idJuego;
        public string nombreJuego;
        public bool juegoClassic;
        public bool juegoMobile;
        public Sprite imagenPrincipal;
        public Sprite imagenCabecera;

        [Header(" ")]
        public string uriDesktopWeb;
        public string uriIOS;
        public String bundleIdAndroid;

        [Header("Sports Classic")]
        public string descripcion;
        public Thumbnail[] thumbnails;

        [Header("Sports Party")]
        public Coche[] coches;
        public Modo[] modos;
        public Logro[] logros;

        [Header("Sports Party Integrado")]
        public string nombreEscena;

        // Retorna los datos de este componente
        public Core.DefinicionJuego Datos
        {
            // Builds a new DefinicionJuego on every read. The arrays are assigned by reference, so
            // changes to their elements through the result also reach this component's arrays.
            get
            {
                return new Core.DefinicionJuego()
                {
                    idJuego = idJuego,
                    nombreJuego = nombreJuego,
                    juegoClassic = juegoClassic,
                    juegoMobile = juegoMobile,
                    imagenPrincipal = imagenPrincipal,
                    imagenCabecera = imagenCabecera,
                    uriDesktopWeb = uriDesktopWeb,
                    uriIOS = uriIOS,
                    bundleIdAndroid = bundleIdAndroid,
                    descripcion = descripcion,
                    thumbnails = thumbnails,
                    coches = coches,
                    modos = modos,
                    logros = logros,
                    nombreEscena = nombreEscena
                };
            }
        }

        // Clase para almacenar cada uno de los modos que define un juego
        [Serializable]
        public class Modo
        {
            /// <summary>
            /// Fully qualified because the nested Modo hides the namespace's Modo type inside
            /// DatosJuego.
            /// </summary>
            public CyvaRex.SportsParty.Modo modo;
            public string nombre;
            public string descripcion;
            public Sprite imagen;
        }

        // Clase para almacenar cada uno de los logros que define un juego
        [Serializable]
        public class Logro
        {
            /// <summary>
            /// The achievement this entry describes, followed by the mode it is tied to.
            /// </summary>
            public LogroDefinicion.Cual logro;
            public CyvaRex.SportsParty.Modo modoAsociado;
            public string nombre;
            public string descripcion;
            public Sprite imagenOn;
            public Sprite imagenOff;
            public Sprite imagenAnteriores;
            /// <summary>
            /// Largest progress value for this achievement.
            /// </summary>
            public int progresoMaximo;
        }

        // Clase para almacenar los thumbnails exclusivos para sports classic
        [Serializable]
        public class Thumbnail
        {
            public Sprite imagen;
            public string texto;
        }
    }
}
