/*
 * Drives a vehicle's rigidbody from a controller's input and handles its sounds, animation and
 * surface particles. A controller calls ActualizarFisicas each physics step. While Activado, that
 * call feeds the sound and animator parameters, then FisicasAlex aligns the body to ground normals
 * from raycasts, snaps it onto the surface, picks drag, and applies thrust, turning torque and a
 * speed cap. Init must run first, because it caches the Rigidbody, Animator, wheels and particle
 * systems. While not Activado, FixedUpdate pins the rotation to the last saved one.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace{ 
	public class VehiculoFisicas : MonoBehaviour {


		/// <summary>
		/// Multiplier on both thrust and the speed cap; 1 means no boost.
		/// </summary>
		[HideInInspector]public float turbo = 1;

		public float fuerzaAvance;
		public float factorRotacion = 0.25f;
		public float anguloDeGiro;
		public float capVelocidad = 11f;

		public Vector3 gravedadExtra;
		public float friccionAire;
		public float friccionDerrape;
		/// <summary>
		/// Multiplies thrust and the speed cap while Rebufo is set.
		/// </summary>
		public float coeficienteRebufo;

		public float distanciaRayoAgarre = 0.2f;
		public float distanciaRayoAcople = 1f;
		public float distanciaRayoFriccion = 1f;

		public string hitTrigger;
		public string giroFloat;
		public string velocidadFloat;

		public AudioSource sueloAudioSource;
		public AudioSource choqueAudioSource;
		public AudioSource derrapeAudioSource;

		enum ParticulasActivas{ninguna, hielo, nieve}
		/// <summary>
		/// Remembers which particle set is playing, so ActivarParticulas only switches systems when
		/// the surface changes.
		/// </summary>
		ParticulasActivas particulasActivas;
		
		ParticleSystem rueda1, rueda2, coche;

		bool tocandoSuelo;
		/// <summary>
		/// Last rotation saved during active physics. It is restored while inactive or airborne so
		/// the body keeps its pose.
		/// </summary>
		Quaternion viejaRotacion;

		new Rigidbody rigidbody;
		public Rigidbody Rigidbody {
			get { return rigidbody; }
			set { rigidbody = value; }
		}

		Animator animator;
		public Animator Animator {
			get { return animator; }
			set { animator = value; }
		}

		VehiculoRuedas vehiculoRuedas;

		/// <summary>
		/// Rigidbody drag captured at Init and restored when grounded without drifting.
		/// </summary>
		float viejoDrag;

		bool activado;
		public bool Activado{
			get{return activado;}
			set{
				// Turning the vehicle off also stops all three particle systems.
				activado = value;
				if(!activado)
					DesactivarParticulas();
			}
		}

		/// <summary>
		/// Set by other vehicles' CalcularRebufo and cleared after each active ActualizarFisicas,
		/// so it lasts one physics step unless set again.
		/// </summary>
		bool rebufo;
		public bool Rebufo{
			get {return rebufo;}
			set {rebufo = value;}
		}

		/// <summary>
		/// The parameters override the inspector values for thrust, cap, steering angle and mass,
		/// and the body starts deactivated. Needs a Rigidbody on the same object.
		/// </summary>
		public void Init(VehiculoRuedas vehiculoRuedas, Animator animator, ParticleSystem rueda1, ParticleSystem rueda2, ParticleSystem coche, float fuerzaAvance, float capVelocidad, float anguloDeGiro, float masa){
			particulasActivas = ParticulasActivas.ninguna;
			this.rueda1 = rueda1;
			this.rueda2 = rueda2;
			this.coche = coche;
			this.vehiculoRuedas = vehiculoRuedas;
			this.animator = animator;
			viejaRotacion = transform.rotation;
			animator.ResetTrigger (hitTrigger);
			Rigidbody = GetComponent<Rigidbody> ();
			viejoDrag = Rigidbody.drag;
			Activado = false;
			this.fuerzaAvance = fuerzaAvance;
			this.capVelocidad = capVelocidad;
			this.anguloDeGiro = anguloDeGiro;
			rigidbody.mass = masa;
		}

		void Update(){
			// Ground volume follows forward speed: above 5 it is the full global volume, otherwise
			// speed/5 of it, so speed 2.5 at volume 1 gives 0.5. A timeScale of 0.5 or lower
			// silences it.
			if(Time.timeScale > 0.5f){
				if(Velocidad > 5){
					if(sueloAudioSource.volume !=  Sonidos.volumenSonidosGlobal)
						sueloAudioSource.volume = Sonidos.volumenSonidosGlobal;
				}
				else{
					sueloAudioSource.volume = Velocidad / 5 * Sonidos.volumenSonidosGlobal;
				}
			}else{
				sueloAudioSource.volume = 0;
			}
		}

		public void FixedUpdate(){
			if(!Activado)
				transform.rotation = viejaRotacion;
		}

		void OnCollisionEnter(Collision collision){
			// A collision with any collider not tagged Pista fires the hit trigger, and plays the
			// crash sound if sounds are on.
			if(!collision.collider.CompareTag("Pista")){
			   animator.SetTrigger (hitTrigger);
				if(Preferencias.Sonidos)
					choqueAudioSource.Play();
			}
		}

		public void ActualizarFisicas(Vector2 direccion, bool derrapar){
			if(Activado){
				// Normalizing turns (1, 1) into about (0.707, 0.707), so steering hard lowers
				// thrust.
				direccion.Normalize();
				if(derrapeAudioSource != null){ 
					if(derrapar){
						if(Preferencias.Sonidos)
						   derrapeAudioSource.volume = Mathf.Lerp(derrapeAudioSource.volume, 1, 0.2f);
					}else
						derrapeAudioSource.volume = Mathf.Lerp(derrapeAudioSource.volume, 0, 0.2f);
				}

				// Pitch eases 20% per call toward three times the forward input.
				sueloAudioSource.pitch = Mathf.Lerp(sueloAudioSource.pitch, direccion.x * 3, 0.2f);
				animator.SetFloat(velocidadFloat, direccion.x, 0.2f, Time.deltaTime);
				animator.SetFloat(giroFloat, direccion.y, 0.2f, Time.deltaTime);

				FisicasAlex(direccion, derrapar);

				// Saved after the physics step so the next inactive or airborne step can restore
				// it.
				viejaRotacion = transform.rotation;
				rebufo = false;
			}else{
				sueloAudioSource.pitch = Mathf.Lerp(sueloAudioSource.pitch, 0, 0.2f);
				if(derrapeAudioSource != null)
					derrapeAudioSource.volume = Mathf.Lerp(derrapeAudioSource.volume, 0, 0.2f);
			}
		}

		public void FisicasAlex(Vector2 direccion, bool derrapar){
			Vector3 rayDirection = transform.TransformDirection(Vector3.down);
			Vector3 paralelo = Vector3.zero;
			Vector3 normal = Vector3.zero;
			Vector3 perpendicular = Vector3.zero;
			Quaternion qup = new Quaternion();
			CapsuleCollider colliderVehiculo = GetComponent<CapsuleCollider>();
			// rayo1 casts along the car's down axis and rayo2 along world down, both from a point
			// above the body. rayoNorte and rayoSur start behind and ahead along local z. Every
			// offset is scaled by 0.2.
			Ray rayo1 = new Ray(transform.position + transform.TransformDirection(new Vector3(0, colliderVehiculo.center.y * 5, 0)) * 0.2f, rayDirection);
			Ray rayo2 = new Ray(transform.position + transform.TransformDirection(new Vector3(0, colliderVehiculo.center.y * 5, 0)) * 0.2f, Vector3.down);
			Ray rayoNorte = new Ray(transform.position + transform.TransformDirection(new Vector3(0, colliderVehiculo.center.y + 1, -(colliderVehiculo.height * 2 +1))) * 0.2f, rayDirection);
			Ray rayoSur = new Ray(transform.position + transform.TransformDirection(new Vector3(0, colliderVehiculo.center.y + 1, (colliderVehiculo.height * 2 +1))) * 0.2f, rayDirection);
			float miFriccion = friccionAire;
			// Airborne means none of the four wheel rays hits Pista or Nieve within
			// distanciaRayoFriccion.
			bool rotacion = !TocandoSuelo (rayDirection);
			bool contactoRotacion = false;

			// calcula los vectores paralelo y perpendicular a los diferentes rayos
			CalculaVectoresParaleloPerpendicularNormalASuelo (rayoNorte, (distanciaRayoAcople + 0.2f), ref paralelo, ref perpendicular, ref normal, ref contactoRotacion);
			CalculaVectoresParaleloPerpendicularNormalASuelo (rayoSur, (distanciaRayoAcople + 0.2f), ref paralelo, ref perpendicular, ref normal, ref contactoRotacion);
			// The world-down ray is used only when neither end ray touched the track.
			if(!contactoRotacion){
				Debug.DrawLine (rayo2.origin, rayo2.origin + rayo2.direction * distanciaRayoAcople, Color.red);
				CalculaVectoresParaleloPerpendicularNormalASuelo (rayo2, (distanciaRayoAcople + 0.2f), ref paralelo, ref perpendicular, ref normal, ref contactoRotacion);
			}

			// ajusta la orientación en función de los vectores calculados
			if(contactoRotacion){
				Debug.DrawLine(transform.position, transform.position + normal.normalized, Color.black);
				Debug.DrawLine(transform.position, transform.position + paralelo.normalized , Color.cyan);
				// The summed slope directions and normals become the new forward and up, so two
				// hits give their average.
				qup.SetLookRotation(paralelo.normalized, normal.normalized);
				transform.rotation = qup;
			}

			RaycastHit hit;
			// A hit within distanciaRayoAgarre + 0.2 snaps the body to the hit point. If the
			// collider has a physic material, its dynamic friction replaces friccionAire as the
			// thrust factor and the particles switch.
			if(Physics.Raycast(rayo1, out hit, distanciaRayoAgarre + 0.2f)){
				if(hit.collider.material != null){
					miFriccion = hit.collider.material.dynamicFriction;
					ActivarParticulas(hit.collider.material);
				}
				Rigidbody.position = hit.point;
			}

			// When airborne, the saved rotation overrides the ground alignment and air drag
			// applies.
			if(rotacion){
				transform.rotation = viejaRotacion;
				Rigidbody.drag = friccionAire;

			}else{
				if(derrapar){
					Rigidbody.drag = friccionDerrape;
					// Drifting boosts steering and then renormalizes: (0.707, 0.707) becomes about
					// (0.486, 0.874), trading thrust for turning.
					direccion.y *= 1.8f;
					direccion.Normalize();
				}else{
					Rigidbody.drag = viejoDrag;
				}
			}

			// Thrust is forward input × fuerzaAvance × surface friction × slipstream factor ×
			// turbo. It is added to gravedadExtra, then divided by mass and fixedDeltaTime.
			Rigidbody.AddForce((gravedadExtra + transform.forward * direccion.x * fuerzaAvance * miFriccion * (rebufo ? coeficienteRebufo : 1) * turbo)/ Rigidbody.mass / Time.fixedDeltaTime);
			Rigidbody.AddTorque(transform.up * direccion.y * anguloDeGiro * factorRotacion / Time.fixedDeltaTime);
			// Compares squared values to avoid a square root. With cap 11, turbo 1 and no
			// slipstream, any speed above 11 is scaled back to 11 in the same direction.
			if(rigidbody.velocity.sqrMagnitude > capVelocidad * capVelocidad * turbo * turbo * (rebufo ? coeficienteRebufo * coeficienteRebufo : 1)){
				rigidbody.velocity = rigidbody.velocity.normalized * capVelocidad * turbo* (rebufo ? coeficienteRebufo : 1);
			}
		}

		bool TocandoSuelo(Vector3 direccion){
			// Checks the four wheels in order and stops at the first one touching the track.
			return TocandoSueloRueda(vehiculoRuedas.ruedaDelanteraDerecha.position, direccion)
				|| TocandoSueloRueda(vehiculoRuedas.ruedaDelanteraIzquierda.position, direccion)
				|| TocandoSueloRueda(vehiculoRuedas.ruedaTraseraDerecha.position, direccion)
					|| TocandoSueloRueda(vehiculoRuedas.ruedaTraseraIzquierda.position, direccion);
		}

		bool TocandoSueloRueda(Vector3 posicion, Vector3 direccion){
			Ray rayo = new Ray(posicion, direccion);
			RaycastHit hit;
			if(Physics.Raycast(rayo, out hit, distanciaRayoFriccion)){
				string tag = hit.collider.tag;
				// Only colliders tagged Pista or Nieve count as ground under a wheel.
				if(tag.Equals("Pista") || tag.Equals("Nieve"))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Lets a respawn set the rotation restored while inactive, so the body keeps the spawn
		/// pose.
		/// </summary>
		public void SetOldRotation(Quaternion rotation){
			viejaRotacion = rotation;
		}

		/// <summary>
		/// Adds this hit's normal and a slope direction to the running sums. Rotating the normal 90
		/// degrees about normal×forward gives a direction along the surface in the plane of the
		/// normal and forward. perpendicular is overwritten rather than summed, and the flag only
		/// ever turns on.
		/// </summary>
		void CalculaVectoresParaleloPerpendicularNormalASuelo(Ray rayo, float distancia, ref Vector3 paralelo, ref Vector3 perpendicular, ref Vector3 normal, ref bool contactoRotacion){
			RaycastHit hit;
			if(Physics.Raycast(rayo, out hit, distancia)){
				if(hit.collider.tag.Equals("Pista") || hit.collider.tag.Equals("Nieve")){
					perpendicular = Vector3.Cross(hit.normal, transform.forward);
					paralelo += Quaternion.AngleAxis(90, perpendicular) * hit.normal;
					normal += hit.normal;
					contactoRotacion = true;
					Debug.DrawLine(hit.point, hit.point + hit.normal, Color.cyan);
					Debug.DrawLine(hit.point, hit.point + Vector3.Cross(hit.normal, transform.forward), Color.cyan);
					Debug.DrawLine(hit.point, hit.point + (Quaternion.AngleAxis(90, perpendicular) * hit.normal), Color.cyan);
				}
			}
		}

		void ActivarParticulas(PhysicMaterial material){
			// Matched by instanced material name: the Pista material plays the two wheel systems
			// and stops the body one, and Nieve does the reverse. Other materials leave the
			// particles as they are.
			switch(material.name){
			case "Pista (Instance)":
				if(particulasActivas != ParticulasActivas.hielo){
					particulasActivas = ParticulasActivas.hielo;
					rueda1.Play(true);
					rueda2.Play(true);
					coche.Stop(true);
				}
				break;
			case "Nieve (Instance)":
				if(particulasActivas != ParticulasActivas.nieve){
					particulasActivas = ParticulasActivas.nieve;
					rueda1.Stop(true);
					rueda2.Stop(true);
					coche.Play(true);
				}
				break;
			}
		}

		public void DesactivarParticulas(){
			rueda1.Stop (true);
			rueda2.Stop (true);
			coche.Stop (true);
		}

		/// <summary>
		/// Forward component of velocity in local space; it is negative when reversing.
		/// </summary>
		public float Velocidad{
			get {return transform.InverseTransformDirection(Rigidbody.velocity).z;}
		}
		/// <summary>
		/// Sideways component of local velocity, used for chassis roll.
		/// </summary>
		public float Giro{
			get {return transform.InverseTransformDirection(Rigidbody.velocity).x;}
		}
	}
}
