/*
 * Shows the time left until the next energy as mm:ss and slides the label in or out vertically by
 * 35 units. Unlike the other panels, a show or hide can interrupt the opposite animation: the new
 * call stops the running tween and starts its own. A repeat of the same direction is ignored while
 * it is running. The Visible setter places the label without animating, and Start uses it with
 * comenzarMostado.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
	/// <summary>
	/// Tiempo restante para la próxima energía
	/// </summary>

	public class BarraEnergiaTiempoProximo : MonoBehaviour
	{
		//
		// Variables locales
		//
		
		private RectTransform rectTransform;
		private Text textoTiempoRestante;

        /// <summary>
        /// Inspector flag; Start applies it through Visible, so the label begins in place with no
        /// slide.
        /// </summary>
        public bool comenzarMostado;

        private bool animando;
        /// <summary>
        /// Holds the target state, set when an animation starts rather than when it ends.
        /// </summary>
        private bool visible;

        private Action callbackMuestra, callbackOculta;

		//
		// Inicialización
		//

		void Awake()
		{
            rectTransform = this.GetComponent<RectTransform>();
            textoTiempoRestante = this.transform.Find("Texto Tiempo Proximo").GetComponent<Text>();
		}
		
        void Start()
        {
            Visible = comenzarMostado;
        }

        public void ActualizaTiempo(float tiempo)
        {
            // Negative times are shown as 00:00 by FormateaTiempo.
            textoTiempoRestante.text = FormateaTiempo(tiempo);
        }

		//
        // Animación
        //
        
		public void Muestra()
        {
            Muestra(null);
        }
        
        public void Muestra(Action callback)
        {
            // Example: during a hide (animando true, visible false) a show is accepted; during a
            // show it is ignored.
            if (!animando || (animando && !visible) )
            {
                if (animando)
                    iTween.Stop(this.gameObject);

                animando = true;
                visible = true;

                // The new tween always starts from paso 0, so interrupting a hide halfway makes
                // the label jump to its fully hidden place first.
                iTween.ValueTo(this.gameObject, iTween.Hash(
                    "from", 0.0f, "to", 1.0f, "time", Config.tiempoEnergiaTiempoMuestra, "ignoretimescale", true, "easetype", "easeOutQuart",
                    "onupdate", "MuestraUpdate", "oncomplete", "MuestraComplete"));
            }
        }

		private void MuestraUpdate(float paso)
        {
            // paso 0 gives y 35 (hidden) and paso 1 gives y 0 (shown).
            rectTransform.localPosition = new Vector3(0.0f, (1.0f - paso) * 35.0f, 0.0f);
        }

		private void MuestraComplete()
        {
            animando = false;
		}

		public void Oculta()
        {
            Oculta(null);
        }

        public void Oculta(Action callback)
        {
            // Mirror of the show check: a hide can interrupt a show, but not another hide.
            if (!animando || (animando && visible))
            {
                if (animando)
                    iTween.Stop(this.gameObject);

                animando = true;
                visible = false;

                iTween.ValueTo(this.gameObject, iTween.Hash(
                    "from", 1.0f, "to", 0.0f, "time", Config.tiempoEnergiaTiempoOculta, "ignoretimescale", true, "easetype", "easeOutQuart",
                    "onupdate", "OcultaUpdate", "oncomplete", "OcultaComplete"));
            }
        }

		private void OcultaUpdate(float paso)
        {
            // Same formula as MuestraUpdate; tweening from 1 to 0 moves the label up to y 35.
            rectTransform.localPosition = new Vector3(0.0f, (1.0f - paso) * 35.0f, 0.0f);
            
        }

		private void OcultaComplete()
        {
            animando = false;
		}

		//
		// Operaciones con texto
		//

		public string FormateaTiempo(float tiempo)
		{
			// Negative input is clamped, so the output is never below 00:00.
			if (tiempo < 0.0f) tiempo = 0.0f;

			int minutos, segundos;
			// Example: 125.9 floors to 125 seconds, which gives 2 minutes and 5 seconds, shown as
			// "02:05". Minutes are padded but not limited, so 6000 seconds shows as "100:00".
			int tiempoSegundos = Mathf.FloorToInt(tiempo);

			minutos = Mathf.FloorToInt(tiempoSegundos / 60);
			segundos = Mathf.FloorToInt(tiempoSegundos % 60);

			string textoTiempo = string.Empty;

			if (minutos < 10) textoTiempo += "0" ;

			textoTiempo += minutos.ToString();

			textoTiempo += ":" ;

			if (segundos < 10) textoTiempo += "0" ;

			textoTiempo += segundos.ToString();

			return textoTiempo;
		}

        public bool Visible
        {
            set {
                visible = value;
                // true places the label at y 0 and false at y 35. This sets the position directly
                // and does not touch animando or any running tween.
                rectTransform.localPosition = new Vector3(0.0f, (1.0f - (value == true ? 1.0f : 0.0f)) * 35.0f, 0.0f);
            }

            get { return visible; }
        }
	}
}
