/*
 * Drives one collapsible login-screen panel whose kind is chosen by tipoPanel. Awake looks up the
 * child objects for that kind, then Muestra and Oculta tween the container's height between 0 and
 * alturaContenedor while GiraFlecha turns the header arrow. iTween calls the update and complete
 * methods by name on every step, so those names must match the strings passed in the hashes.
 * animando blocks new show or hide requests until the running one completes, and the callbacks set
 * through the public properties are read only when a button is clicked or an animation ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
	public class PantallaEntradaPanelDesplegable : MonoBehaviour
	{
		public enum Tipo {ENTRAR, NUEVO_USUARIO, INVITADO};

		public Tipo tipoPanel;

		Action callbackClick;
		Action callbackAccion;
		Action callbackCerrar;
		Action callbackRecuperar;

		Action callbackMuestra;
		Action callbackOculta;

		bool desplegado = false;
		bool animando = false;
		bool girandoFlecha;

		/// <summary>
		/// Full container height in UI units for this panel kind, set in Awake: 220 for ENTRAR, 300
		/// for NUEVO_USUARIO and 0 for INVITADO.
		/// </summary>
		float alturaContenedor;

		Button botonPanel;
		RectTransform imagenFlecha;
		Button botonAccion;
		Button botonCerrar;
		RectTransform panelContenedor;

		InputTexto inputNombreUsuario;
		InputTexto inputPassword;
		InputTexto inputPasswordRepetido;
		Interruptor inputCondiciones;

		//---
		void Awake()
		{
			botonPanel = transform.Find("Boton").GetComponent<Button>();
			imagenFlecha = botonPanel.transform.Find("Flecha").GetComponent<RectTransform>();

			// INVITADO panels never look up a container, so panelContenedor stays null for them,
			// and the Desplegado setter skips its resize when it is null.
			if (tipoPanel != Tipo.INVITADO) panelContenedor = transform.Find("Contenedor").GetComponent<RectTransform>();

			if (tipoPanel == Tipo.ENTRAR)
			{
				botonAccion = transform.Find("Contenedor/Boton Entrar").GetComponent<Button>();
				inputNombreUsuario = transform.Find("Contenedor/Nombre Usuario").GetComponent<InputTexto>();
				inputPassword = transform.Find("Contenedor/Password").GetComponent<InputTexto>();
				alturaContenedor = 220;
			}

			if (tipoPanel == Tipo.NUEVO_USUARIO)
			{
				botonAccion = transform.Find("Contenedor/Boton Registrar").GetComponent<Button>();
				botonCerrar = transform.Find("Boton Cerrar").GetComponent<Button>();
				inputNombreUsuario = transform.Find("Contenedor/Nombre Usuario").GetComponent<InputTexto>();
				inputPassword = transform.Find("Contenedor/Password").GetComponent<InputTexto>();
				inputPasswordRepetido = transform.Find("Contenedor/Password Repetir").GetComponent<InputTexto>();
				inputCondiciones = transform.Find("Contenedor/Boton Condiciones").GetComponent<Interruptor>();

				alturaContenedor = 300;
			}

			if (tipoPanel == Tipo.INVITADO)
			{
				alturaContenedor = 0;
			}
		}

		//---
		void Start()
		{
			ConfiguraAcciones();
		}

		void ConfiguraAcciones()
		{
			girandoFlecha = false;

			// Each listener reads the callback field at click time, so Click, Accion and Cerrar
			// can be assigned after Start and still take effect. Buttons this panel kind never
			// looked up stay null and get no listener.
			if (botonPanel != null) botonPanel.onClick.AddListener(() => {if (callbackClick != null) callbackClick();});
			if (botonAccion != null) botonAccion.onClick.AddListener(() => {if (callbackAccion != null) callbackAccion();});
			if (botonCerrar != null) botonCerrar.onClick.AddListener(() => {if (callbackCerrar != null) callbackCerrar();});
		}

		//---
		public void Muestra()
		{
			Muestra(null);
		}

		public void Muestra(Action callback)
		{
			// A call made while a show or hide tween is running is ignored, along with its
			// callback.
			if (!animando)
			{
				callbackMuestra = callback;

				animando = true;

				GiraFlecha(true);
					
				// Tweens a value from 0 to 1, calling MuestraUpdate with each step and
				// MuestraComplete at the end.
				iTween.ValueTo
				(
					this.gameObject,
					iTween.Hash
					(
						"from", 0f,
						"to", 1f,
						"time", Config.tiempoEntradaAnimaciones,
						"ignoretimescale", true,
						"easetype", Config.easeEntradaAnimacion,
						"onupdate", "MuestraUpdate",
						"oncomplete", "MuestraComplete"
					)
				);
			}
		}

		void MuestraUpdate(float paso)
		{
			// Width stays at 320 while height follows the step; for ENTRAR, a step of 0.5 gives
			// 220 * 0.5 = 110.
			panelContenedor.sizeDelta = new Vector2(320, alturaContenedor * paso);
		}

		void MuestraComplete()
		{
			desplegado = true;

			animando = false;

			// Deactivating and then reactivating the container makes Unity run OnDisable and
			// OnEnable on it and its children once the final size is set.
			panelContenedor.gameObject.SetActive(false);
			panelContenedor.gameObject.SetActive(true);

			// Taken before it runs, so Desplegado, which also ends here, does not run it again.
			Action callback = callbackMuestra;
			callbackMuestra = null;
			if (callback != null) callback();
		}
			
		//---
		public void Oculta()
		{
			Oculta(null);
		}

		public void Oculta(Action callback)
		{
			if (!animando)
			{
				callbackOculta = callback;

				animando = true;

				// Muestra sets desplegado only when its tween ends, but hiding clears it at once,
				// so Desplegado reads false for the whole closing animation.
				desplegado = false;

				GiraFlecha(false);

				iTween.ValueTo
				(
					this.gameObject,
					iTween.Hash
					(
						"from", 1f,
						"to", 0f,
						"time", Config.tiempoEntradaAnimaciones,
						"ignoretimescale", true,
						"easetype", Config.easeEntradaAnimacion,
						"onupdate", "OcultaUpdate",
						"oncomplete", "OcultaComplete"
					)
				);
			}
		}

		void OcultaUpdate(float paso)
		{
			panelContenedor.sizeDelta = new Vector2(320, alturaContenedor * paso);
		}

		void OcultaComplete()
		{
			animando = false;

			panelContenedor.gameObject.SetActive(false);
			panelContenedor.gameObject.SetActive(true);

			Action callback = callbackOculta;
			callbackOculta = null;
			if (callback != null) callback();
		}

		//---
		void GiraFlecha(bool sentido)
		{
			// Only one arrow tween runs at a time; a request made while one is running is dropped,
			// and the arrow stays where that tween ends.
			if (!girandoFlecha)
			{
				girandoFlecha = true;

				iTween.ValueTo
				(
					this.gameObject,
					iTween.Hash
					(
						"from", sentido ? 0f : 1f,
						"to", sentido ? 1f : 0f,
						"time", Config.tiempoEntradaAnimacionesFlecha,
						"ignoretimescale", true,
						"easetype", Config.easeEntradaGiroFlecha,
						"onupdate", "GiraFlechaUpdate",
						"oncomplete", "GiraFlechaComplete"
					)
				);
			}
		}

		void GiraFlechaUpdate(float paso)
		{
			// Step 0 points the arrow at 0 degrees and step 1 at -90 degrees around Z.
			imagenFlecha.localEulerAngles = new Vector3(0, 0, paso * -90f);
		}

		void GiraFlechaComplete()
		{
			if (girandoFlecha)
			{
				girandoFlecha = false;
			}
		}

		//---
		public void ClickRecuperar()
		{
			// Ignored while the panel is animating.
			if (!animando)
			{
				if (callbackRecuperar != null)
				{
					callbackRecuperar();
				}
			}
		}

		//---
		public bool Desplegado
		{
			set
			{
				// Jumps straight to the open or closed state without a tween. It applies the final
				// height and runs the matching Complete method, which also fires and clears any
				// pending show or hide callback.
				desplegado = value;

                if (panelContenedor != null)
                {
                    if (value)
                    {
                        MuestraUpdate(1f);
                        MuestraComplete();
                    }
                    else
                    {
                        OcultaUpdate(0f);
                        OcultaComplete();
                    }
                }
			}

			get{return desplegado;}
		}

		public bool Animando
		{
			set{animando = value;}
			get{return animando;}
		}

		public Action Click
		{
			set{callbackClick = value;}
			get{return callbackClick;}
		}

		public Action Accion
		{
			set{callbackAccion = value;}
			get{return callbackAccion;}
		}

		public Action Cerrar
		{
			set{callbackCerrar = value;}
			get{return callbackCerrar;}
		}

		public Action Recuperar
		{
			set{callbackRecuperar = value;}
			get{return callbackRecuperar;}
		}

		public bool ModoInvitado
		{
			set
			{
				// Guest mode centers the header text (x 0 instead of -15) and hides the arrow and
				// its background. These children are looked up on each set rather than cached in
				// Awake.
				transform.Find("Boton/Texto").GetComponent<RectTransform>().anchoredPosition = new Vector3(value ? 0 : -15, -3);

				transform.Find("Boton/Fondo Flecha").gameObject.SetActive(!value);
				transform.Find("Boton/Flecha").gameObject.SetActive(!value);

				// On NUEVO_USUARIO panels, guest mode also shows the close button and labels the
				// action button "Registrarme" instead of "Entrar".
				if (tipoPanel == Tipo.NUEVO_USUARIO)
				{
					transform.Find("Boton Cerrar").gameObject.SetActive(value);
					transform.Find("Contenedor/Boton Registrar/Texto").GetComponent<Text>().text = value ? "Registrarme" : "Entrar";
				}
			}
		}

		public InputTexto InputNombreUsuario
		{
			get{return inputNombreUsuario;}
		}

		public InputTexto InputPassword
		{
			get{return inputPassword;}
		}

		public InputTexto InputPasswordRepetido
		{
			get{return inputPasswordRepetido;}
		}

		public Interruptor InputCondiciones
		{
			get{return inputCondiciones;}
		}
	}
}
