/*
 * Runs an energy popup that shows five energy blocks, a countdown to the next block, and the
 * counts of small and large packs, all read from UsuarioLocal.Usuario and Core. Muestra refreshes
 * the blocks and pack labels, then an iTween value tween from 0 to 1 drives MueveUpdate to scale
 * the panel up, and MuestraComplete marks it visible. Oculta runs the same tween in reverse. The
 * animando flag blocks a second show or hide while a tween runs, and visible gates the Escape key
 * and the close button. Core energy and pack events, subscribed in Start and removed in OnDestroy,
 * animate changes for as long as the popup exists.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

namespace CyvaRex.SportsParty {
	public class AnadirEnergia : MonoBehaviour {
		
		public enum Resultado {
			OK,
			NO_PACKS,
			NO_NECESARIO,
			NO_ENERGIA,
			ERROR_INTERNET
		}
		
		
		/// <summary>
		/// Stored by Muestra and Oculta and invoked only when the matching tween completes.
		/// </summary>
		private Action callbackMuestra;
		private Action callbackOculta;
		/// <summary>
		/// Receives 1 from the small pack button and 5 from the large one.
		/// </summary>
		private Action<int> callbackBoton;
		private Action callbackCerrar;
		/// <summary>
		/// The handlers are kept in fields so OnDestroy can remove the same delegate instances that
		/// were added.
		/// </summary>
		private Core.AccionCambioEnergia alCambiarEnergia;
		private Core.AccionCambioPacks alCambiarPacks;

		// COMPONENTES
		private RectTransform rectTranform;
		/// <summary>
		/// Filled in order, so index 4 is the fifth and last block, which also decides whether the
		/// countdown shows.
		/// </summary>
		private BarraEnergiaBloque[] bloquesEnergia;
		private BarraEnergiaTiempoProximo bloquesEnergiaContador;
		private Text textoNumPacksPequenos;
		private Text textoNumPacksGrandes;
		private Button botonPackPequeno;
		private Button botonPackGrande;
		private Button botonCerrar;
		
		// ESTADO
		private bool animando;
		/// <summary>
		/// animando is true only while a show or hide tween runs. visible becomes true when a show
		/// completes and false as soon as a hide starts.
		/// </summary>
		private bool visible;


		#region CICLO DE VIDA

		private void Awake() {
			rectTranform = GetComponent<RectTransform>();
			
			// Each Find path must exist under this object, or GetComponent is called on null and
			// Awake throws.
			bloquesEnergia = new BarraEnergiaBloque[5];
			bloquesEnergia[0] = transform.Find("Barra Energia/Energia Bloque 1").GetComponent<BarraEnergiaBloque>();
			bloquesEnergia[1] = transform.Find("Barra Energia/Energia Bloque 2").GetComponent<BarraEnergiaBloque>();
			bloquesEnergia[2] = transform.Find("Barra Energia/Energia Bloque 3").GetComponent<BarraEnergiaBloque>();
			bloquesEnergia[3] = transform.Find("Barra Energia/Energia Bloque 4").GetComponent<BarraEnergiaBloque>();
			bloquesEnergia[4] = transform.Find("Barra Energia/Energia Bloque 5").GetComponent<BarraEnergiaBloque>();
			
			bloquesEnergiaContador = transform.Find("Barra Energia/Tiempo Proximo").GetComponent<BarraEnergiaTiempoProximo>();
			
			textoNumPacksPequenos = transform.Find("Imagen Pack Pequeno/Contador Fondo/Texto").GetComponent<Text>();
			textoNumPacksGrandes = transform.Find("Imagen Pack Grande/Contador Fondo/Texto").GetComponent<Text>();
			
			botonPackPequeno = transform.Find("Boton Pack Pequeno").GetComponent<Button>();
			botonPackGrande = transform.Find("Boton Pack Grande").GetComponent<Button>();
			botonCerrar = transform.Find("Boton Cerrar").GetComponent<Button>();
			
			// Starts at zero scale so the panel stays invisible until Muestra tweens it up.
			rectTranform.localScale = new Vector3(0f, 0f, 1f);
		}
		
		private void Start() {
			// Runs after Awake, so the buttons it wires up have already been looked up.
			ConfiguraAcciones();
		}
		
		private void OnDestroy() {
			Core.OnCambioEnergia -= alCambiarEnergia;
			Core.OnCambioPacks -= alCambiarPacks;
		}
		
		/// <summary>
		/// Escape behaves like the close button. While the popup is visible, the countdown is
		/// refreshed every frame from Core.SegundosRestantesEnergia.
		/// </summary>
		private void Update() {

			// ESC PARA CERRAR
			if (Input.GetKeyDown(KeyCode.Escape) && !animando && visible) {
				SonidosMenu.Boton();
				if (callbackCerrar != null) callbackCerrar();
			}
			
			
			// CONTADOR
			if (visible) bloquesEnergiaContador.ActualizaTiempo(Core.SegundosRestantesEnergia);
		}

		#endregion


		#region MÉTODOS INTERNOS

		private void ConfiguraAcciones() {
			// Core events are subscribed here and removed in OnDestroy.
			Core.OnCambioEnergia += alCambiarEnergia = () => { MueveEnergia(); }; 
			Core.OnCambioPacks += alCambiarPacks = () => { MuevePacks(); }; 

			botonPackPequeno.onClick.AddListener(() => {
				if (callbackBoton != null) callbackBoton(1);
			});
			botonPackGrande.onClick.AddListener(() => {
				if (callbackBoton != null) callbackBoton(5);
			});
			botonCerrar.onClick.AddListener(() => {
				// Ignored during a tween or while hidden, so a close cannot start on top of a
				// running show or hide.
				if (!animando && visible) {
					SonidosMenu.Boton();
					if (callbackCerrar != null) callbackCerrar();
				}
			});
		}

		/// <summary>
		/// Marks the first LastBloqueEnergiaCual blocks active with no animation. For example, a
		/// value of 3 sets blocks 0 to 2.
		/// </summary>
		private void ActualizaEnergia() {
			for (int i = 0; i < UsuarioLocal.Usuario.LastBloqueEnergiaCual; i++) {
				bloquesEnergia[i].Activo = true;
			}
			
			// The countdown shows only when the bar is not full. A value of 5 hides it.
			bloquesEnergiaContador.Visible = UsuarioLocal.Usuario.LastBloqueEnergiaCual != 5;
			if (bloquesEnergiaContador.Visible) bloquesEnergiaContador.ActualizaTiempo(Core.SegundosRestantesEnergia);
		}

		private void ActualizaPacks() {
			// Counts of 10 or more are shown as "9+". For example, 12 displays "9+" and 7 displays
			// "7".
			textoNumPacksPequenos.text = UsuarioLocal.Usuario.PacksPequenos < 10 ? UsuarioLocal.Usuario.PacksPequenos.ToString() : "9+";
			textoNumPacksGrandes.text = UsuarioLocal.Usuario.PacksGrandes < 10 ? UsuarioLocal.Usuario.PacksGrandes.ToString() : "9+";
		}

		/// <summary>
		/// Animates only the blocks whose state differs from the new count. For example, going from
		/// 5 to 4 finds block 4 active with 4 &gt;= 4, so it hides that block and shows the
		/// countdown.
		/// </summary>
		private void MueveEnergia() {
			for (int i = 0; i < bloquesEnergia.Length; i++) {
				if (!bloquesEnergia[i].Activo && i < UsuarioLocal.Usuario.LastBloqueEnergiaCual) {
					bloquesEnergia[i].Muestra();
					// Filling the fifth block means the bar is full, so the countdown is hidden.
					if (i == 4) bloquesEnergiaContador.Oculta();
				}
				if (bloquesEnergia[i].Activo && i >= UsuarioLocal.Usuario.LastBloqueEnergiaCual) {
					bloquesEnergia[i].Oculta();
					if (i == 4) bloquesEnergiaContador.Muestra();
				}
			}
		}
		
		private void MuevePacks() {
			textoNumPacksPequenos.text = UsuarioLocal.Usuario.PacksPequenos < 10 ? UsuarioLocal.Usuario.PacksPequenos.ToString() : "9+"; 
			textoNumPacksGrandes.text = UsuarioLocal.Usuario.PacksGrandes < 10 ? UsuarioLocal.Usuario.PacksGrandes.ToString() : "9+"; 
		}

		#endregion
		
		
		#region API
		
		public void Muestra() { Muestra(null); }
		
		/// <summary>
		/// A call during a tween is dropped along with its callback. Content is refreshed before
		/// the tween so the panel grows with current values.
		/// </summary>
		public void Muestra(Action callback) {
			
			if (animando) return;
			animando = true;
			callbackMuestra = callback;
			
			ActualizaPacks();
			ActualizaEnergia();
			
			// The tween calls MueveUpdate and MuestraComplete by name, so those method names must
			// stay as they are. ignoretimescale lets the popup open while the time scale is zero.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", Config.tiempoVentanaEmergenteMuestra, "ignoretimescale", true, "easetype", "easeOutElastic", "onupdate", "MueveUpdate", "oncomplete", "MuestraComplete"));
		}
		
		/// <summary>
		/// Called by the show tween once it finishes. It clears animando and enables closing.
		/// </summary>
		public void MuestraComplete() {
			animando = false;
			visible = true;
			if (callbackMuestra != null) callbackMuestra();
		}

		public void Oculta() { Oculta(null); }
		
		/// <summary>
		/// visible is cleared before the tween starts, so Escape and the close button stop
		/// responding at once.
		/// </summary>
		public void Oculta(Action callback) {
			if (animando) return;
			animando = true;
			visible = false;
			callbackOculta = callback;
			
			// Like the show tween, "ignoretimescale" lets the hide run while the time scale is zero.
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", Config.tiempoVentanaEmergenteOculta, "ignoretimescale", true, "easetype", "easeOutCirc", "onupdate", "MueveUpdate", "oncomplete", "OcultaComplete"));
		}
		
		public void OcultaComplete() {
			animando = false;
			if (callbackOculta != null) callbackOculta();
		}
		
		/// <summary>
		/// Scales x and y together and keeps z at 1.
		/// </summary>
		private void MueveUpdate(float paso) {
			rectTranform.localScale = new Vector3(paso, paso, 1f);
		}
		
		#endregion
		
		
		#region GETTERS

		/// <summary>
		/// Both Escape and the close button invoke this callback. Hiding the popup is left to
		/// whoever sets it.
		/// </summary>
		public Action OnCerrar {
			get { return callbackCerrar; } 
			set { callbackCerrar = value; }
		}
		public Action<int> OnBoton  { set { callbackBoton = value; } }
		#endregion

	}

}
