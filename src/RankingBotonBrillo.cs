/*
 * Spins two glow images on a button while active, each about Z at its own speed, and hides both
 * while inactive; the active state is only set from comenzarActivo in Awake.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace CyvaRex.SportsParty {
	public class RankingBotonBrillo : MonoBehaviour {

		public bool comenzarActivo;

		private RectTransform brilloExterior;
		private RectTransform brilloInterior;

		private bool activo;
	
		public float velocidadGiroExterior = 10;
		public float velocidadGiroInterior = -10;
		private float rotacionExterior = 0;
		private float rotacionInterior = 0;


		/// <summary>
		/// The setter keeps the flag and both glows' visibility in step.
		/// </summary>
		private bool Activo {
			get {
				return this.activo;
			}
			set {
				this.activo = value;
				this.brilloExterior.gameObject.SetActive(value);
				this.brilloInterior.gameObject.SetActive(value);
			}
		}

		private void Awake() {
			this.brilloInterior = this.transform.Find("Brillo Pequeno").GetComponent<RectTransform>();
			this.brilloExterior = this.transform.Find("Brillo Grande 1").GetComponent<RectTransform>();

			Activo = this.comenzarActivo;
		}

		// Update is called once per frame
		void Update () {
			if (this.activo) {
				// Speeds are degrees per second and negated: with the defaults the outer angle
				// drops 10 per second while the inner rises 10, turning them opposite ways.
				this.rotacionExterior += Time.deltaTime * this.velocidadGiroExterior * -1;
				this.rotacionInterior += Time.deltaTime * this.velocidadGiroInterior * -1;

				this.brilloExterior.localEulerAngles = new Vector3(0, 0, this.rotacionExterior);
				this.brilloInterior.localEulerAngles = new Vector3(0, 0, this.rotacionInterior);
			}
		}
	}
}
