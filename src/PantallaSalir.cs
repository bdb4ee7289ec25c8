/*
 * Runs an exit dialog made of a dark background and an animated box holding Exit and Back buttons.
 * Awake finds both children by name and collapses the box. Start wires the buttons. Update polls
 * two public flags so either can trigger a show or hide without a callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
    public class PantallaSalir : MonoBehaviour
    {
        private Action callbackSalir;
        private Action callbackVolver;
        private FondoNegro fondoNegro;
        private BloqueAnimado cuadroSalir;
        private Button botonSalir;
        private Button botonVolver;
        public bool muestra = false, oculta = false;

        private void Awake()
        {
            Debug.Log("Awake pantalla salir...");
            fondoNegro = transform.Find("Fondo Negro").GetComponent<FondoNegro>();
            cuadroSalir = transform.Find("Cuadro Salir").GetComponent<BloqueAnimado>();
            // Starts the box at scale zero so it stays hidden until shown.
            cuadroSalir.GetComponent<RectTransform>().localScale = new Vector3(0.0f, 0.0f, 0.0f);
        }

        private void Start()
        {
            botonSalir = cuadroSalir.transform.Find("Boton Salir").GetComponent<Button>();
            botonVolver = cuadroSalir.transform.Find("Boton Volver").GetComponent<Button>();
            // The lambdas read the callback fields at click time, so OnSalir and OnVolver can be
            // assigned or changed after Start.
            botonSalir.onClick.AddListener(() => { if(callbackSalir != null) callbackSalir(); });
            botonVolver.onClick.AddListener(() => { if (callbackVolver != null) callbackVolver(); });
        }

        private void Update()
        {
            // Each flag is cleared before acting, so one set triggers a single show or hide.
            if (muestra)
            {
                muestra = false;
                fondoNegro.Muestra();
                cuadroSalir.Muestra();
            }
            if (oculta)
            {
                oculta = false;
                fondoNegro.Oculta();
                cuadroSalir.Oculta();
            }
        }

        public void Muestra()
        {
            Muestra(null);
        }
        public void Muestra(Action callback)
        {
            fondoNegro.Muestra();
            // Only the box receives the callback, so it runs when the box animation ends; the
            // background gets none.
            cuadroSalir.Muestra(callback);
        }
        public void Oculta()
        {
            Oculta(null);
        }
        public void Oculta(Action callback)
        {
            fondoNegro.Oculta();
            cuadroSalir.Oculta(callback);
        }

        public Action OnSalir { get { return callbackSalir; } set { callbackSalir = value; } }
        public Action OnVolver { get { return callbackVolver; } set { callbackVolver = value; } }
    }
}
