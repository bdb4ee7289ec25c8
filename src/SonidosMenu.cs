/*
 * Plays menu sound effects and background music through one scene instance that other code reaches
 * with static methods. Awake stores that instance and fetches the child AudioSources by name.
 * Start then applies the saved preferences and starts the music. Effect volume is kept in volumen
 * as 0 or 1, and that value also decides whether coin and energy bursts play. Music fades are
 * driven by iTween, which calls ActivaMusicaLocalUpdate with each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace CyvaRex.SportsParty
{
	public class SonidosMenu : MonoBehaviour
	{
		/// <summary>
		/// Assigned in each Awake, so if several objects carry this component, the last one to wake
		/// is used.
		/// </summary>
		private static SonidosMenu instancia;

		/// <summary>
		/// Stays 0 until ActivaSonidosLocal runs, so coin and energy bursts are skipped before
		/// Start.
		/// </summary>
		private float volumen;

		private AudioSource sonidoBoton;
		private AudioSource sonidoBotonLevantado;
		private AudioSource sonidoFocusInput;
		private AudioSource sonidoPopupAbrir;
		private AudioSource sonidoPopupCerrar;
		private AudioSource bsoSportsParty;

		[SerializeField]
		private GameObject prefabSonidoMoneda;
		[SerializeField]
		private GameObject prefabSonidoEnergia;



		private void Awake()
		{
			SonidosMenu.instancia = GetComponent<SonidosMenu>();

			// Find searches direct children by name, so a renamed child gives null and
			// GetComponent throws here.
			sonidoBoton = transform.Find("Sonido Boton").GetComponent<AudioSource>();
			sonidoBotonLevantado = transform.Find("Sonido Boton Levantado").GetComponent<AudioSource>();
			sonidoFocusInput = transform.Find("Sonido Boton Levantado").GetComponent<AudioSource>();
			sonidoPopupAbrir = transform.Find("Sonido Popup Abrir").GetComponent<AudioSource>();
			sonidoPopupCerrar = transform.Find("Sonido Popup Cerrar").GetComponent<AudioSource>();

			bsoSportsParty = transform.Find("BSO Sports Party").GetComponent<AudioSource>();
		}


		private void Start()
		{
			// Music is set instantly rather than faded, so the first Play starts at the saved
			// level.
			ActivaMusicaDirecto(Preferencias.Musica);
			ActivaSonidosDirecto(Preferencias.Sonidos);

			bsoSportsParty.Play();
		}

		private void ActivaSonidosLocal(bool sentido)
		{
			// True gives full volume 1 and false mutes to 0; the music source is left alone.
			volumen = sentido ? 1 : 0;

			sonidoBoton.volume = volumen;
			sonidoBotonLevantado.volume = volumen;
			sonidoFocusInput.volume = volumen;
			sonidoPopupAbrir.volume = volumen;
			sonidoPopupCerrar.volume = volumen;
		}

		private void ActivaMusicaLocal(bool sentido)
		{
			// Each fade starts from the opposite end, so turning music on always runs from 0 to 1.
			// The time scale is ignored, so the fade still runs while the game is paused.
			iTween.ValueTo(gameObject, iTween.Hash("from", sentido ? 0f : 1f, 
												   "to", sentido ? 1f : 0f, 
			                                       "ignoretimescale", true,
			                                       "time", Config.velocidadFadeAudio,
			                                       "easetype", iTween.EaseType.linear,
			                                       "onupdate", "ActivaMusicaLocalUpdate"));
		}

		private void ActivaMusicaLocalUpdate(float paso)
		{
			bsoSportsParty.volume = paso;
		}

		private void SonidoMonedas()
		{
			if (volumen > 0)
			{
				StartCoroutine(SonidoMonedasCoroutine());
			}
		}

		/// <summary>
		/// Spawns eight coin sound objects 0.125 s apart, taking 1 s in all, then waits 0.5 s more
		/// and destroys them all at 1.5 s.
		/// </summary>
		private IEnumerator SonidoMonedasCoroutine()
		{
			List<GameObject> sonidosCreados = new List<GameObject>();

			for (int i = 0; i < 8; i++)
			{
				GameObject sonidoTemp = Instantiate(prefabSonidoMoneda);
				sonidoTemp.transform.parent = transform;
				sonidoTemp.transform.name = "Sonido Moneda";
				sonidosCreados.Add(sonidoTemp);

				yield return new WaitForSeconds(0.125f);
			}

			yield return new WaitForSeconds(0.5f);

			foreach (GameObject sonidoCreado in sonidosCreados)
			{
				Destroy(sonidoCreado);
			}
		}

		private void SonidoEnergia(int cuanta)
		{
			if (volumen > 0)
			{
				StartCoroutine(SonidoEnergiaCoroutine(cuanta));
			}
		}

		/// <summary>
		/// Uses the same pattern with cuanta objects 0.1 s apart. For example, with cuanta 5 all
		/// are destroyed at 0.5 + 0.5 = 1 s. A value of zero or less spawns nothing.
		/// </summary>
		private IEnumerator SonidoEnergiaCoroutine(int cuanta)
		{
			List<GameObject> sonidosCreados = new List<GameObject>();

			for (int i = 0; i < cuanta; i++)
			{
				GameObject sonidoTemp = Instantiate(prefabSonidoEnergia);
				sonidoTemp.transform.parent = transform;
				sonidoTemp.transform.name = "Sonido Energia";
				sonidosCreados.Add(sonidoTemp);

				yield return new WaitForSeconds(0.1f);
			}

			yield return new WaitForSeconds(0.5f);

			foreach (GameObject sonidoCreado in sonidosCreados)
			{
				Destroy(sonidoCreado);
			}
		}



		/// <summary>
		/// This and the static methods below do nothing when no instance has woken.
		/// </summary>
		public static void Boton()
		{
			if (instancia != null)
			{
				instancia.sonidoBoton.Play();
			}
		}

		public static void BotonLevantado()
		{
			if (instancia != null)
			{
				instancia.sonidoBotonLevantado.Play();
			}
		}

		public static void FocusInput()
		{
			if (instancia != null)
			{
				instancia.sonidoFocusInput.Play();
			}
		}

		public static void PopupAbrir()
		{
			if (instancia != null)
			{
				instancia.sonidoPopupAbrir.Play();
			}
		}

		public static void PopupCerrar()
		{
			if (instancia != null)
			{
				instancia.sonidoPopupCerrar.Play();
			}
		}

		public static void Monedas()
		{
			if (instancia != null)
			{
				instancia.SonidoMonedas();
			}
		}

		public static void Energia(int cuanta)
		{
			if (instancia != null)
			{
				instancia.SonidoEnergia(cuanta);
			}
		}

		public static void MusicaPlay()
		{
			if (instancia != null)
			{
				instancia.bsoSportsParty.Play();
			}
		}

		public static void MusicaStop()
		{
			if (instancia != null)
			{
				instancia.bsoSportsParty.Stop();
			}
		}

		public static void ActivaSonidos(bool sentido)
		{
			if (instancia != null)
			{
				instancia.ActivaSonidosLocal(sentido);
			}
		}

		public static void ActivaMusica(bool sentido)
		{
			if (instancia != null)
			{
				instancia.ActivaMusicaLocal(sentido);
			}
		}

		/// <summary>
		/// Sets effect volume immediately through the same local method that ActivaSonidos uses.
		/// </summary>
		public static void ActivaSonidosDirecto(bool sentido)
		{
			if (instancia != null)
			{
				instancia.ActivaSonidosLocal(sentido);
			}
		}

		public static void ActivaMusicaDirecto(bool sentido)
		{
			if (instancia != null)
			{
				// Skips the fade by setting the end volume directly.
				instancia.ActivaMusicaLocalUpdate(sentido ? 1f : 0f);
			}
		}
	}
}
