/*
 * Tracks a vehicle's progress through the Pista checkpoints and respawns it. Entering a
 * PuntoRecorrido trigger asks the track to validate the point and advance indicePuntoActual, and
 * reaching the last index fires Acabar. ReaparecerCR moves the vehicle to the current point's
 * pose, zeroes its motion, deactivates physics and blinks the renderers along respawnAnimation,
 * reactivating them halfway through. A repeating check respawns the vehicle when it has moved too
 * little in a period. The events are created in Awake so that listeners added in Start find them.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

namespace CyvaRex.SportsParty.CrazyRace{
	public class VehiculoRecorrido : MonoBehaviour {
		
		const float respawnTime = 0.05f;

		VehiculoFisicas vehiculoFisicas;
		[field: SerializeField]
		public VehiculoRenderers VehiculoRenderers {get; set;}
		Pista pista;
		[SerializeField]int indicePuntoActual;
		[SerializeField]AnimationCurve respawnAnimation;

		[HideInInspector]public UnityEvent Empezar;
		[HideInInspector]public UnityEvent Acabar;
		[HideInInspector]public UnityEvent Reaparecer;

		Vector3 posicionReaparecerAntigua;
		[SerializeField]float distanciaReaparecerSqrd;
		[SerializeField]float periodoReaparecer;

		void Awake (){
			Empezar = new UnityEvent ();
			Acabar = new UnityEvent ();
			Reaparecer = new UnityEvent ();
		}

		void Start () {
			vehiculoFisicas = GetComponent<VehiculoFisicas> ();
			pista = FindObjectOfType<Pista> ();
			// −1 means no point has been passed yet.
			indicePuntoActual = -1;
			SiguientePuntoRecorrido = pista.DamePuntoInicial();
			StartCoroutine (ControlarReaparecer ());
		}

		void OnTriggerEnter(Collider other){
			if (other.CompareTag ("PuntoRecorrido")) {
				ActualizarSiguientePuntoRecorrido (other.GetComponent<PuntoRecorrido>());
			} else if (other.CompareTag ("Reaparecer")) {
				Debug.Log("reaparecer causado por " + other.name);
				StartCoroutine(ReaparecerCR());
			}
		}

		void ActualizarSiguientePuntoRecorrido(PuntoRecorrido puntoRecorrido){
			// If DamePunto rejects the point, a respawn is scheduled, but the point it hands back
			// still becomes the next target.
			if (!pista.DamePunto (ref indicePuntoActual, ref puntoRecorrido))
				StartCoroutine (ReaparecerCR ());
			SiguientePuntoRecorrido = puntoRecorrido;
			
			if (indicePuntoActual == pista.DameRecorridoActual().Count - 1) {
				Debug.Log("FINISH " + name);
				Acabar.Invoke ();
			}
			
		}

		public IEnumerator ReaparecerCR(){
			yield return new WaitForSeconds (respawnTime);
			yield return new WaitForEndOfFrame ();
			PuntoRecorrido puntoReaparecer;
			puntoReaparecer = pista.DamePuntoDeRecorrido (pista.DameRecorridoActual (), indicePuntoActual);
			vehiculoFisicas.transform.position = puntoReaparecer.transform.position;
			vehiculoFisicas.transform.rotation = puntoReaparecer.transform.rotation;
			vehiculoFisicas.SetOldRotation (puntoReaparecer.transform.rotation);
			vehiculoFisicas.Rigidbody.velocity = Vector3.zero;
			vehiculoFisicas.Rigidbody.angularVelocity = Vector3.zero;
			Reaparecer.Invoke ();
			vehiculoFisicas.Activado = false;

			// The duration is the time of the curve's last key. The loop advances by
			// Time.deltaTime after each WaitForFixedUpdate.
			float tiempoDeAnimacion = respawnAnimation.keys[respawnAnimation.length - 1].time;
			float tiempoAnimado = 0f;

			while(tiempoDeAnimacion > tiempoAnimado){
				if(tiempoDeAnimacion / 2 < tiempoAnimado){
					vehiculoFisicas.Activado = true;
				}
				if(VehiculoRenderers != null){
					// Curve values above 0.5 show the car and lower ones hide it, which makes it
					// blink.
					VehiculoRenderers.SetEnable(respawnAnimation.Evaluate(tiempoAnimado) > 0.5f? true:false);
				}
				yield return new WaitForFixedUpdate();
				tiempoAnimado += Time.deltaTime;
			}
			vehiculoFisicas.Activado = true;
			if(this.VehiculoRenderers != null)
				this.VehiculoRenderers.SetEnable(true);
		}

		public float DistanciaAlSiguientePuntoAlCuadradro(){
			if(SiguientePuntoRecorrido != null)
				return (transform.position - SiguientePuntoRecorrido.transform.position).sqrMagnitude;
			// Returns 0 when there is no next point.
			return 0;
		}

		public int IndicePuntoActual{
			get {return indicePuntoActual;}
			set {indicePuntoActual = value;}
		}

		[field: SerializeField]
		public PuntoRecorrido SiguientePuntoRecorrido {get; set;}

		IEnumerator ControlarReaparecer(){
			yield return new WaitForSeconds (periodoReaparecer);
			if(vehiculoFisicas.Activado){
				Vector3 posicionNueva = transform.position;
				// distanciaReaparecerSqrd is compared with a squared distance, so it holds a
				// squared length.
				if((posicionReaparecerAntigua - posicionNueva).sqrMagnitude < distanciaReaparecerSqrd){
					StartCoroutine(GetComponent<VehiculoRecorrido>().ReaparecerCR());
				}
				posicionReaparecerAntigua = posicionNueva;
			}
			// Restarts itself, so the check repeats every periodoReaparecer seconds.
			StartCoroutine (ControlarReaparecer ());
		}
	}
}
