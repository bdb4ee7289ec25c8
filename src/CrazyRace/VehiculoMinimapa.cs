/*
 * Copies the vehicle's position to its minimap marker once when the marker is assigned, then every
 * physics step while one is set.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace{ 
	public class VehiculoMinimapa : MonoBehaviour {

		[HideInInspector]PuntoMinimapa puntoMinimapa;
		public PuntoMinimapa PuntoMinimapa {
			get{return puntoMinimapa;}
			set{
				puntoMinimapa = value;
				puntoMinimapa.Actualizar(transform.position);
			}
		}

		void FixedUpdate () {
			if(puntoMinimapa){
				puntoMinimapa.Actualizar(transform.position);
			}
		}
	}
}
