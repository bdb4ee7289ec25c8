/*
 * Each physics step has a 3.5% chance to spawn a snowball under this object, with random size,
 * matching mass, a jittered spawn point, a random push and the shared destination.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace{
public class Desprendimientos : MonoBehaviour {
    
	public GameObject bolaDeNieve;
	public Transform posicionDestino;

	void FixedUpdate () {
	
		if(Random.value < 0.035) {
			GameObject go = Instantiate(bolaDeNieve);
			float scale = Random.Range(0.5f, 1.1f);

			go.name = "Bola de nieve";
			go.transform.SetParent(gameObject.transform);
			go.transform.localScale = Vector3.one * scale;

			// Fixed local spawn point, shifted up to 1.5 units either way on x and z.
			go.transform.localPosition = new Vector3(86.16f, 35.6f, 37.13f) + new Vector3((Random.value - 0.5f)*3.0f, 0.0f, (Random.value - 0.5f)*3.0f);
      
			go.GetComponent<BolaDeNieve>().posicionDestino = posicionDestino;

			go.GetComponent<Rigidbody>().mass = scale;
			go.GetComponent<Rigidbody>().AddForce(new Vector3((Random.value-0.5f) * 10.0f, (Random.value-0.5f) * 10.0f, (Random.value-0.5f) * 10.0f));
		}
	}
}
}
