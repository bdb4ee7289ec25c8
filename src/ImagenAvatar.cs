/*
 * Draws the local user's avatar from eight stacked Image layers. Awake finds the layers by child
 * name. Start subscribes to the user's OnCambioAvatar event and applies the current configuration.
 * OnDestroy unsubscribes with the same stored delegate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
    public class ImagenAvatar: MonoBehaviour
    {

		void Awake ()
		{

			capaPeloFondo = transform.Find( "Pelo Fondo" ).GetComponent<Image>();
			capaOrejas = transform.Find( "Orejas" ).GetComponent<Image>();
			capaCara = transform.Find( "Cara" ).GetComponent<Image>();
			capaOjos = transform.Find( "Ojos" ).GetComponent<Image>();
			capaBoca = transform.Find( "Boca" ).GetComponent<Image>();
			capaNariz = transform.Find( "Nariz" ).GetComponent<Image>();
			capaGafas = transform.Find( "Gafas" ).GetComponent<Image>();
			capaPelo = transform.Find( "Pelo" ).GetComponent<Image>();
		}
	
		void Start () 
		{
			ConfiguraAcciones();

            AplicaAvatar(UsuarioLocal.Usuario.CaracteristicasAvatar);
		}		

		void OnDestroy ()
		{
            UsuarioLocal.Usuario.OnCambioAvatar -= alCambiarAvatar;
		}


		/// <summary>
		/// The lambda is kept in alCambiarAvatar because removing a newly written lambda would not
		/// match the subscribed instance.
		/// </summary>
		void ConfiguraAcciones ()
		{
            // The handler is removed in OnDestroy, so it stops firing once this object is destroyed.
            UsuarioLocal.Usuario.OnCambioAvatar += alCambiarAvatar = () => AplicaAvatar(UsuarioLocal.Usuario.CaracteristicasAvatar);
		}


		/// <summary>
		/// Entries are 1-based indices: configuracion[0] = 3 picks Core.AvatarOjos[2]. Index 4
		/// chooses both the front and back hair. At least seven entries are read, and a value of 0
		/// or one past an array's length throws IndexOutOfRangeException.
		/// </summary>
		public void AplicaAvatar (int[] configuracion)
		{
            capaOjos.sprite = Core.AvatarOjos[configuracion[0]-1];
            capaBoca.sprite = Core.AvatarBocas[configuracion[1]-1];
            capaOrejas.sprite = Core.AvatarOrejas[configuracion[2]-1];
            capaCara.sprite = Core.AvatarCaras[configuracion[3]-1];
            capaPelo.sprite = Core.AvatarPelosFrontales[configuracion[4]-1];
            capaPeloFondo.sprite = Core.AvatarPelosFondos[configuracion[4]-1];
            capaNariz.sprite = Core.AvatarNarices[configuracion[5]-1];
            capaGafas.sprite = Core.AvatarGafas[configuracion[6]-1];
		}


		Image capaPeloFondo;
		Image capaOrejas;
		Image capaCara;
		Image capaOjos;
		Image capaBoca;
		Image capaNariz;
		Image capaGafas;
		Image capaPelo;
		UsuarioLocal.AccionCambioAvatar alCambiarAvatar;
	
	}
    
}
