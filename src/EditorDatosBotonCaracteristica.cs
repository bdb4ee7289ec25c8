/*
 * A selectable feature button with two looks: a clickable inactive button and a plain active
 * image, swapped by Activo. A click on the inactive button reports botonId through Click, and the
 * owner decides whether to activate the button.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
    public class EditorDatosBotonCaracteristica : MonoBehaviour
    {
        /// <summary>
        /// Reported on click, so it has to be set per instance in the inspector.
        /// </summary>
        public int botonId = -99;

        Action<int> clickCallback;
        Image botonActivo;
        Button botonInactivo;
        Image icono;

        bool activo;

        // *************************************************************************************
        void Awake()
        {
            // Referencias
            botonActivo = transform.Find("Boton Activo").GetComponent<Image>();
            botonInactivo = transform.Find("Boton Inactivo").GetComponent<Button>();
            icono = transform.Find("Icono").GetComponent<Image>();
            // Only the inactive button listens, so clicking a button that is already active does
            // nothing.
            botonInactivo.onClick.AddListener(() =>
            {
                if (clickCallback != null)
                {
                    clickCallback(botonId);
                }
            });

            // Starts inactive. Setting false never plays the focus sound.
            Activo = false;
        }

        // *************************************************************************************
        public bool Activo
        {
            get { return activo; }
            set
            {
                activo = value;

                // If this runs before Awake, the value is stored but the visuals are left
                // unchanged.
                if (botonActivo != null && botonInactivo != null)
                {
                    if (activo)
                    {
                        SonidosMenu.FocusInput();
                    }
                    // Active icons are larger and opaque, at scale 0.85 and alpha 1, against scale
                    // 0.65 and alpha 0.5 when inactive.
                    icono.rectTransform.localScale = new Vector3(activo ? 0.85f : 0.65f, activo ? 0.85f : 0.65f, 1f);
                    icono.color = new Color(1f, 1f, 1f, activo ? 1f : 0.5f);
                    botonActivo.gameObject.SetActive(activo);
                    botonInactivo.gameObject.SetActive(!activo);
                }
            }
        }

        // *************************************************************************************
        public Action<int> Click
        {
            set { clickCallback = value; }
        }
    }
}
