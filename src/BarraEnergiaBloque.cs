/*
 * Handles one segment of an energy bar: an "Energia" child image whose alpha, plus a short scale
 * effect, shows whether the segment is filled. Inicializa and Activo change the state at once.
 * Muestra and Oculta animate the change with iTween, and each first stops any tween on the object
 * so the newest call wins. The activo flag holds the target state from the moment a call is made.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
	/// <summary>
	/// Parte de la barra de energía
	/// </summary>

	public class BarraEnergiaBloque : MonoBehaviour
	{
		//
		// Variables locales
		//
		
		private Image imagenEnergia;
		/// <summary>
		/// Defaults to false; if Activo is set before Awake, Awake applies that value to the image.
		/// </summary>
		private bool activo;
        
		//
		// Inicialización
		//

		void Awake()
		{
			imagenEnergia = this.transform.Find("Energia").GetComponent<Image>();
			// Keeps the image colour and only sets the alpha to match activo.
			imagenEnergia.color = new Color(imagenEnergia.color.r, imagenEnergia.color.g, imagenEnergia.color.b, activo ? 1.0f : 0.0f);
		}

        public void Inicializa(bool estado)
        {
            activo = estado;
            // This has no null check, so it needs Awake to have run. Unlike Activo, it leaves the
            // scale as it is.
            imagenEnergia.color = new Color(imagenEnergia.color.r, imagenEnergia.color.g, imagenEnergia.color.b, estado ? 1.0f : 0.0f);
        }
        
		//
        // Animación
        //
		
		public void Muestra()
        {
            // Stopping the running tween keeps a fill and an empty animation from updating the
            // image at the same time.
            iTween.Stop(this.gameObject);
            activo = true;

			iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", 0.0f, "to", 1.0f, "time", Config.tiempoEnergiaBloqueMuestra, "ignoretimescale", true, "easetype", "easeOutElastic",
				"onupdate", "MuestraUpdate", "oncomplete", "MuestraComplete"));
		}

		private void MuestraUpdate(float paso)
		{
			imagenEnergia.color = new Color(imagenEnergia.color.r, imagenEnergia.color.g, imagenEnergia.color.b, paso);
			// Scale grows from 0.1 to 1, so paso 0.5 gives 0.55. The elastic ease can push it
			// briefly past 1.
			imagenEnergia.rectTransform.localScale = new Vector3(0.1f + 0.9f * paso, 0.1f + 0.9f * paso, 1.0f);
		}

		private void MuestraComplete()
		{
            // Forces the exact final alpha and scale when the tween ends.
            MuestraUpdate(1.0f);
		}

		public void Oculta()
        {
            iTween.Stop(this.gameObject);
            activo = false;

			iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", 1.0f, "to", 0.0f, "time", Config.tiempoEnergiaBloqueOculta, "ignoretimescale", true, "easetype", "easeOutCirc",
				"onupdate", "OcultaUpdate", "oncomplete", "OcultaComplete"));
		}

		private void OcultaUpdate(float paso)
		{
			imagenEnergia.color = new Color(imagenEnergia.color.r, imagenEnergia.color.g, imagenEnergia.color.b, paso);
			// As paso falls from 1 to 0, the segment grows from 1 to 1.2 while fading out; paso
			// 0.5 gives 1.1.
			imagenEnergia.rectTransform.localScale = new Vector3(1.0f + 0.2f * (1.0f -  paso), 1.0f + 0.2f * (1.0f - paso), 1.0f);
		}

		private void OcultaComplete()
        {
            OcultaUpdate(0.0f);
		}

        //
        // Propiedades
        //

        public bool Activo
        {
            get { return activo; }
            set {
                activo = value;

                // The null check lets this be set before Awake.
                if (imagenEnergia != null)
                {
                    imagenEnergia.color = new Color(imagenEnergia.color.r, imagenEnergia.color.g, imagenEnergia.color.b, value ? 1.0f : 0.0f);
                    // Resets the scale, undoing the 1.2 left by Oculta.
                    imagenEnergia.rectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
            }
        }
	}
}
