/*
 * Shows the race start lights and runs a callback when they turn green. Awake stores this
 * component as the static instance, finds the three light images and two beep sources by child
 * path, and resets the lights; Muestra forwards to that instance, whichever object it is called
 * on. The sequence slides the BloqueMovil in, lights the reds one per second with short beeps,
 * turns all three green with a long beep, runs the callback, then hides the block and, the first
 * time only, pauses the game for the controls hint.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

namespace CyvaRex.SportsParty.CrazyRace {

	public class Semaforo : MonoBehaviour {

		private static Semaforo instancia;
		private Action callbackFinal;
		
		public Sprite luzInactiva;
		public Sprite luzRoja;
		public Sprite luzVerde;
		public AudioSource pitidoCorto;
		public AudioSource pitidoLargo;
		private BloqueMovil bloqueMovil;
		private UnityEngine.UI.Image[] luces;
		public bool muestra;
		
		void Awake () {
			instancia=this;
			bloqueMovil = GetComponent<BloqueMovil>();
			luces = new UnityEngine.UI.Image[3];
			luces[0]=transform.Find("Luz 1").GetComponent<UnityEngine.UI.Image>();
			luces[1]=transform.Find("Luz 2").GetComponent<UnityEngine.UI.Image>();
			luces[2]=transform.Find("Luz 3").GetComponent<UnityEngine.UI.Image>();
			pitidoCorto=transform.Find("Sonidos/Pitido Corto").GetComponent<AudioSource>();
			pitidoLargo=transform.Find("Sonidos/Pitido Largo").GetComponent<AudioSource>();
			Resetea();
		}
	
		void Update () {
			// Inspector switch for testing: ticking muestra runs one sequence with a logging
			// callback and clears itself.
			if (muestra){
				muestra=false;
				Muestra(()=>{
					Debug.Log ("Arranca!");
				});
			}
		}
		
		public void Muestra(System.Action callback){
			if (instancia!=null){
				instancia.MuestraInstancia(callback);
			}
		}
		
		private void MuestraInstancia(System.Action callback){
			callbackFinal = callback;
			Resetea();
			bloqueMovil.Muestra(()=>{
				StartCoroutine(SecuenciaSemaforo());
			});
		}
		
		private void Resetea(){
			luces[0].sprite = luzInactiva;
			luces[1].sprite = luzInactiva;
			luces[2].sprite = luzInactiva;
		}
		
		private IEnumerator SecuenciaSemaforo(){
			// Waits in scaled time, so a paused game also holds the lights.
			yield return new WaitForSeconds(0.5f);
			luces[0].sprite = luzRoja;
			if (Preferencias.Sonidos){
				pitidoCorto.Play();
			}
			yield return new WaitForSeconds(1f);
			luces[1].sprite = luzRoja;
			if (Preferencias.Sonidos){
				pitidoCorto.Play();
			}
			yield return new WaitForSeconds(1f);
			luces[2].sprite = luzRoja;
			if (Preferencias.Sonidos){
				pitidoCorto.Play();
			}
			yield return new WaitForSeconds(1f);
			luces[0].sprite = luzVerde;
			luces[1].sprite = luzVerde;
			luces[2].sprite = luzVerde;
			if (Preferencias.Sonidos){
				pitidoLargo.Play();
			}
			// The callback fires on green, before the block starts hiding.
			if (callbackFinal!=null) callbackFinal();
			yield return new WaitForSeconds (0.25f);
			bloqueMovil.Oculta(()=>{
				if (!AvisosUsuario.AvisoControles){
					Time.timeScale=0;
					InstruccionesHelper.MuestraPopUp(InstruccionesHelper.Tipo.COCHE, ()=>{
						AvisosUsuario.AvisoControles=true;
						// Resumes at speed 1, not at any scale set before the pause.
						Time.timeScale=1;
					});
				}
			});
		}

	}
}
