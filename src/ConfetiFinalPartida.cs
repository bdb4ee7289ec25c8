/*
 * Fires confetti from both sides of a dedicated camera's view and runs the particles by hand on
 * unscaled time. Emite restarts both systems, and LateUpdate then advances them every frame for
 * six seconds, so the effect plays even when Time.timeScale is 0.
 */
using UnityEngine;

namespace CyvaRex.SportsParty
{
	public class ConfetiFinalPartida : MonoBehaviour
	{
		Transform confeti;
		Camera camaraConfeti;
		GameObject puntoIzquierda;
		GameObject puntoDerecha;
		ParticleSystem particulasIzquierda;
		ParticleSystem particulasDerecha;

		bool emitiendo;
		float tiempoEmision;
		float tiempoUltimaEmision;

		// *************************************************************************************
		void Awake()
		{
			// Referencias
			confeti = transform.Find("Confeti").transform;
			camaraConfeti = confeti.Find("Camara Confeti").GetComponent<Camera>();
			puntoIzquierda = confeti.Find("Punto Izquierda").gameObject;
			puntoDerecha = confeti.Find("Punto Derecha").gameObject;
			particulasIzquierda = puntoIzquierda.transform.Find("Particulas").GetComponent<ParticleSystem>();
			particulasDerecha = puntoDerecha.transform.Find("Particulas").GetComponent<ParticleSystem>();
		}

		// *************************************************************************************
		void Start()
		{
			// The emitters sit at the right and left edges of the confetti camera's view, at mid
			// height, 10 units past its near clip plane.
			puntoDerecha.transform.position = camaraConfeti.ViewportToWorldPoint(new Vector3(1f, 0.5f, camaraConfeti.nearClipPlane + 10f));
			puntoIzquierda.transform.position = camaraConfeti.ViewportToWorldPoint(new Vector3(0f, 0.5f, camaraConfeti.nearClipPlane + 10f));
		}

		// *************************************************************************************
		void LateUpdate()
		{
			if (emitiendo)
			{
				tiempoEmision += Time.unscaledDeltaTime;
				// Simulate with restart false advances each system, including child systems, by
				// the frame's unscaled time.
				particulasIzquierda.Simulate(Time.unscaledDeltaTime, true, false);
				particulasDerecha.Simulate(Time.unscaledDeltaTime, true, false);
				// After 6 seconds this component stops advancing the systems.
				if (tiempoEmision > 6f)
				{
					emitiendo = false;
				}
			}
		}

		// *************************************************************************************
		public void Emite()
		{
			// Simulate(0f) uses the default restart, resetting both systems to their start before
			// emission resumes.
			particulasIzquierda.Simulate(0f);
			particulasDerecha.Simulate(0f);
			tiempoEmision = 0f;
			emitiendo = true;
		}
	}
}
