/*
 * Fades an Image's alpha between zero and transparenciaFondo with iTween while keeping its color,
 * and uses raycastTarget so the image blocks UI input whenever it is shown or fading. Muestra and
 * Oculta share the animando flag. A call made while another fade runs is ignored, and its callback
 * never fires.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CyvaRex.SportsParty
{
	public class FondoNegro : MonoBehaviour {

        /// <summary>
        /// Default fade durations, in seconds, for the overloads that take no time.
        /// </summary>
        public float tiempoMuestra = 1f;
        public float tiempoOculta = 0.25f;
        /// <summary>
        /// Peak alpha: with 0.5, a fully shown background has alpha 0.5.
        /// </summary>
        [Range( 0f, 1f )]
        public float transparenciaFondo = 0.5f;

		void Awake()
		{
			fondoImagen = GetComponent<Image>();
		}

        void Start()
        {
            Visible = false;
        }

        
        bool animando;
        bool visible;

		public void Muestra () 
		{
			Muestra( null, tiempoMuestra );
		}
		public void Muestra ( Action callback ) 
		{
			Muestra( callback, tiempoMuestra );
		}
		public void Muestra ( float tiempo ) 
		{
			Muestra( null, tiempo );
		}

        /// <summary>
        /// raycastTarget is switched on before fading in, and Oculta switches it off only in
        /// OcultaComplete, so input stays blocked until the fade-out ends.
        /// </summary>
        public void Muestra( Action callback, float tiempo )
        {
			if( !animando )
			{
                animando = true;
				gameObject.GetComponent<Image>().raycastTarget = true;
				callbackMuestra = callback;

				iTween.ValueTo( gameObject, iTween.Hash( "from", 0.0f, "to", 1.0f, 
                    "time", tiempo, "ignoretimescale", true, "easetype", "linear",
		    		"onupdate", "FundePaso", "oncomplete", "MuestraComplete") );
			}
        }

		public void Oculta () 
		{
			Oculta( null, tiempoOculta );
		}
		public void Oculta ( Action callback ) 
		{
			Oculta( callback, tiempoOculta );
		}
		public void Oculta ( float tiempo ) 
		{
			Oculta( null, tiempo );
		}
        public void Oculta( Action callback, float tiempo )
        {
			if( !animando )
			{
				animando = true;
				callbackOculta = callback;

				iTween.ValueTo( gameObject, iTween.Hash( "from", 1.0f, "to", 0.0f, 
                    "time", tiempo, "ignoretimescale", true, "easetype", "linear",
					"onupdate", "FundePaso", "oncomplete", "OcultaComplete") );
            }
        }
				
        /// <summary>
        /// The alpha scales the tween step. For example, a step of 0.4 with transparenciaFondo 0.5
        /// gives alpha 0.2.
        /// </summary>
        void FundePaso ( float paso )
        {
			fondoImagen.color = new Color( fondoImagen.color.r, fondoImagen.color.g, fondoImagen.color.b, paso * transparenciaFondo );
		}

		void MuestraComplete ( )
        {
            animando = false;
            visible = true;

			if( callbackMuestra != null )
				callbackMuestra();
		}

        void OcultaComplete()
        {
            animando = false;
            visible = false;
			GetComponent<Image>().raycastTarget = false;
			
			if( callbackOculta != null )
				callbackOculta();
		}

        public bool Visible{
            get{ return visible; }
            // Jumps straight to the end state without a tween and leaves animando untouched.
            set
            {
                visible = value;
				GetComponent<Image>().raycastTarget = value;
                FundePaso ( (value) ? 1 : 0 );
            }
        }

        public bool Animando{
            get{ return animando; }
		}


		Action callbackMuestra;
		Action callbackOculta;

		Image fondoImagen;
	}
}
