/*
 * Tilts the visual chasis each physics step from the linked VehiculoFisicas: forward speed pitches
 * it and sideways speed rolls it. It does nothing until Init.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace{ 
	public class VehiculoChasis : MonoBehaviour {

		public Transform chasis;
		VehiculoFisicas vehiculoFisicas;

		public void Init(VehiculoFisicas vehiculoFisicas){
			this.vehiculoFisicas = vehiculoFisicas;
		}

		void FixedUpdate () {
			if(vehiculoFisicas != null)
				chasis.localEulerAngles = new Vector3 (vehiculoFisicas.Velocidad * -0.8f, 0, vehiculoFisicas.Giro * 2f);
		}
	}
}
