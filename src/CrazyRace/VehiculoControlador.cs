/*
 * Base for the player and AI controllers that finds nearby vehicles and grants slipstream.
 * CalcularDistancias rebuilds the nearby list from the race director's vehicles, and
 * CalcularRebufo reads that list, so it must run after it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyvaRex.SportsParty.CrazyRace{ 

	public class VehiculoControlador : MonoBehaviour {

		public float distanciaAdelantamiento = 7f;
		protected List<VehiculoFisicas> vehiculosCercanos;
		protected VehiculoFisicas vehiculoFisicas;

		protected void CalcularRebufo(){
			if(vehiculosCercanos != null && vehiculosCercanos.Count > 0)
				foreach (VehiculoFisicas c in vehiculosCercanos) {
					// Takes the point distanciaAdelantamiento units behind this car. Any listed
					// car close to that point and within 30 degrees of forward gets Rebufo,
					// meaning it is following this one.
					Vector3 vectorRebufo = c.transform.position - (transform.position + -transform.forward * distanciaAdelantamiento);
					if(vectorRebufo.sqrMagnitude < distanciaAdelantamiento){
						float angulo = Vector3.Angle (vectorRebufo, transform.forward);
						if(angulo < 30f){
							c.Rebufo = true;
							Debug.Log("REBUFO ACTIVADO");
						}
					}
				}
		}

		protected bool CalcularDistancias(){
			bool ret = false;
			vehiculosCercanos = new List<VehiculoFisicas>();
			foreach (VehiculoFisicas c in DirectorDeCarrera.Instance.VehiculosFisica) {
				if(c != vehiculoFisicas && (c.transform.position - transform.position).sqrMagnitude < distanciaAdelantamiento){
					vehiculosCercanos.Add(c);
					ret = true;
				}
			}
			return ret;
		}



	}
}
