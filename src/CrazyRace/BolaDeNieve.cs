/*
 * Rolls a snowball toward posicionDestino once it has touched the Pista or Nieve object, and
 * destroys it once it drops below that target's height.
 */
using UnityEngine;


namespace CyvaRex.SportsParty.CrazyRace {
	public class BolaDeNieve : MonoBehaviour {
		public Transform posicionDestino;

		private bool bolaActiva;

		void FixedUpdate()
		{
			if (bolaActiva){
				Vector3 direccion = posicionDestino.position - transform.position;
				// The force grows with distance, pulling harder while the snowball is far away.
				GetComponent<Rigidbody>().AddForce(direccion * 1); 
			}
			if (transform.position.y < posicionDestino.position.y) Destroy(this.gameObject);
		}
			
		void OnCollisionEnter(Collision colision) {
			if (colision.gameObject.name == "Pista" || colision.gameObject.name == "Nieve") {
				if (!bolaActiva) bolaActiva = true;
			}
		}
	}

}
