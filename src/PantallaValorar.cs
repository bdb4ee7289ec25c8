/*
 * Drives a modal rating dialog made of a dark backdrop and a box holding a title, two texts, an
 * opinion input and two buttons, all animated with iTween value tweens. CambiaEstado walks a
 * one-way chain of screens (initial question, dislike intro, questionnaire, thanks), hiding parts,
 * swapping their texts and button listeners, then showing them again. Muestra and Oculta pop the
 * whole box in and out, and hiding rebuilds the initial screen. The shared animando flag blocks
 * screen changes, show and hide, and the closing clicks while a transition runs. The chosen
 * outcome reaches the caller as a Resultado through OnFinal.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace CyvaRex.SportsParty {
	public class PantallaValorar : MonoBehaviour {

		/// <summary>
		/// Screens in the order CambiaEstado visits them; OCULTO is only the resting value before
		/// the initial screen is built.
		/// </summary>
		public enum Estado {
			OCULTO = 0,
			PANTALLA_INICIAL,
			NO_GUSTA_INTRO,
			NO_GUSTA_CUESTIONARIO,
			NO_GUSTA_FINAL
		};
		/// <summary>
		/// Outcome passed to the OnFinal callback, one per button that ends the flow: yes on the
		/// first screen, the left button on the intro, cancel on the questionnaire and continue on
		/// the thanks screen.
		/// </summary>
		public enum Resultado {
			SI_GUSTA = 0,
			NO_GUSTA_NO_EXPLICACION,
			NO_GUSTA_CANCELAR,
			ENVIADO
		};

		/// <summary>
		/// One completion callback per element and direction, read back by that tween's Complete
		/// method, so different elements can animate at once, but restarting the same animation
		/// before it ends replaces the pending callback.
		/// </summary>
		private Action callbackMuestra;
		private Action callbackOculta;
		private Action callbackMuestraBotonDerecha;
		private Action callbackOcultaBotonDerecha;
		private Action callbackMuestraBotonIzquierda;
		private Action callbackOcultaBotonIzquierda;
		private Action callbackMuestraTitulo;
		private Action callbackOcultaTitulo;
		private Action callbackMuestraTextoPrincipal;
		private Action callbackOcultaTextoPrincipal;
		private Action callbackMuestraTextoOpinion;
		private Action callbackOcultaTextoOpinion;
		private Action callbackMuestraInputOpinion;
		private Action callbackOcultaInputOpinion;
		/// <summary>
		/// Stays null until OnFinal is set; while it is null the closing buttons do nothing.
		/// </summary>
		private Action<Resultado> callbackFinal;

		private FondoNegro fondoNegro;
		private RectTransform cuadroValorar;
		private Text tituloCuadro;
		private Text textoPrincipal;
		private Text textoOpinion;
		private RectTransform textoOpinionInput;
		private Button botonDerecha;
		private Text botonDerechaTexto;
		private RectTransform botonDerechaRectTransform;
		private Button botonIzquierda;
		private Text botonIzquierdaTexto;
		private RectTransform botonIzquierdaRectTransform;

		/// <summary>
		/// Current screen; each CambiaEstado branch checks it so a transition only runs from its
		/// single predecessor.
		/// </summary>
		private Estado estado;
		/// <summary>
		/// True while a show, hide or screen transition runs; cleared by the completion callback
		/// that ends it.
		/// </summary>
		private bool animando;

		public Estado modoDestino;
		public bool modoDestinoCambia;

		[Space]
		public bool muestra;
		public bool oculta;

		/// <summary>
		/// Write-only; the dialog never reads back who listens, it just invokes the stored
		/// delegate.
		/// </summary>
		public Action<Resultado> OnFinal {
			set { this.callbackFinal = value; }
		}

		/// <summary>
		/// Looks up the Text child named Texto under the opinion input on every get and set.
		/// </summary>
		public string OpinionTexto {
			get { return textoOpinionInput.transform.Find("Texto").GetComponent<Text>().text; }
			set { textoOpinionInput.transform.Find("Texto").GetComponent<Text>().text = value; }
		}

		/// <summary>
		/// Resolves every UI piece by child name; if a child is renamed in the hierarchy, Find
		/// returns null and the chained GetComponent throws.
		/// </summary>
		private void Awake() {
			this.fondoNegro = this.transform.Find("Fondo Negro").GetComponent<FondoNegro>();
			this.cuadroValorar = this.transform.Find("Cuadro Valorar").GetComponent<RectTransform>();
			this.tituloCuadro = this.cuadroValorar.transform.Find("Titulo").GetComponent<Text>();
			this.textoPrincipal = this.cuadroValorar.transform.Find("Texto Principal").GetComponent<Text>();
			this.textoOpinion = this.cuadroValorar.transform.Find("Texto Opinion").GetComponent<Text>();
			this.textoOpinionInput = this.cuadroValorar.transform.Find("Texto Opinion Input").GetComponent<RectTransform>();
			this.botonDerecha = this.cuadroValorar.transform.Find("Boton Derecho").GetComponent<Button>();
			this.botonDerechaTexto = this.botonDerecha.transform.Find("Texto").GetComponent<Text>();
			this.botonDerechaRectTransform = this.botonDerecha.GetComponent<RectTransform>();
			this.botonIzquierda = this.cuadroValorar.transform.Find("Boton Izquierdo").GetComponent<Button>();
			this.botonIzquierdaTexto = this.botonIzquierda.transform.Find("Texto").GetComponent<Text>();
			this.botonIzquierdaRectTransform = this.botonIzquierda.GetComponent<RectTransform>();
		}

		/// <summary>
		/// Starts hidden and inactive, then builds the initial screen at once so the first Muestra
		/// opens with its texts and listeners set.
		/// </summary>
		private void Start() {
			this.estado = Estado.OCULTO;

			this.fondoNegro.Visible = false;
			this.cuadroValorar.localScale = new Vector3(0, 0, 1);
			this.fondoNegro.gameObject.SetActive(false);
			this.cuadroValorar.gameObject.SetActive(false);

			CambiaEstado(Estado.PANTALLA_INICIAL);
		}

		// Update is called once per frame
		private void Update() {
			// The flag is cleared before the call, so one toggle gives exactly one call even if
			// Muestra is refused because animando is set.
			if (this.muestra) {
				this.muestra = false;
				Muestra(null);
			}

			if (this.oculta) {
				this.oculta = false;
				Oculta(null);
			}
		}

		/// <summary>
		/// Each branch needs both the requested target and its one predecessor state, so a request
		/// that skips a step, goes backwards or comes while animando is set falls through every
		/// branch and does nothing.
		/// </summary>
		private void CambiaEstado(Estado estadoDestino) {
			// OJO: SIEMPRE comprobar CUAL ES EL ESTADO ACTUAL --ANTES-- de cambiar a otro modo

			if (estadoDestino == Estado.PANTALLA_INICIAL && this.estado == Estado.OCULTO && !this.animando) {
				this.animando = true;
			
				// The initial screen is built instantly: title and main text opaque, opinion label
				// transparent, input shrunk and inactive, both buttons at full scale, undoing
				// whatever a later screen left.
				this.tituloCuadro.color = new Color(this.tituloCuadro.color.r, this.tituloCuadro.color.g, this.tituloCuadro.color.b, 1);
				this.textoPrincipal.color = new Color(this.textoPrincipal.color.r, this.textoPrincipal.color.g, this.textoPrincipal.color.b, 1);
				this.textoOpinion.color = new Color(this.textoOpinion.color.r, this.textoOpinion.color.g, this.textoOpinion.color.b, 0);

				this.textoOpinionInput.localScale = new Vector3(0, 0, 1);
				this.textoOpinionInput.gameObject.SetActive(false);

				this.botonIzquierdaRectTransform.localScale = new Vector3(1, 1, 1);
				this.botonDerechaRectTransform.localScale = new Vector3(1, 1, 1);

				this.tituloCuadro.text = "Valora nuestra App";
				this.textoPrincipal.text = "¿Te gusta CyvaRex Sports Party?";			

				this.botonIzquierdaTexto.text = "Pues no";
				this.botonDerechaTexto.text = "¡Sí, mucho!";

				this.botonIzquierda.onClick.RemoveAllListeners();
				this.botonIzquierda.onClick.AddListener(() => { this.CambiaEstado(Estado.NO_GUSTA_INTRO); });

				this.botonDerecha.onClick.RemoveAllListeners();
				// The yes button reports SI_GUSTA instead of changing screen; the animando check
				// drops clicks made during a transition.
				this.botonDerecha.onClick.AddListener(() => { if (this.callbackFinal != null && !this.animando) this.callbackFinal.Invoke(Resultado.SI_GUSTA); });

				// Set synchronously because this branch starts no tweens, so animando is false
				// again within the same call.
				this.estado = Estado.PANTALLA_INICIAL;
				this.animando = false;
			}

			if (estadoDestino == Estado.NO_GUSTA_INTRO && this.estado == Estado.PANTALLA_INICIAL && !this.animando) {
				// Four chains start in parallel, each hiding one element, swapping its content in
				// the completion callback and showing it again; only the right button's chain
				// writes the new estado and clears animando, so the screen counts as reached when
				// that button is back at full size.
				this.animando = true;

				OcultaTituloPrincipal(() => {
					this.tituloCuadro.text = "Ayúdanos a mejorar";
					MuestraTituloPrincipal(null);
				});
				OcultaTextoPrincipal(() => {
					this.textoPrincipal.text = "¡Vaya!\n\nSentimos que no te guste CyvaRex Sports Party.\nNos importa mucho tu opinión.\nEscríbenos para explicarnos que es lo que te gustaría mejorar o cambiar";
					MuestraTextoPrincipal(null);
				});
				OcultaBotonIzquierda(() => {
					this.botonIzquierdaTexto.text = "Ahora no";
					// Listeners are swapped while the button sits at scale 0, and
					// RemoveAllListeners drops the previous screen's handler so one click does not
					// run two steps.
					this.botonIzquierda.onClick.RemoveAllListeners();
					this.botonIzquierda.onClick.AddListener(() => { if (this.callbackFinal != null && !this.animando) this.callbackFinal.Invoke(Resultado.NO_GUSTA_NO_EXPLICACION); });					
					MuestraBotonIzquierda(null);
				});
				OcultaBotonDerecha(() => {
					this.botonDerechaTexto.text = "¡Vale!";
					this.botonDerecha.onClick.RemoveAllListeners();
					this.botonDerecha.onClick.AddListener(() => { this.CambiaEstado(Estado.NO_GUSTA_CUESTIONARIO); });
					MuestraBotonDerecha(() => {						
						this.estado = Estado.NO_GUSTA_INTRO;

						this.animando = false;
					});
				});
			}

			// The main text fades out for 0.3 s, then the opinion label fades in while the input
			// grows over 0.5 s; that 0.8 s chain outlasts the 0.6 s right-button chain that ends
			// the transition.
			if (estadoDestino == Estado.NO_GUSTA_CUESTIONARIO && this.estado == Estado.NO_GUSTA_INTRO && !this.animando) {
				this.animando = true;

				OcultaTextoPrincipal(() => {
					MuestraTextoOpinion(null);
					MuestraInputOpinion(null);
				});
				OcultaBotonIzquierda(() => {
					this.botonIzquierdaTexto.text = "Cancelar";
					this.botonIzquierda.onClick.RemoveAllListeners();
					this.botonIzquierda.onClick.AddListener(() => { if (this.callbackFinal != null && !this.animando) this.callbackFinal.Invoke(Resultado.NO_GUSTA_CANCELAR); });
					MuestraBotonIzquierda(null);
				});
				OcultaBotonDerecha(() => {
					this.botonDerechaTexto.text = "Enviar";
					this.botonDerecha.onClick.RemoveAllListeners();
					this.botonDerecha.onClick.AddListener(() => { this.CambiaEstado(Estado.NO_GUSTA_FINAL); });
					MuestraBotonDerecha(() => {						
						this.estado = Estado.NO_GUSTA_CUESTIONARIO;

						this.animando = false;
					});
				});
			}

			// The thanks message reuses textoPrincipal once the opinion label has faded; the left
			// button is hidden and stripped of listeners without being shown again, leaving
			// Continuar as the only action.
			if (estadoDestino == Estado.NO_GUSTA_FINAL && this.estado == Estado.NO_GUSTA_CUESTIONARIO && !this.animando) {
				this.animando = true;

				OcultaTituloPrincipal(() => {
					this.tituloCuadro.text = "¡Gracias por tu tiempo!";
					MuestraTituloPrincipal(null);
				});
				OcultaTextoOpinion(() => {
					this.textoPrincipal.text = "¡Nos leeremos tu opinión con mucho interés para así poder mejorar CyvaRex Sports Party entre todos!";
					MuestraTextoPrincipal(null);
				});
				OcultaInputOpinion(null);
				OcultaBotonIzquierda(() => {
					this.botonIzquierda.onClick.RemoveAllListeners();
				});
				OcultaBotonDerecha(() => {
					this.botonDerechaTexto.text = "Continuar";
					this.botonDerecha.onClick.RemoveAllListeners();
					this.botonDerecha.onClick.AddListener(() => { if (this.callbackFinal != null && !this.animando) this.callbackFinal.Invoke(Resultado.ENVIADO); });
					MuestraBotonDerecha(() => {						
						this.estado = Estado.NO_GUSTA_FINAL;

						this.animando = false;
					});
				});
			}
		}

		// Muestra + Oculta
		//----------------------------------
		public void Muestra(Action callback) {
			// Refused while animando is set, and then the given callback is not stored or invoked.
			if (!this.animando) {
				this.animando = true;

				this.callbackMuestra = callback;

				// Both objects are activated and the box reset to scale 0 so it always grows from
				// nothing.
				this.fondoNegro.gameObject.SetActive(true);
				this.cuadroValorar.gameObject.SetActive(true);
				this.cuadroValorar.localScale = new Vector3(0, 0, 1);
				this.fondoNegro.Muestra(0.3f);

				// iTween samples 0 to 1 over 0.5 s with a bounce ease and sends each sample to
				// MuestraUpdate and the end to MuestraComplete on this GameObject by method name,
				// so renaming those methods breaks the animation without a compile error;
				// ignoretimescale keeps it running while Time.timeScale is 0.
				iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraUpdate", "oncomplete", "MuestraComplete"));
			}
		}
		private void MuestraUpdate(float paso) {
			this.cuadroValorar.localScale = new Vector3(paso, paso, 1);
		}
		/// <summary>
		/// Pins the scale to exactly 1 and clears animando before the caller's callback, so that
		/// callback may start another transition.
		/// </summary>
		private void MuestraComplete() {
			this.cuadroValorar.localScale = new Vector3(1, 1, 1);

			this.animando = false;

			if (this.callbackMuestra != null) {
				this.callbackMuestra.Invoke();
			}
		}

		/// <summary>
		/// Shrinks the box from 1 to 0 in 0.3 s with a non-bouncing ease while the backdrop fades;
		/// refused while animando is set.
		/// </summary>
		public void Oculta(Action callback) {
			if (!this.animando) {
				this.animando = true;

				this.callbackOculta = callback;

				this.fondoNegro.Oculta(0.3f);
				iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "OcultaUpdate", "oncomplete", "OcultaComplete"));
			}
		}
		private void OcultaUpdate(float paso) {
			this.cuadroValorar.localScale = new Vector3(paso, paso, 1);
		}
		private void OcultaComplete() {
			this.cuadroValorar.localScale = new Vector3(0, 0, 1);

			this.fondoNegro.gameObject.SetActive(false);
			this.cuadroValorar.gameObject.SetActive(false);

			// animando must be false before CambiaEstado, whose initial-screen branch requires it,
			// and estado must be OCULTO for that branch to match.
			this.animando = false;

			// Back to the first screen, so the next Muestra opens on it with its own texts and
			// listeners.
			this.estado = Estado.OCULTO;
			CambiaEstado(Estado.PANTALLA_INICIAL);

			// Runs after the reset, so the caller sees the dialog hidden and already on its first
			// screen.
			if (this.callbackOculta != null) {
				this.callbackOculta.Invoke();
			}
		}

		// Boton Derecha
		//----------------------------------
		private void MuestraBotonDerecha(Action callback) {
			this.callbackMuestraBotonDerecha = callback;

			// Every element helper below follows this pattern: store the callback, tween a value
			// for 0.3 s (0.5 s for the input), write each sample to one property in the Update
			// method and run the stored callback in the Complete method.
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraBotonDerechaUpdate", "oncomplete", "MuestraBotonDerechaComplete"));
		}
		private void MuestraBotonDerechaUpdate(float paso) {
			// Buttons and the input animate localScale; the title and texts animate only color
			// alpha.
			this.botonDerechaRectTransform.localScale = new Vector3(paso, paso, 1);
		}
		private void MuestraBotonDerechaComplete() {
			if (this.callbackMuestraBotonDerecha != null) {
				this.callbackMuestraBotonDerecha.Invoke();
			}
		}

		private void OcultaBotonDerecha(Action callback) {
			this.callbackOcultaBotonDerecha = callback;

			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "OcultaBotonDerechaUpdate", "oncomplete", "OcultaBotonDerechaComplete"));
		}
		private void OcultaBotonDerechaUpdate(float paso) {
			this.botonDerechaRectTransform.localScale = new Vector3(paso, paso, 1);
		}
		private void OcultaBotonDerechaComplete() {
			if (this.callbackOcultaBotonDerecha != null) {
				this.callbackOcultaBotonDerecha.Invoke();
			}
		}


		// Boton Izquierda
		//----------------------------------
		private void MuestraBotonIzquierda(Action callback) {
			this.callbackMuestraBotonIzquierda = callback;

			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraBotonIzquierdaUpdate", "oncomplete", "MuestraBotonIzquierdaComplete"));
		}
		private void MuestraBotonIzquierdaUpdate(float paso) {
			this.botonIzquierdaRectTransform.localScale = new Vector3(paso, paso, 1);
		}
		private void MuestraBotonIzquierdaComplete() {
			if (this.callbackMuestraBotonIzquierda != null) {
				this.callbackMuestraBotonIzquierda.Invoke();
			}
		}

		private void OcultaBotonIzquierda(Action callback) {
			this.callbackOcultaBotonIzquierda = callback;

			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "OcultaBotonIzquierdaUpdate", "oncomplete", "OcultaBotonIzquierdaComplete"));
		}
		private void OcultaBotonIzquierdaUpdate(float paso) {
			this.botonIzquierdaRectTransform.localScale = new Vector3(paso, paso, 1);
		}
		private void OcultaBotonIzquierdaComplete() {
			if (this.callbackOcultaBotonIzquierda != null) {
				this.callbackOcultaBotonIzquierda.Invoke();
			}
		}


		// Titulo cuadro
		//----------------------------------
		private void MuestraTituloPrincipal(Action callback) {
			this.callbackMuestraTitulo = callback;

			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraTituloPrincipalUpdate", "oncomplete", "MuestraTituloPrincipalComplete"));
		}
		private void MuestraTituloPrincipalUpdate(float paso) {
			// Keeps the current RGB and replaces only alpha with the step, so a color set in the
			// editor survives the fade.
			this.tituloCuadro.color = new Color(this.tituloCuadro.color.r, this.tituloCuadro.color.g, this.tituloCuadro.color.b, paso);
		}
		private void MuestraTituloPrincipalComplete() {
			if (this.callbackMuestraTitulo != null) {
				this.callbackMuestraTitulo.Invoke();
			}
		}

		private void OcultaTituloPrincipal(Action callback) {
			this.callbackOcultaTitulo = callback;

			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "OcultaTituloPrincipalUpdate", "oncomplete", "OcultaTituloPrincipalComplete"));
		}
		private void OcultaTituloPrincipalUpdate(float paso) {
			this.tituloCuadro.color = new Color(this.tituloCuadro.color.r, this.tituloCuadro.color.g, this.tituloCuadro.color.b, paso);
		}
		private void OcultaTituloPrincipalComplete() {
			if (this.callbackOcultaTitulo != null) {
				this.callbackOcultaTitulo.Invoke();
			}
		}

		// Texto principal
		//----------------------------------
		private void MuestraTextoPrincipal(Action callback) {
			this.callbackMuestraTextoPrincipal = callback;

			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraTextoPrincipalUpdate", "oncomplete", "MuestraTextoPrincipalComplete"));
		}
		private void MuestraTextoPrincipalUpdate(float paso) {
			this.textoPrincipal.color = new Color(this.textoPrincipal.color.r, this.textoPrincipal.color.g, this.textoPrincipal.color.b, paso);
		}
		private void MuestraTextoPrincipalComplete() {
			if (this.callbackMuestraTextoPrincipal != null) {
				this.callbackMuestraTextoPrincipal.Invoke();
			}
		}

		private void OcultaTextoPrincipal(Action callback) {
			this.callbackOcultaTextoPrincipal = callback;

			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "OcultaTextoPrincipalUpdate", "oncomplete", "OcultaTextoPrincipalComplete"));
		}
		private void OcultaTextoPrincipalUpdate(float paso) {
			this.textoPrincipal.color = new Color(this.textoPrincipal.color.r, this.textoPrincipal.color.g, this.textoPrincipal.color.b, paso);
		}
		private void OcultaTextoPrincipalComplete() {
			if (this.callbackOcultaTextoPrincipal != null) {
				this.callbackOcultaTextoPrincipal.Invoke();
			}
		}

		// Texto Opinion
		//----------------------------------
		private void MuestraTextoOpinion(Action callback) {
			this.callbackMuestraTextoOpinion = callback;

			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraTextoOpinionUpdate", "oncomplete", "MuestraTextoOpinionComplete"));
		}
		private void MuestraTextoOpinionUpdate(float paso) {
			this.textoOpinion.color = new Color(this.textoOpinion.color.r, this.textoOpinion.color.g, this.textoOpinion.color.b, paso);
		}
		private void MuestraTextoOpinionComplete() {
			if (this.callbackMuestraTextoOpinion != null) {
				this.callbackMuestraTextoOpinion.Invoke();
			}
		}

		private void OcultaTextoOpinion(Action callback) {
			this.callbackOcultaTextoOpinion = callback;

			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "OcultaTextoOpinionUpdate", "oncomplete", "OcultaTextoOpinionComplete"));
		}
		private void OcultaTextoOpinionUpdate(float paso) {
			this.textoOpinion.color = new Color(this.textoOpinion.color.r, this.textoOpinion.color.g, this.textoOpinion.color.b, paso);
		}
		private void OcultaTextoOpinionComplete() {
			if (this.callbackOcultaTextoOpinion != null) {
				this.callbackOcultaTextoOpinion.Invoke();
			}
		}

		// Input Opinion
		//----------------------------------
		private void MuestraInputOpinion(Action callback) {
			// Activated and shrunk to 0 first so the grow starts from nothing rather than from its
			// previous size.
			this.textoOpinionInput.gameObject.SetActive(true);
			this.textoOpinionInput.localScale = new Vector3(0, 0, 1);
			this.callbackMuestraInputOpinion = callback;

			this.fondoNegro.Muestra(0.3f);
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "MuestraInputOpinionUpdate", "oncomplete", "MuestraInputOpinionComplete"));
		}
		private void MuestraInputOpinionUpdate(float paso) {
			this.textoOpinionInput.localScale = new Vector3(paso, paso, 1);
		}
		private void MuestraInputOpinionComplete() {
			if (this.callbackMuestraInputOpinion != null) {
				this.callbackMuestraInputOpinion.Invoke();
			}
		}

		private void OcultaInputOpinion(Action callback) {
			this.callbackOcultaInputOpinion = callback;

			this.fondoNegro.Muestra(0.3f);
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "OcultaInputOpinionUpdate", "oncomplete", "OcultaInputOpinionComplete"));
		}
		private void OcultaInputOpinionUpdate(float paso) {
			this.textoOpinionInput.localScale = new Vector3(paso, paso, 1);
		}
		/// <summary>
		/// Unlike the text and button helpers, this one also deactivates its element after pinning
		/// the scale to 0.
		/// </summary>
		private void OcultaInputOpinionComplete() {
			this.textoOpinionInput.localScale = new Vector3(0, 0, 1);
			this.textoOpinionInput.gameObject.SetActive(false);

			if (this.callbackOcultaInputOpinion != null) {
				this.callbackOcultaInputOpinion.Invoke();
			}
		}
	}
}
