/*
 * Write-only properties set a thumbnail's sprite and description text on child components that
 * Awake finds by path, so both setters need Awake to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
    public class FichaJuegoThumbnail : MonoBehaviour {

		void Awake ()
		{

			imagen = transform.Find( "Contenido/Imagen" ).GetComponent<Image>();

			texto = transform.Find( "Descripcion" ).GetComponent<Text>();

		}
        

        public Sprite Imagen
        {
            set
            {
                imagen.sprite  = value;
            }
        }

        public string Texto
        {
            set
            {
                texto.text = value;
            }
        }

        Image imagen;
        Text texto;
				
	
	}

}
