/*
 * Player controller, locked until VehiculoRecorrido's Empezar and again after Acabar. While
 * unlocked, each physics step reads touch steering and drift, then passes full throttle and
 * steering to VehiculoFisicas. Nearby cars and slipstream are computed every step. Girar lets
 * other code set steering for the next step, and the space key activates a power-up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CyvaRex.SportsParty.CrazyRace{ 
	public class VehiculoJugador : VehiculoControlador {

		float giro;
		bool bloqueado = false;

		public bool Bloqueado {
			get {return bloqueado;}
			set {bloqueado = value;}
		}

		void Start () {
			vehiculoFisicas = GetComponent<VehiculoFisicas> ();
			VehiculoRecorrido vr = GetComponent<VehiculoRecorrido> ();
			vr.Empezar.AddListener (Desbloquear);
			vr.Acabar.AddListener (Bloquear);
			Bloqueado = true;
		}

		void Bloquear(){
			bloqueado = true;
		}

		void Desbloquear(){
			bloqueado = false;
		}
		
		void FixedUpdate () {
			if (!Bloqueado) {
				bool derrape = GestionarInput ();
				vehiculoFisicas.ActualizarFisicas(new Vector2(1f, giro), derrape);
				// Reset so that steering from Girar or touch lasts only one step.
				giro = 0f;
			}
			CalcularDistancias ();
			CalcularRebufo ();
		}

		void Update(){
			if(Input.GetKeyDown(KeyCode.Space)){
				Interfaz.Instance.ActivarPowerUp();
			}
		}

		public void Girar(float giro){
			this.giro = giro;
		}

		bool GestionarInput(){
			return GetScreenTouch ();
		}

		bool IsTouchingLeft(){
			bool ret = false;
			for(int i = 0; i < Input.touchCount; i ++){
				ret |= Input.GetTouch(i).position.x < Screen.width / 2;
			}
			return ret;
		}

		bool IsTouchingRight(){
			bool ret = false;
			for(int i = 0; i < Input.touchCount; i ++){
				ret |= Input.GetTouch(i).position.x > Screen.width / 2;
			}
			return ret;
		}

		/// <summary>
		/// A or Left gives −1 and D or Right gives 1; left wins if both are held.
		/// </summary>
		float GetHorizontalAxis(){
			if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
				return -1;
			if(Input.GetKey(KeyCode.D)  || Input.GetKey(KeyCode.RightArrow))
				return 1;
			return 0;
		}

		bool GetControlKey(){
			return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
		}

		/// <summary>
		/// Steering comes only from a first touch that hits no UI element: its screen half picks −1
		/// or 1. Any further touch on the other half turns on drift, so a left thumb plus a right
		/// thumb steers −1 with drift.
		/// </summary>
		bool GetScreenTouch(){
			bool ret = false;
			if (Input.touchCount > 0) {
				PointerEventData pointerData = new PointerEventData (EventSystem.current);
				pointerData.position = Input.GetTouch (0).position;
	
				List<RaycastResult> results = new List<RaycastResult> ();
				EventSystem.current.RaycastAll (pointerData, results);
				if(results.Count == 0){
					foreach (RaycastResult r in results) {
						Debug.Log(r.gameObject.name);
					}

					giro = Input.GetTouch (0).position.x < Screen.width / 2 ? -1 : 1;
					if (Input.touchCount > 1) {
						for (int i = 1; i < Input.touchCount; i++) {
							ret |= giro == -1 ? Input.GetTouch (i).position.x > Screen.width / 2 : Input.GetTouch (i).position.x < Screen.width / 2;
						}
					}
				}
			}
			return ret;
		}
	}
}
