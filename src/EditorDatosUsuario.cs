/*
 * Drives the user editor screen: a tab bar, an avatar panel and a data panel side by side, and a
 * save button. Muestra resets the panels through Inicializa and slides everything in with an
 * iTween value from 0 to 1 fed to MuevePaso; Oculta runs it back from 1 to 0. Tab changes slide
 * the two panels horizontally through CambiaModo, and ComprobarCampos validates the data panel,
 * shows at most one error bubble and records whether the e-mail or password changed. The animando
 * flag blocks new animations until the matching oncomplete handler clears it, and visible is true
 * only between MuestraComplete and the next Oculta or Inicializa.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CyvaRex.SportsParty;

namespace CyvaRex.SportsParty
{
    public class EditorDatosUsuario : MonoBehaviour
    {
		#region Tabs
		/// <summary>
		/// Shared with EditorDatosTabs, which chooses its sprites and accepts clicks based on these
		/// values.
		/// </summary>
		public enum Tab
		{
			MI_AVATAR,
			MIS_DATOS
		};
        #endregion

		#region Atributos privados
		/// <summary>
		/// Raised when a show, hide or tab slide starts and cleared only in the matching oncomplete
		/// handler.
		/// </summary>
		private bool animando;
		private bool visible;
		private Action callbackMuestra;
		private Action callbackOculta;
		private Action callbackGuardado;
		private RectTransform transformBotonesTabs;
		private RectTransform transformModificarAvatar;
		private RectTransform transformModificarDatos;
		private RectTransform transformBotonGuardar;
		private EditorDatosTabs botonesTabs;
		private EditorDatosModificarAvatar modificarAvatar;
		private EditorDatosModificarDatos modificarDatos;
		private Button botonGuardar;
		/// <summary>
		/// Holds at most one error or promo bubble; each new check, and each show of the promo,
		/// first removes the previous one.
		/// </summary>
		private Bocadillo bocadilloActivo;
		private PuntoBocadillo puntoBocadilloCorreo;
		/// <summary>
		/// Set by ComprobarCampos and exposed through CambioEmail and CambioPassword.
		/// </summary>
		private bool cambioEmail;
		private bool cambioPassword;
		#endregion
		
        #region Ciclo de vida
        void Awake()
        {
            transformBotonesTabs = transform.Find("Botones Tabs").GetComponent<RectTransform>();
			botonesTabs = transformBotonesTabs.GetComponent<EditorDatosTabs>();

			transformModificarAvatar = transform.Find("Modificar Avatar").GetComponent<RectTransform>();
			modificarAvatar = transformModificarAvatar.GetComponent<EditorDatosModificarAvatar>();

			transformModificarDatos = transform.Find("Modificar Datos").GetComponent<RectTransform>();
			modificarDatos = transformModificarDatos.GetComponent<EditorDatosModificarDatos>();
			
			transformBotonGuardar = transform.Find("Boton Guardar").GetComponent<RectTransform>();
			botonGuardar = transformBotonGuardar.GetComponent<Button>();

			// The promo bubble anchor lives under the tab bar, not directly under this object.
			puntoBocadilloCorreo = transformBotonesTabs.Find("Punto Bocadillo").GetComponent<PuntoBocadillo>();
        }

        void Start()
        {
			// Puts the screen in the start layout of the show animation before the buttons are
			// wired; nothing slides in until Muestra is called.
			Inicializa(false);
			ConfiguraAcciones();
        }
		#endregion

		#region Métodos
		/// <summary>
		/// Resets the layout to step 0 of the show animation and picks the starting tab. For
		/// example, with mostrarDatos true the tab bar marks MIS_DATOS, the avatar panel moves to x
		/// = Core.AnchoPantalla and the data panel to x = 0, the same positions CambiaModoUpdate
		/// reaches at paso 1.
		/// </summary>
		private void Inicializa(bool mostrarDatos)
		{
			MuevePaso(0);
			visible = false;
			
			if(mostrarDatos == false)
				botonesTabs.TabActivo = Tab.MI_AVATAR;
			else
				botonesTabs.TabActivo = Tab.MIS_DATOS;
			
			modificarAvatar.SelectorActivo = 1;
			
			transformModificarAvatar.localPosition = new Vector3(mostrarDatos ? Core.AnchoPantalla : 0, transformModificarAvatar.localPosition.y, transformModificarAvatar.localPosition.z);
			transformModificarDatos.localPosition = new Vector3(mostrarDatos ? 0 : Core.AnchoPantalla, transformModificarDatos.localPosition.y, transformModificarDatos.localPosition.z);
			
			// Refilling the fields here means every Muestra discards edits left unsaved from the
			// previous opening.
			modificarDatos.ReseteaCampos();
		}
		
		private void ConfiguraAcciones()
		{
			// Save works only while the editor is shown and idle, and the callback runs only when
			// ComprobarCampos passes; that check has just set CambioEmail and CambioPassword.
			botonGuardar.onClick.AddListener(delegate {
				if (animando == false && visible == true) {
					SonidosMenu.Boton();

					if(ComprobarCampos())
						if(callbackGuardado != null)
							callbackGuardado();
				}
			});
			
			// Leaving the data panel requires its fields to pass ComprobarCampos, so an error
			// keeps the user there with its bubble shown; moving to the data panel needs no check.
			botonesTabs.Click = delegate(Tab tab) {
				if(tab == Tab.MI_AVATAR)
				{
					if(ComprobarCampos())
					{
						botonesTabs.TabActivo = tab;
						CambiaModo(tab);
					} 
				}
				else
				{
					botonesTabs.TabActivo = tab;
					CambiaModo(tab);
				}
			};
		}
		
		private bool ComprobarCampos()
		{
			// Returns true when no error is found. The e-mail block runs only if either e-mail
			// field has text, and the password block runs only if a password field has text and
			// the e-mail block found no error. Each chain stops at its first failure and shows one
			// bubble at that field's anchor.
			bool errorDetectado = false;
			cambioEmail = false;
			cambioPassword = false;
			
			if (bocadilloActivo != null)
			{
				// The earlier bubble is destroyed first, so each check leaves at most one on
				// screen.
				Destroy(bocadilloActivo.gameObject);
				bocadilloActivo = null;
			}
			
			if(!string.IsNullOrEmpty(modificarDatos.Email) || !string.IsNullOrEmpty(modificarDatos.EmailRepetir))
			{
				if(!errorDetectado)
				{
					// Retyping the stored address, even in different case, is not a change and
					// raises no error. Otherwise cambioEmail is set before validation, so it stays
					// true even when the checks below fail.
					if(modificarDatos.Email.ToLower() != UsuarioLocal.Usuario.Email.ToLower())
					{
						errorDetectado = true;
						cambioEmail = true;
						
						if(!UsuarioLocal.ValidaCorreo(modificarDatos.Email))
							bocadilloActivo = Bocadillo.Crea(modificarDatos.puntosBocadillo[0], "La dirección de e-mail no es valida", Bocadillo.Tipo.ERROR, true);
						else if(string.IsNullOrEmpty(modificarDatos.EmailRepetir))
							bocadilloActivo = Bocadillo.Crea(modificarDatos.puntosBocadillo[1], "Repite tu dirección de e-mail", Bocadillo.Tipo.ERROR, true);
						else if(!UsuarioLocal.ValidaCorreo(modificarDatos.EmailRepetir))
							bocadilloActivo = Bocadillo.Crea(modificarDatos.puntosBocadillo[1], "La dirección de e-mail no es valida", Bocadillo.Tipo.ERROR, true);
						else if(!modificarDatos.Email.ToLower().Equals(modificarDatos.EmailRepetir.ToLower()))
							bocadilloActivo = Bocadillo.Crea(modificarDatos.puntosBocadillo[1], "Las direcciones de e-mail no son iguales", Bocadillo.Tipo.ERROR, true);
						else
							errorDetectado = false;
					}
				}
			}

			if(!string.IsNullOrEmpty(modificarDatos.PasswordAntiguo) || !string.IsNullOrEmpty(modificarDatos.PasswordNuevo) || !string.IsNullOrEmpty(modificarDatos.PasswordNuevoRepetir))
			{
				if(!errorDetectado)
				{
					errorDetectado = true;
					cambioPassword = true;
					
					// The current password goes through the same ValidaPassword check as the new
					// one. The new password is then checked for length, simplicity and other
					// validity, in that order, and its repeat must match exactly,
					// case-sensitively, unlike the e-mail.
					if(UsuarioLocal.ValidaPassword(modificarDatos.PasswordAntiguo) != UsuarioLocal.ErrorPassword.PASSWORD_CORRECTO)
						bocadilloActivo = Bocadillo.Crea(modificarDatos.puntosBocadillo[2], "La contraseña antigua no es valida", Bocadillo.Tipo.ERROR, true);
					else if(string.IsNullOrEmpty(modificarDatos.PasswordNuevo))
						bocadilloActivo = Bocadillo.Crea(modificarDatos.puntosBocadillo[3], "Introduce tu nueva contraseña", Bocadillo.Tipo.ERROR, true);
					else if(UsuarioLocal.ValidaPassword(modificarDatos.PasswordNuevo) == UsuarioLocal.ErrorPassword.LONGITUD_MAXIMA || UsuarioLocal.ValidaPassword(modificarDatos.PasswordNuevo) == UsuarioLocal.ErrorPassword.LONGITUD_MINIMA)
						bocadilloActivo = Bocadillo.Crea(modificarDatos.puntosBocadillo[3], "La longitud de la nueva contraseña no es valida", Bocadillo.Tipo.ERROR, true);
					else if(UsuarioLocal.ValidaPassword(modificarDatos.PasswordNuevo) == UsuarioLocal.ErrorPassword.SENCILLA)
						bocadilloActivo = Bocadillo.Crea(modificarDatos.puntosBocadillo[3], "La nueva contraseña es demasiado sencilla", Bocadillo.Tipo.ERROR, true);
					else if(UsuarioLocal.ValidaPassword(modificarDatos.PasswordNuevo) != UsuarioLocal.ErrorPassword.PASSWORD_CORRECTO)
						bocadilloActivo = Bocadillo.Crea(modificarDatos.puntosBocadillo[3], "La nueva contraseña no es valida", Bocadillo.Tipo.ERROR, true);
					else if(string.IsNullOrEmpty(modificarDatos.PasswordNuevoRepetir))
						bocadilloActivo = Bocadillo.Crea(modificarDatos.puntosBocadillo[4], "Repite la nueva contraseña", Bocadillo.Tipo.ERROR, true);
					else if(!modificarDatos.PasswordNuevo.Equals(modificarDatos.PasswordNuevoRepetir))
						bocadilloActivo = Bocadillo.Crea(modificarDatos.puntosBocadillo[4], "Repite la nueva contraseña correctamente", Bocadillo.Tipo.ERROR, true);
					else
						errorDetectado = false;
				}
			}

			return !errorDetectado;
		}
		
		/// <summary>
		/// Tweens a value that CambiaModoUpdate turns into horizontal positions: toward MIS_DATOS
		/// it runs from 0 to 1, toward MI_AVATAR from 1 to 0. iTween calls the onupdate and
		/// oncomplete handlers by name, so renaming those methods silently breaks the slide.
		/// </summary>
		private void CambiaModo(Tab tabDestino)
		{
			if (animando == false && visible == true) {
				animando = true;

				iTween.ValueTo(gameObject, iTween.Hash("from", tabDestino == Tab.MIS_DATOS ? 0f : 1f, "to", tabDestino == Tab.MIS_DATOS ? 1f : 0f, "time", Config.tiempoEditorIntercambiar, "ignoretimescale", true, "easetype", Config.easeEditorIntercambiar, "onupdate", "CambiaModoUpdate", "oncomplete", "CambiaModoComplete"));
			}
		}
		
		private void CambiaModoUpdate(float paso)
		{
			// At paso 0.5, for example, the avatar panel sits at x = -AnchoPantalla/2 and the data
			// panel at x = AnchoPantalla/2, so the two panels always stay one screen width apart.
			transformModificarAvatar.localPosition = new Vector3(0 - Core.AnchoPantalla * paso, transformModificarAvatar.localPosition.y, transformModificarAvatar.localPosition.z);
			transformModificarDatos.localPosition = new Vector3(Core.AnchoPantalla - Core.AnchoPantalla * paso, transformModificarDatos.localPosition.y, transformModificarDatos.localPosition.z);
		}
		
		private void CambiaModoComplete()
		{
			if(animando)
				animando = false;
			
			// A bubble that is still animating is destroyed at once; an idle one is asked to hide
			// itself.
			if (bocadilloActivo != null){
				if(bocadilloActivo.Animando)
					Destroy(bocadilloActivo.gameObject);
				else
					bocadilloActivo.Oculta();
			}
		}
		
		public void Muestra()
		{
			Muestra(null);
		}
		
		public void Muestra(bool mostrarDatos)
		{
			Muestra(null, mostrarDatos);
		}
		
		/// <summary>
		/// Ignored while any animation runs, and the new callback replaces the previous one.
		/// Inicializa leaves visible false during the show, so save and tab clicks wait for
		/// MuestraComplete.
		/// </summary>
		public void Muestra(Action callback, bool mostrarDatos=false)
		{
			if (animando == false) {
				animando = true;

				callbackMuestra = callback;

				Inicializa(mostrarDatos);
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", Config.tiempoEditorMostrar, "ignoretimescale", true, "easetype", Config.easeEditorMostrar, "onupdate", "MuevePaso", "oncomplete", "MuestraComplete"));
			}
		}
		
		public void Oculta()
		{
			Oculta(null);
		}
		public void Oculta(Action callback)
		{
			if (animando == false) {
				animando = true;
				// Clearing visible when the hide starts, not when it completes, blocks save and
				// tab clicks for the whole hide animation.
				visible = false;

				callbackOculta = callback;

				iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", Config.tiempoEditorOcultar, "ignoretimescale", true, "easetype", Config.easeEditorOcultar, "onupdate", "MuevePaso", "oncomplete", "OcultaComplete"));
			}
		}

		/// <summary>
		/// Maps the show progress to vertical positions: at paso 0 the tab bar is at y 880, both
		/// panels at 520 and the save button at -500; at paso 1 they are at 280, -80 and -300. Each
		/// x is kept, so the horizontal tab slide is unaffected.
		/// </summary>
		private void MuevePaso(float paso)
		{
			transformBotonesTabs.localPosition = new Vector3(transformBotonesTabs.localPosition.x, 880 - 600*paso, transformBotonesTabs.localPosition.z);
			transformModificarAvatar.localPosition = new Vector3(transformModificarAvatar.localPosition.x, 520 - 600*paso, transformModificarAvatar.localPosition.z);
			transformModificarDatos.localPosition = new Vector3(transformModificarDatos.localPosition.x, 520 - 600*paso, transformModificarDatos.localPosition.z);
			transformBotonGuardar.localPosition = new Vector3(transformBotonGuardar.localPosition.x, -500 + 200*paso, transformBotonGuardar.localPosition.z);
		}

		private void MuestraComplete()
		{
			animando = false;
			visible = true;
			
			// The final step is applied explicitly so the layout ends exactly at paso 1.
			MuevePaso(1);

			// When the avatar tab opens for a user whose stored e-mail is empty, any current
			// bubble is removed and a promo bubble is shown at the tab bar anchor; the action
			// passed to it clears bocadilloActivo when Bocadillo invokes it.
			if(botonesTabs.TabActivo == Tab.MI_AVATAR && UsuarioLocal.Usuario.Email.Equals(string.Empty)){
				if (bocadilloActivo != null){
					if(bocadilloActivo.Animando)
						Destroy(bocadilloActivo.gameObject);
					else
						bocadilloActivo.Oculta();
				}
				
				bocadilloActivo = Bocadillo.Crea(puntoBocadilloCorreo, "¡SI INTRODUCES TU E-MAIL OBTENDRÁS 50 MONEDAS PARA MEJORAR ANTES TUS KARTS!\nADEMÁS ¡PODRÁS RECUPERAR TU CONTRASEÑA!", Bocadillo.Tipo.PROMO, true,()=>{
					bocadilloActivo = null;
				});
			}

			if(callbackMuestra!=null)
				callbackMuestra();
		}
		
		private void OcultaComplete()
		{
			animando = false;
			// Leaves the layout at step 0, the same state Inicializa sets before the next Muestra.
			MuevePaso(0f);
			
			if(callbackOculta!=null)
				callbackOculta();
		}
		#endregion

		#region Getters/Setters
		public bool Animando
		{
			get{return animando;}
		}
		public bool Visible
		{
			get{return visible;}
		}
		public Action OnGuardado
		{
			set{ callbackGuardado = value;}
		}
		public bool CambioEmail
		{
			get{return cambioEmail;}
		}
		public bool CambioPassword
		{
			get{return cambioPassword;}
		}
		/// <summary>
		/// These read the live field texts, so they match what ComprobarCampos checked only until
		/// the user edits again or the next Muestra resets the fields.
		/// </summary>
		public string NuevoEmail
		{
			get{return modificarDatos.Email;}
		}
		public string AntiguoPassword
		{
			get{return modificarDatos.PasswordAntiguo;}
		}
		public string NuevoPassword
		{
			get{return modificarDatos.PasswordNuevo;}
		}
		public bool MayorEdad
		{
			get{return modificarDatos.MayorEdad;}
		}
		public bool CerrarVisible
		{
			set{botonesTabs.CerrarVisible = value;}
		}
		/// <summary>
		/// Forwarded to the tab bar's close button, whose handler applies its own guards rather
		/// than this editor's visible and animando flags.
		/// </summary>
		public Action onCerrar
		{
			set { botonesTabs.Cerrar = value; }
		}
		#endregion
    }
}
