/*
 * Edits the local user's avatar through seven feature buttons, two arrows and a random button.
 * Selecting a feature button makes it the only active one. The arrows then step that feature's
 * value with wrap-around, and the random button rerolls all seven values. Each change is written
 * back through UsuarioLocal.Usuario.CaracteristicasAvatar. Selector numbers are 1-based, -1 means
 * nothing is selected, and the arrows do nothing until a feature is chosen.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace CyvaRex.SportsParty
{
    public class EditorDatosModificarAvatar : MonoBehaviour
    {
        /// <summary>
        /// Index i holds the button for feature i + 1. Each button reports its own botonId, which
        /// has to be 1 to 7 for the selection to match a slot.
        /// </summary>
        EditorDatosBotonCaracteristica[] botonesCaracteristicas;
        /// <summary>
        /// 1-based feature number, or -1 when none is selected.
        /// </summary>
        int selectorActivo = -1;

        ImagenAvatar imagenAvatar;
        Button flechaIzquierda;
        Button flechaDerecha;
        Button botonRandom;

        // *************************************************************************************
        void Awake()
        {
            // Referencias
            botonesCaracteristicas = new EditorDatosBotonCaracteristica[7];
            // Seven buttons, matching the seven entries of Core.CaracteristicasDisponibles that
            // the random reroll reads.
            botonesCaracteristicas[0] = transform.Find("Boton Caracteristica 1").GetComponent<EditorDatosBotonCaracteristica>();
            botonesCaracteristicas[1] = transform.Find("Boton Caracteristica 2").GetComponent<EditorDatosBotonCaracteristica>();
            botonesCaracteristicas[2] = transform.Find("Boton Caracteristica 3").GetComponent<EditorDatosBotonCaracteristica>();
            botonesCaracteristicas[3] = transform.Find("Boton Caracteristica 4").GetComponent<EditorDatosBotonCaracteristica>();
            botonesCaracteristicas[4] = transform.Find("Boton Caracteristica 5").GetComponent<EditorDatosBotonCaracteristica>();
            botonesCaracteristicas[5] = transform.Find("Boton Caracteristica 6").GetComponent<EditorDatosBotonCaracteristica>();
            botonesCaracteristicas[6] = transform.Find("Boton Caracteristica 7").GetComponent<EditorDatosBotonCaracteristica>();
            imagenAvatar = transform.Find("Avatar/Imagen Avatar").GetComponent<ImagenAvatar>();
            flechaIzquierda = transform.Find("Flecha Izquierda").GetComponent<Button>();
            flechaDerecha = transform.Find("Flecha Derecha").GetComponent<Button>();
            botonRandom = transform.Find("Boton Aleatorio").GetComponent<Button>();
        }

        // *************************************************************************************
        void Start()
        {
            for (int i = 0; i < botonesCaracteristicas.Length; i++)
            {
                // Every button routes its click to CambiaSelector, which activates that button and
                // deactivates the rest.
                botonesCaracteristicas[i].Click = delegate (int cual)
                {
                    CambiaSelector(cual);
                };
            }

            flechaIzquierda.onClick.AddListener(() =>
            {
                SonidosMenu.FocusInput();
                MueveCaracteristica(-1);
            });

            flechaDerecha.onClick.AddListener(() =>
            {
                SonidosMenu.FocusInput();
                MueveCaracteristica(1);
            });

            botonRandom.onClick.AddListener(() =>
            {
                SonidosMenu.FocusInput();
                MueveCaracteristicaRandom();
            });
        }

        // *************************************************************************************
        void MueveCaracteristica(int sentido)
        {
            if (selectorActivo != -1)
            {
                // The array is edited and then assigned back, so the property's setter runs with
                // the new values.
                int[] caracteristicasAvatar = UsuarioLocal.Usuario.CaracteristicasAvatar;
                caracteristicasAvatar[selectorActivo - 1] += sentido;
                // Values run from 1 to the feature's count and wrap around. With 5 available, 1 -
                // 1 = 0 becomes 5, and 5 + 1 = 6 becomes 1.
                if (caracteristicasAvatar[selectorActivo - 1] < 1)
                {
                    caracteristicasAvatar[selectorActivo - 1] = Core.CaracteristicasDisponibles[selectorActivo - 1];
                }
                if (caracteristicasAvatar[selectorActivo - 1] > Core.CaracteristicasDisponibles[selectorActivo - 1])
                {
                    caracteristicasAvatar[selectorActivo - 1] = 1;
                }

                UsuarioLocal.Usuario.CaracteristicasAvatar = caracteristicasAvatar;
            }
        }

        // *************************************************************************************
        void MueveCaracteristicaRandom()
        {
            int[] aleatorio = new int[7];
            for (int i = 0; i < aleatorio.Length; i++)
            {
                // Random.Range on ints excludes the upper bound, so adding 1 gives values from 1
                // to the count inclusive.
                aleatorio[i] = Random.Range(1, Core.CaracteristicasDisponibles[i] + 1);
            }
            UsuarioLocal.Usuario.CaracteristicasAvatar = aleatorio;
        }

        // *************************************************************************************
        void CambiaSelector(int cual)
        {
            // Reselecting the current feature does nothing, so its focus sound does not play
            // again.
            if (cual != selectorActivo)
            {
                selectorActivo = cual;

                for (int i = 0; i < botonesCaracteristicas.Length; i++)
                {
                    // Only the button at index cual - 1 becomes active. Any other value, such as
                    // -1, deactivates every button.
                    botonesCaracteristicas[i].Activo = cual - 1 == i;
                }
            }
        }

        // *************************************************************************************
        public int SelectorActivo
        {
            get { return selectorActivo; }
            // Goes through CambiaSelector so the buttons follow the value; setting -1 clears the
            // selection.
            set { CambiaSelector(value); }
        }
    }
}
