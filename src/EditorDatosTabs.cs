/*
 * Runs the two tab buttons and the close button at the top of the user editor. Awake resolves the
 * buttons and their images, marks the avatar tab active and registers the click handlers, which
 * forward clicks to whatever delegates the parent EditorDatosUsuario sets through Click and
 * Cerrar. A tab click is ignored unless this object and the parent editor are both visible and
 * idle and the click targets the inactive tab. The TabActivo setter only swaps sprites and leaves
 * the panel slide to the parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CyvaRex.SportsParty;

namespace CyvaRex.SportsParty
{
    public class EditorDatosTabs : MonoBehaviour
    {
		#region Atributos privados
		/// <summary>
		/// Single callback slots filled by the write-only Click and Cerrar properties; a new
		/// assignment replaces the old one, and with an empty slot a click only plays its sound.
		/// </summary>
		private Action <EditorDatosUsuario.Tab> callbackClick;
		private Action callbackCerrar;
		#endregion

		#region Atributos Inpector
		public Sprite spriteActivoDerecha;
		public Sprite spriteInactivoDerecha;
		public Sprite spriteActivoIzquierda;
		public Sprite spriteInactivoIzquierda;
		#endregion

		#region Referencias privadas
        private EditorDatosUsuario editarDatosUsuario;
        private Button botonTabMiAvatar, botonTabMisDatos, botonCerrar;
		private Image botonTabMiAvatarImagen, botonTabMisDatosImagen;
		private EditorDatosUsuario.Tab tabActivo;
		/// <summary>
		/// These local flags are set only in Awake here; the close handler checks them alone, while
		/// the tab handlers also check the parent editor's state.
		/// </summary>
		private bool animando;
		private bool visible;
		#endregion

		#region Ciclo de vida
        void Awake()
        {
            // The parent object must carry EditorDatosUsuario, because its Visible and Animando
            // flags gate the tab clicks.
            editarDatosUsuario = transform.parent.GetComponent<EditorDatosUsuario>();
            botonTabMiAvatar = transform.Find("Boton Tab Mi Avatar").GetComponent<Button>();
            botonTabMisDatos = transform.Find("Boton Tab Mis Datos").GetComponent<Button>();
            botonTabMiAvatarImagen = botonTabMiAvatar.GetComponent<Image>();
            botonTabMisDatosImagen = botonTabMisDatos.GetComponent<Image>();
            botonCerrar = transform.Find("Boton Cerrar").GetComponent<Button>();
			
			// Setting the tab through the property also applies the avatar-active sprites, so the
			// Inspector sprites must already be assigned.
			TabActivo = EditorDatosUsuario.Tab.MI_AVATAR;
			animando = false;
			visible = true;
			
			ConfiguraAcciones();
        }
		#endregion

		#region Métodos
		private void ConfiguraAcciones()
		{
			botonTabMiAvatar.onClick.AddListener(delegate {
				// Only the inactive tab responds: while MI_AVATAR is active, a click on it is
				// ignored.
				if (editarDatosUsuario.Visible && !editarDatosUsuario.Animando && visible && !animando && tabActivo == EditorDatosUsuario.Tab.MIS_DATOS)
				{
					SonidosMenu.Boton();
					
					if (callbackClick != null)
					callbackClick(EditorDatosUsuario.Tab.MI_AVATAR);
				}
			});
			botonTabMisDatos.onClick.AddListener(delegate {
				if (editarDatosUsuario.Visible && !editarDatosUsuario.Animando && visible && !animando && tabActivo == EditorDatosUsuario.Tab.MI_AVATAR)
				{
					SonidosMenu.Boton();
					
					if (callbackClick != null)
					callbackClick(EditorDatosUsuario.Tab.MIS_DATOS) ;
				}
			});
			botonCerrar.onClick.AddListener(delegate {
				if (visible && !animando) {
					SonidosMenu.Boton();
					
					if (callbackCerrar != null)
						callbackCerrar();
				}
			});
		}
		#endregion

		#region Getters/Setters
        public EditorDatosUsuario.Tab TabActivo
        {
            get { return tabActivo; }
            // The avatar tab is the left button and the data tab the right one; the active tab
            // gets its side's Activo sprite and the other gets its side's Inactivo sprite.
            set
            {
                tabActivo = value;
                if (tabActivo == EditorDatosUsuario.Tab.MI_AVATAR)
				{
					botonTabMiAvatarImagen.sprite = spriteActivoIzquierda;
					botonTabMisDatosImagen.sprite = spriteInactivoDerecha;
				}
				else if (tabActivo == EditorDatosUsuario.Tab.MIS_DATOS)
				{
					botonTabMiAvatarImagen.sprite = spriteInactivoIzquierda;
					botonTabMisDatosImagen.sprite = spriteActivoDerecha;
				}
            }
        }
		public Action<EditorDatosUsuario.Tab> Click
        {
            set { callbackClick = value; }
        }
		public Action Cerrar
        {
            set { callbackCerrar = value; }
        }
		public bool CerrarVisible
		{
			// Hides or shows the whole close button GameObject, so a hidden button cannot be
			// clicked at all.
			set { botonCerrar.gameObject.SetActive(value); }
		}
		#endregion
    }
}
