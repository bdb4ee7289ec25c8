/*
 * Shows a game's weekly top three on gold, silver and bronze trophy blocks and manages a
 * coin-reward claim button. Awake caches child UI elements by hierarchy path; Start sets the
 * reward and its flags, then ConfiguraAcciones wires the button click and sets the button's
 * starting scale. RecuperaRanking hides the trophies behind a loading text, asks Online.Ranking
 * for the results and, on success, fills in names and formatted scores, may show a one-time promo
 * bubble, and reveals the trophies. The button's grow and shrink animations share the
 * animandoBoton flag, so only one runs at a time, and iTween calls back into the Update and
 * Complete methods by name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace CyvaRex.SportsParty
{
	public class FichaJuegoRankingSemanal : MonoBehaviour {

		public PuntoBocadillo puntoBocadillo;
		
		void Awake()
		{
			// Each Find uses a fixed child path; if a child is missing, Find returns null and the
			// chained GetComponent throws. These lookups must finish before Start, because the
			// Recompensa setter writes to textoBotonCobrar.
			botonCobrar = transform.Find( "Boton Punto/Boton Cobrar" ).GetComponent<Button>();
			rectBotonCobrar = botonCobrar.GetComponent<RectTransform>();
			
			textoBotonCobrar = botonCobrar.transform.Find( "Texto" ).GetComponent<Text>();
			
			trofeoOro = transform.Find( "Trofeo Oro" ).GetComponent<BloqueAnimado>();
			trofeoPlata = transform.Find( "Trofeos Plata y Bronce/Trofeo Plata" ).GetComponent<BloqueAnimado>();
			trofeoBronce = transform.Find( "Trofeos Plata y Bronce/Trofeo Bronce" ).GetComponent<BloqueAnimado>();

			trofeoOroNombre = trofeoOro.transform.Find( "Info/Nombre" ).GetComponent<Text>();
			trofeoOroPuntos = trofeoOro.transform.Find( "Info/Puntuacion" ).GetComponent<Text>();

			trofeoPlataNombre = trofeoPlata.transform.Find( "Info/Nombre" ).GetComponent<Text>();
			trofeoPlataPuntos = trofeoPlata.transform.Find( "Info/Puntuacion" ).GetComponent<Text>();

			trofeoBronceNombre = trofeoBronce.transform.Find( "Info/Nombre" ).GetComponent<Text>();
			trofeoBroncePuntos = trofeoBronce.transform.Find( "Info/Puntuacion" ).GetComponent<Text>();

			textoCargando = transform.Find( "Texto Cargando" ).GetComponent<BloqueAnimado>();
		}
		
		void Start() 
		{
			// Assigning through the property also writes "250" into the button label.
			Recompensa = 250;
			RecompensaHay = false;
			RecompensaCobrada = false;

			ConfiguraAcciones();
		}


		private void ConfiguraAcciones ()
		{
			animandoBoton = false;

			// Clicks are ignored while an animation runs or while the button counts as hidden.
			// Coins are added under "logro_diario". Only an OK result marks the reward claimed and
			// shrinks the button; any other result leaves it visible, so it can be clicked again.
			botonCobrar.onClick.AddListener( () => 
			{
				if( !animandoBoton && visibleBoton )
				{
					SonidosMenu.BotonLevantado();

					Core.AnadeMonedas( Recompensa, "logro_diario", ( resultado ) =>
					{
						if( resultado == AnadirMonedas.Resultado.OK )
						{
							RecompensaCobrada = true;
							OcultaBoton();
						}
					});
				}
			});


			// The else-if condition is the exact complement of this one, so one branch always
			// runs. Start sets RecompensaHay to false, so this first branch runs and the button
			// begins at scale zero.
			if( !RecompensaHay || RecompensaCobrada )
			{
                rectBotonCobrar.localScale = new Vector3( 0, 0, 1 );
				visibleBoton = false;
			}

			else if( RecompensaHay && !RecompensaCobrada )
			{
                rectBotonCobrar.localScale = new Vector3( 1, 1, 1 );
				visibleBoton = true;
			}
		}
		
		public void RecuperaRanking( string idJuego )
		{

			// Hiding the trophies before the request keeps earlier names and scores out of view
			// while loading.
			trofeoOro.Visible = false;
			trofeoPlata.Visible = false;
			trofeoBronce.Visible = false;
			textoCargando.Visible = true;

			// Offline, the loading block stays visible with its text replaced, no request is made
			// and the trophies stay hidden.
			if( UsuarioLocal.Usuario.ModoOffline )
			{
				(textoCargando.GetComponent<Text>()).text = "El ranking semanal no está disponible sin conexión";

				return;
			}



			// Any status other than CORRECTO is ignored. In that case the loading text stays on
			// screen and the trophies remain hidden.
			Online.Ranking( idJuego, ( status, resultado ) =>
			{
				if (status == Online.RankingStatus.CORRECTO)  
				{
					// counter maps entries to the podium in the order resultado enumerates them:
					// first to gold, second to silver, third to bronze. Later entries are skipped.
					// With fewer than three entries, the unfilled trophies keep whatever text they
					// already had.
					int counter = 1;

					foreach (KeyValuePair <string, int > valor in resultado)
					{
						if (counter == 1) 
						{
							trofeoOroNombre.text = valor.Key;
							trofeoOroPuntos.text = Core.FormateaNumero( valor.Value );

						}

						else if (counter == 2) 
						{
							trofeoPlataNombre.text = valor.Key;
							trofeoPlataPuntos.text = Core.FormateaNumero( valor.Value ); 

						}

						else if (counter == 3) 
						{
							trofeoBronceNombre.text = valor.Key;
							trofeoBroncePuntos.text = Core.FormateaNumero( valor.Value );

						}

						counter++;
					}

					// The flag is set before the bubble is built, so the promo appears only while
					// it is still false. Any earlier bubble is destroyed first, and the callback
					// passed to Crea clears the reference.
					if( !AvisosUsuario.AvisoRankingSemanal )
					{
						AvisosUsuario.AvisoRankingSemanal = true;

						if( bocadillo != null )
						{
							Destroy( bocadillo.gameObject );
						}

						bocadillo = Bocadillo.Crea( puntoBocadillo, "Queda entre los tres primeros y consigue monedas para mejorar tus karts", Bocadillo.Tipo.PROMO, true, () =>
						{
							bocadillo = null;
						});
					}

						// The trophies are revealed only after their texts are filled.
						trofeoOro.Muestra();
						trofeoPlata.Muestra();
						trofeoBronce.Muestra();

						textoCargando.Oculta();
				}

					
			});
		}



		void MuestraBoton(  )
		{
			MuestraBoton( null );
		}
        /// <summary>
        /// If an animation is already running, the call is dropped and its callback never runs. The
        /// tween goes from 0 to 1 over 0.75 s with a bounce ease and ignores the time scale, so it
        /// still plays when time is paused.
        /// </summary>
        void MuestraBoton( Action callback )
        {
            if( !animandoBoton )
            {
                callbackBotonMostrado = callback;
                animandoBoton = true;
                iTween.ValueTo( gameObject, iTween.Hash( "from", 0.0f, 
                    "to", 1.0f, "time", 0.75, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce,
                "onupdate", "MuestraBotonUpdate", "oncomplete", "MuestraBotonComplete") );
            }
        }

        /// <summary>
        /// iTween passes the current tweened value, which becomes the x and y scale. z stays at 1.
        /// </summary>
        void MuestraBotonUpdate ( float paso )
        {

			rectBotonCobrar.localScale =  new Vector3 (paso,paso,1);
        }

        /// <summary>
        /// visibleBoton turns true only here, so clicks during the grow animation do nothing.
        /// </summary>
        void MuestraBotonComplete()
        {
            animandoBoton = false;
            visibleBoton = true;

            
            if (callbackBotonMostrado != null) callbackBotonMostrado();
        }


		void OcultaBoton( ) {
			OcultaBoton( null );
		}
        /// <summary>
        /// Unlike MuestraBoton, this clears visibleBoton at the start of the 0.15 s shrink, so a
        /// second claim cannot get through mid-animation.
        /// </summary>
        void OcultaBoton(Action callback)
        {
            if( !animandoBoton )
            {
                callbackBotonOcultado = callback;
                animandoBoton = true;
                visibleBoton = false;
                iTween.ValueTo( gameObject, iTween.Hash( "from", 1.0f, 
                    "to", 0.0f, "time", 0.15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutQuad,
                    "onupdate", "OcultaBotonUpdate", "oncomplete", "OcultaBotonComplete") );
            }
        }

        void OcultaBotonUpdate ( float paso )
        {
			rectBotonCobrar.localScale =  new Vector3 (paso,paso,1);
        }

        void OcultaBotonComplete()
        {
            animandoBoton = false;

            if (callbackBotonOcultado != null) callbackBotonOcultado();

        }

        /// <summary>
        /// Each stored callback is invoked once by the matching Complete method and replaced on the
        /// next animation start.
        /// </summary>
        Action callbackBotonMostrado;
        Action callbackBotonOcultado;




        RectTransform rectBotonCobrar;
        Button botonCobrar;
        Text textoBotonCobrar;

        int recompensa;
        bool recompensaHay;
        bool recompensaCobrada;

        BloqueAnimado trofeoOro;
		BloqueAnimado trofeoPlata;
		BloqueAnimado trofeoBronce;

		Text trofeoOroNombre, trofeoOroPuntos;
		Text trofeoPlataNombre, trofeoPlataPuntos;
		Text trofeoBronceNombre, trofeoBroncePuntos;

		BloqueAnimado textoCargando;
		Bocadillo bocadillo;

		/// <summary>
		/// animandoBoton guards both animations against overlap; visibleBoton gates the click
		/// handler.
		/// </summary>
		bool animandoBoton;
        bool visibleBoton;



        bool AnimandoBoton{
            get{return animandoBoton;}
        }


        bool VisibleBoton{
            get{return visibleBoton;}
        }
				

        /// <summary>
        /// The setter keeps the button label in step with the stored amount.
        /// </summary>
        int Recompensa{
            get
            {
                return recompensa;
            }
            set
            {
                recompensa = value;
                textoBotonCobrar.text = value.ToString();
            }
        }

        bool RecompensaHay{
            get
            {
                return recompensaHay;
            }
            set
            {
                recompensaHay = value;
            }
        }
        bool RecompensaCobrada{
            get
            {
                return recompensaCobrada;
            }
            set
            {
                recompensaCobrada = value;
            }
        }
    }
}
