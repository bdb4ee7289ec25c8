/*
 * AI controller that steers toward the next track point at full throttle each physics step,
 * between VehiculoRecorrido's Empezar and Acabar. Nearby cars shift the target, and sharp turns
 * trigger drifting. Slipstream is computed every step, even while inactive.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace{ 
	public class VehiculoIA : VehiculoControlador {

		public bool iAActiva = false;
		VehiculoRecorrido vehiculoRecorrido;
		Vector3 detectorIAAltura, detectorFrontal, detectorFrontalDerecho, detectorFrontalIzquierdo;
		float anguloDestino;
		public float margenAdelantamiento = 5f;

		void Start(){
			vehiculoRecorrido = GetComponent<VehiculoRecorrido> ();
			vehiculoRecorrido.Empezar.AddListener (ActivarIA);
			vehiculoRecorrido.Acabar.AddListener (DesactivarIA);
			vehiculoFisicas = GetComponent<VehiculoFisicas> ();
		}

		public void ActivarIA(){
			iAActiva = true;
		}

		public void DesactivarIA(){
			iAActiva = false;
		}

		void FixedUpdate(){
			if (iAActiva) {
				Vector3 ajuste = Vector3.zero;

				if(CalcularDistancias()){
					ajuste = Accion();
				}
				Vector3 direccion = transform.position - vehiculoRecorrido.SiguientePuntoRecorrido.transform.position;
				// The returned (angle − 180)·sign is negated and divided by 180, giving steering
				// from −1 to 1. Because direccion points from the target back to the car, a target
				// straight ahead gives an angle of 180 and steering 0.
				anguloDestino = - CalcularAnguloConSigno(direccion.normalized + ajuste.normalized, transform.forward, transform.up);
				anguloDestino /= 180;

				// A steering magnitude above 0.4 means the target is more than 72 degrees off
				// forward.
				bool derrape = anguloDestino > 0.4f || anguloDestino < -0.4f ? true : false;

				vehiculoFisicas.ActualizarFisicas(new Vector2(1f, anguloDestino), derrape);
			}
				CalcularRebufo();
		}

		/// <summary>
		/// For each nearby car within 60 degrees ahead: if it is slower, add its world-x offset
		/// plus 0.3 × margin on the same side; otherwise add the vector toward it.
		/// </summary>
		Vector3 Accion(){
			Vector3 ret = Vector3.zero;
			foreach (VehiculoFisicas c in vehiculosCercanos) {
				float angulo = Vector3.Angle (c.transform.position - transform.position, transform.forward);
				if(angulo < 60){
					if(c.Velocidad < vehiculoFisicas.Velocidad){
						float xP =c.transform.position.x - transform.position.x;
						ret += new Vector3(xP + (xP > 0 ? margenAdelantamiento : -margenAdelantamiento) * 0.3f , 0, 0);
					}else{
						ret += c.transform.position - transform.position;
					}
				}

			}
			return ret;
		}
		
		float CalcularAnguloConSigno(Vector3 a, Vector3 b, Vector3 normal){
			float angulo = Vector3.Angle(a,b);
			float sign = Mathf.Sign (Vector3.Dot(normal, Vector3.Cross (a, b)));
			angulo -= 180f;
			return angulo * sign;
		}
	}
}
