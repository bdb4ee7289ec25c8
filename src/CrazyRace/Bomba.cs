/*
 * A bomb spawned with random spin explodes on its first collision with anything not tagged Player,
 * Pista or Nieve. The explosion hides the mesh, makes the mesh's rigidbody kinematic and pushes
 * every vehicle in DirectorDeCarrera.Instance.IAFisica for repetir physics steps. It then waits
 * for the sound clip's length before destroying itself.
 */
using UnityEngine;
using System.Collections;

namespace CyvaRex.SportsParty.CrazyRace {

public class Bomba : MonoBehaviour {
	[SerializeField]
	private float fuerza;
	[SerializeField]
	private float radio;
	[SerializeField]
	private float repetir;
	[SerializeField]
	private MeshRenderer bomba;
	[SerializeField]
	private ParticleSystem explosion;
	[SerializeField]
	private AudioSource explosionAudio;

	private bool explotado;

		void Start() {
		explotado = false;
		transform.rotation = Random.rotation;
		GetComponent<Rigidbody>().angularVelocity = Random.insideUnitSphere * 5.0f;
	}

	void OnCollisionEnter (Collision other) {
		if (!other.transform.CompareTag("Player") && !other.transform.CompareTag("Pista") && !other.transform.CompareTag("Nieve") && !explotado) {
			StartCoroutine(Explotar());
		}
	}

	private IEnumerator Explotar() {
		explosion.Play();
		if (Preferencias.Sonidos) {
			explosionAudio.Play();
		}
		bomba.enabled = false;
		explotado = true;
		bomba.GetComponent<Rigidbody>().isKinematic = true;

		// repetir is counted down to 0, so the pushes happen only during the first explosion.
		while (repetir-- > 0) {
			yield return new WaitForFixedUpdate();

			foreach (VehiculoFisicas fisicaVehiculo in DirectorDeCarrera.Instance.IAFisica) {
				float falloff = 1;
				Vector3 relativePos = fisicaVehiculo.transform.position - transform.position;
				// Force falls off with squared distance: a vehicle at half of radio gets 1 - 0.25
				// = 0.75 of fuerza.
				falloff -= (relativePos.sqrMagnitude / (radio*radio));
				fisicaVehiculo.Rigidbody.AddExplosionForce(fuerza*falloff, transform.position, radio);
			}
		}

		yield return new WaitForSeconds(explosionAudio.clip.length);
		Destroy(gameObject);
	}

}
}
