/*
 * Runs the personal-data panel of the user editor. Awake finds the text inputs and the age switch
 * under this object's own transform, and Start adds the focus and click sounds. Each field's text
 * is exposed as a string property. EditorDatosUsuario calls ReseteaCampos to refill the panel from
 * UsuarioLocal.Usuario, then reads the properties and puntosBocadillo when it checks the fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
    public class EditorDatosModificarDatos : MonoBehaviour
    {
        #region Atributos Inspector
		/// <summary>
		/// Anchors for error bubbles, indexed by EditorDatosUsuario.ComprobarCampos as 0 e-mail, 1
		/// repeated e-mail, 2 current password, 3 new password and 4 repeated new password, so it
		/// needs at least five entries set in the Inspector.
		/// </summary>
		public PuntoBocadillo[] puntosBocadillo;
		#endregion

		#region Atributos privados
		private Text nombreUsuario;
		private CyvaRex.SportsParty.InputTexto inputEmail;
		private CyvaRex.SportsParty.InputTexto inputEmailRepetir;
		private CyvaRex.SportsParty.InputTexto inputPasswordAntiguo;
		private CyvaRex.SportsParty.InputTexto inputPasswordNuevo;
		private CyvaRex.SportsParty.InputTexto inputPasswordNuevoRepetir;
		private Interruptor inputBotonMayorEdad;
		#endregion

		#region Ciclo de vida
		/// <summary>
		/// Children are looked up by path relative to this object; if a path is renamed in the
		/// scene, Find returns null and the chained GetComponent call throws.
		/// </summary>
		void Awake(){
			nombreUsuario = transform.Find ("Ribbon/Nombre").GetComponent<Text> ();
			inputEmail = transform.Find ("Email Usuario").GetComponent<InputTexto> ();
			inputEmailRepetir = transform.Find ("Email Usuario Repetir").GetComponent<InputTexto> ();
			inputPasswordAntiguo = transform.Find ("Password Actual Usuario").GetComponent<InputTexto> ();
			inputPasswordNuevo = transform.Find ("Password Nuevo Usuario").GetComponent<InputTexto> ();
			inputPasswordNuevoRepetir = transform.Find ("Password Nuevo Usuario Repetir").GetComponent<InputTexto> ();
			inputBotonMayorEdad = transform.Find ("Interruptor Mayor de Edad/Boton Mayor de Edad").GetComponent<Interruptor> ();
		}
		#endregion
		// Use this for initialization
		void Start ()
		{
			// Runs after Awake, so every input reference used by ConfiguraAcciones is already
			// resolved.
			ConfiguraAcciones();
		}

		#region Métodos
		private void ConfiguraAcciones()
		{
			inputEmail.Seleccionado = delegate {
				SonidosMenu.FocusInput();
			};
			inputEmailRepetir.Seleccionado = delegate {
				SonidosMenu.FocusInput();
			};
			inputPasswordAntiguo.Seleccionado = delegate {
				SonidosMenu.FocusInput();
			};
			inputPasswordNuevo.Seleccionado = delegate {
				SonidosMenu.FocusInput();
			};
			inputPasswordNuevoRepetir.Seleccionado = delegate {
				SonidosMenu.FocusInput();
			};
			
			// The switch's new state picks the e-mail placeholders: true asks for the user's own
			// address, false for the tutor's.
			inputBotonMayorEdad.Click = delegate(bool nuevoEstado) {
				SonidosMenu.Boton();
				
				inputEmail.transform.Find("Placeholder").GetComponent<Text>().text = nuevoEstado ? "Tu e-mail" : "e-mail de tu tutor";
				inputEmailRepetir.transform.Find("Placeholder").GetComponent<Text>().text = nuevoEstado ? "Repite tu e-mail" : "Repite e-mail de tu tutor";
			};
		}

		public void ReseteaCampos()
		{
			// Only the e-mail is refilled from the stored user, with null turned into an empty
			// string; the repeat and all password fields start empty, so ComprobarCampos sees no
			// change until the user types.
			nombreUsuario.text = UsuarioLocal.Usuario.NombreUsuario;
			Email = string.IsNullOrEmpty(UsuarioLocal.Usuario.Email) ? string.Empty : UsuarioLocal.Usuario.Email;
			EmailRepetir = string.Empty;
			PasswordAntiguo = string.Empty;
			PasswordNuevo = string.Empty;
			PasswordNuevoRepetir = string.Empty;
			inputBotonMayorEdad.Estado = UsuarioLocal.Usuario.MayorEdad;
			
			// The placeholders are set here directly from the stored flag, with the same texts as
			// the switch's Click handler, so they match without relying on that handler.
			inputEmail.transform.Find("Placeholder").GetComponent<Text>().text = UsuarioLocal.Usuario.MayorEdad ? "Tu e-mail" : "e-mail de tu tutor";
			inputEmailRepetir.transform.Find("Placeholder").GetComponent<Text>().text = UsuarioLocal.Usuario.MayorEdad ? "Repite tu e-mail" : "Repite e-mail de tu tutor";
		}
		#endregion
		
		#region Getters/Setters
        /// <summary>
        /// Each property reads and writes the text of its InputTexto directly; nothing is cached in
        /// this class.
        /// </summary>
        public string Email
        {
            get { return inputEmail.Texto; }
            set { inputEmail.Texto = value; }
        }
        public string EmailRepetir
        {
            get { return inputEmailRepetir.Texto; }
            set { inputEmailRepetir.Texto = value; }
        }
        public string PasswordAntiguo
        {
            get { return inputPasswordAntiguo.Texto; }
            set { inputPasswordAntiguo.Texto = value; }
        }
        public string PasswordNuevo
        {
            get { return inputPasswordNuevo.Texto; }
            set { inputPasswordNuevo.Texto = value; }
        }

        public string PasswordNuevoRepetir
        {
            get { return inputPasswordNuevoRepetir.Texto; }
            set { inputPasswordNuevoRepetir.Texto = value; }
        }

        /// <summary>
        /// Reflects the switch's current state rather than the stored user value, so it returns
        /// what the user has chosen.
        /// </summary>
        public bool MayorEdad
        {
            get { return inputBotonMayorEdad.Estado; }
            set { inputBotonMayorEdad.Estado = value; }
        }
		#endregion
    }
}
