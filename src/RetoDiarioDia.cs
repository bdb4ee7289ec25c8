/*
 * Controls one tile of the daily strip. PonerEstado chooses the tile's background sprite, text
 * colours, visible children and glows from its parent RetoDiario's fondos and colores arrays,
 * according to whether the day is past, active or pending. Muestra and Oculta run a tween between
 * 0 and 1, and at each step that value drives both the tile's scale and the alpha of its graphics
 * through ActualizaTransparencia. A show is ignored while any animation runs, and the animando and
 * visible fields decide whether a hide may start during one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace CyvaRex.SportsParty
{
	public class RetoDiarioDia : MonoBehaviour {
//Acciones
		private Action callbackMuestra;
		/// <summary>
		/// Run once at the end of a hide; each accepted Oculta call replaces it.
		/// </summary>
		private Action callbackOculta;
		
//Variables
//-ExternalData-
		private RetoDiario retoDiario;
		private RectTransform rectTransform;
		private Image fondoDia;
		private Text textoDia;
		private Text textoDiaNumero;
		
		private TextoOutline textoMonedasOutline;
		private Text textoMonedas;
		private Image monedas;
		private Image marcaSuperado;
		
		private GameObject brilloPequeno;
		private GameObject brilloGrande;
		private GameObject brilloGrande2;
		
		private Image imageBrilloPequeno;
		private Image imageBrilloGrande;
		private Image imageBrilloGrande2;
		
		/// <summary>
		/// Glow alphas are captured in Awake as their full opacity, so the glows fade to that level
		/// rather than to fully opaque.
		/// </summary>
		private float alphaBrilloPequeno;
		private float alphaBrilloGrande;
		private float alphaBrilloGrande2;

		private bool animando;
		private bool visible;

		public enum Estado
		{
			PASADO,
			ACTIVO,
			PENDIENTE
		}

		Estado estado;

		void Awake(){
			// The tile must be a direct child of the RetoDiario object, because PonerEstado reads
			// sprites and colours from it.
			retoDiario = transform.parent.GetComponent<RetoDiario>();

			rectTransform = GetComponent<RectTransform>();
			fondoDia = transform.Find("Fondo").GetComponent<Image>();
			textoDia = transform.Find("Texto Dia").GetComponent<Text>();
			textoDiaNumero = transform.Find("Texto Dia Numero").GetComponent<Text>();
			
			// The outline and the text are components on the same "Texto Monedas" child.
			textoMonedasOutline = transform.Find("Texto Monedas").GetComponent<TextoOutline>();
			textoMonedas = transform.Find("Texto Monedas").GetComponent<Text>();
			monedas = transform.Find("Monedas").GetComponent<Image>();
			marcaSuperado = transform.Find("Marca Superado").GetComponent<Image>();
			
			brilloPequeno = transform.Find("Brillo Pequeno").gameObject;
			brilloGrande = transform.Find("Brillo Grande").gameObject;
			brilloGrande2 = transform.Find("Brillo Grande 2").gameObject;
			
			imageBrilloPequeno = brilloPequeno.GetComponent<Image>();
			imageBrilloGrande = brilloGrande.GetComponent<Image>();
			imageBrilloGrande2 = brilloGrande2.GetComponent<Image>();
			
			alphaBrilloPequeno = imageBrilloPequeno.color.a;
			alphaBrilloGrande = imageBrilloGrande.color.a;
			alphaBrilloGrande2 = imageBrilloGrande2.color.a;
		}
		
		#region FUNCIONES PUBLICAS
		/*
 		 * Muestra la casilla del dia
 		 */
		public void Muestra(){
			// This overload shows the tile with no completion callback.
			Muestra(null);
		}
		public void Muestra(Action callback){
			if(animando == false){
				animando = true;
				callbackMuestra = callback;
				// The start and end values are applied to both alpha and scale. easeOutElastic
				// overshoots past 1 before it settles, which gives the tile its bounce. iTween
				// finds MuestraUpdate and MuestraComplete by name.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f,								// Transparencia 
													"to", 1f,												// Escala
													"time", Config.tiempoRetoDiarioDiaMuestra,
													"ignoretimescale", true,
													"easetype", "easeOutElastic",
													"onupdate", "MuestraUpdate",
													"oncomplete", "MuestraComplete"));
			}
		}
		/*
 		 * Oculta de pantalla la casilla del dia
 		 */
		public void Oculta()
		{
			// This overload hides the tile with no completion callback.
			Oculta(null);
		}

		public void Oculta(Action callback){
			// A hide may start while an animation is running only if the tile has never finished a
			// show. visible is only ever set to true in this class, so after the first completed
			// show a hide requested during an animation is ignored.
			if(animando == false || (animando == true && visible == false)){
				animando = true;
				callbackOculta = callback;
				iTween.ValueTo(gameObject, iTween.Hash("from", 1f,						// Transparencia 
													"to", 0f,								// Escala
													"time", Config.tiempoRetoDiarioDiaOculta,
													"ignoretimescale", true,
													"easetype", "easeOutCirc",
													"onupdate", "OcultaUpdate",
													"oncomplete", "OcultaComplete"));
			}
		}
		#endregion
		#region FUNCIONES PRIVADAS
		private void MuestraUpdate(float paso){
			// An active tile grows to 1.2 to match the scale set by PonerEstado. For example, paso
			// 0.5 gives a scale of 0.6. The alpha still uses the raw paso.
			float pasoTemp = (estado == Estado.ACTIVO? paso*1.2f : paso);
			rectTransform.localScale = new Vector3(pasoTemp,pasoTemp,1f);
 			ActualizaTransparencia(paso);
		}
		private void MuestraComplete()
		{
			animando = false;
			visible = true;
			if(callbackMuestra != null)
				callbackMuestra();
		}
		private void OcultaUpdate(float paso){
			// The hide scales from 1 to 0 in every state, so an active tile starts its hide at 1
			// rather than 1.2.
			rectTransform.localScale = new Vector3(paso,paso,1f);
 			ActualizaTransparencia(paso);
		}
		private void OcultaComplete(){
			animando = false;
			if(callbackOculta != null)
				callbackOculta();
		}
 		/// <summary>
 		/// Only alpha is changed here; each graphic keeps its current RGB. The coin outline's
 		/// effect colour is not faded, so its alpha stays whatever PonerEstado set.
 		/// </summary>
 		private void ActualizaTransparencia(float paso){
 			
			fondoDia.color = new Color(fondoDia.color.r, fondoDia.color.g, fondoDia.color.b, paso);
			textoDia.color = new Color(textoDia.color.r, textoDia.color.g, textoDia.color.b, paso);
			textoDiaNumero.color = new Color(textoDiaNumero.color.r, textoDiaNumero.color.g, textoDiaNumero.color.b, paso);
			
			textoMonedas.color = new Color(textoMonedas.color.r, textoMonedas.color.g, textoMonedas.color.b, paso);
			monedas.color = new Color(monedas.color.r, monedas.color.g, monedas.color.b, paso);
			marcaSuperado.color = new Color(marcaSuperado.color.r, marcaSuperado.color.g, marcaSuperado.color.b, paso);
			
			imageBrilloPequeno.color = new Color(imageBrilloPequeno.color.r, imageBrilloPequeno.color.g, imageBrilloPequeno.color.b, alphaBrilloPequeno*paso);
			imageBrilloGrande.color = new Color(imageBrilloGrande.color.r, imageBrilloGrande.color.g, imageBrilloGrande.color.b, alphaBrilloGrande*paso);
			imageBrilloGrande2.color = new Color(imageBrilloGrande2.color.r, imageBrilloGrande2.color.g, imageBrilloGrande2.color.b, alphaBrilloGrande2*paso);
 		}

        public void Resetea()
        {
            // Applies the end state of a hide instantly, with scale 0 and every alpha at 0. It
            // does not touch animando or the callbacks.
            OcultaUpdate(0);
        }
 		
 		/// <summary>
 		/// fondos needs at least 3 sprites, with index 0 for past, 1 for active and 2 for pending.
 		/// colores needs at least 3 colours: 0 for pending, 1 for active text and the past outline,
 		/// and 2 for the active outline. Text colours are given alpha 0, so they stay invisible
 		/// until the next Muestra fades them in.
 		/// </summary>
 		public void PonerEstado(Estado estadoNuevo){
 			switch(estadoNuevo){
 				case Estado.PASADO:
					rectTransform.localScale = new Vector3(1,1,1);
					rectTransform.pivot = new Vector2(0.5f, -0.5f);
					fondoDia.sprite = retoDiario.fondos[0];

					textoDia.gameObject.SetActive(false);
					textoDiaNumero.gameObject.SetActive(false);
					marcaSuperado.gameObject.SetActive(true);
					
					// An outline alpha of 0 hides the outline on past days. A past tile shows the
					// tick mark instead of the day texts.
					textoMonedasOutline.effectColor = new Color(retoDiario.colores[1].r, retoDiario.colores[1].g, retoDiario.colores[1].b, 0.0f);
					
					brilloPequeno.SetActive(false);
					brilloGrande.SetActive(false);
					brilloGrande2.SetActive(false);
					
					estado = Estado.PASADO;
					break;
				case Estado.ACTIVO:
					// The larger scale and the pivot y of -0.4 instead of -0.5 set the active tile
					// apart. Of the three states, only this one shows the glows.
					rectTransform.localScale = new Vector3(1.2f,1.2f,1);
					rectTransform.pivot = new Vector2(0.5f,-0.4f);
					fondoDia.sprite = retoDiario.fondos[1];

					textoDia.gameObject.SetActive(true);
					textoDiaNumero.gameObject.SetActive(true);
					textoDia.color = new Color(retoDiario.colores[1].r, retoDiario.colores[1].g, retoDiario.colores[1].b, 0.0f);
					textoDiaNumero.color = new Color(retoDiario.colores[1].r, retoDiario.colores[1].g, retoDiario.colores[1].b, 0.0f);
					marcaSuperado.gameObject.SetActive(false);

					textoMonedasOutline.effectColor = retoDiario.colores[2];

					brilloPequeno.SetActive(true);
					brilloGrande.SetActive(true);
					brilloGrande2.SetActive(true);
					estado = Estado.ACTIVO;
					break;
				case Estado.PENDIENTE:
					rectTransform.localScale = new Vector3(1,1,1);
					rectTransform.pivot = new Vector2(0.5f, -0.5f);
					fondoDia.sprite = retoDiario.fondos[2];

					textoDia.gameObject.SetActive(true);
					textoDiaNumero.gameObject.SetActive(true);
					textoDia.color = new Color(retoDiario.colores[0].r, retoDiario.colores[0].g, retoDiario.colores[0].b, 0.0f);
					textoDiaNumero.color = new Color(retoDiario.colores[0].r, retoDiario.colores[0].g, retoDiario.colores[0].b, 0.0f);
					marcaSuperado.gameObject.SetActive(false);
					
					textoMonedasOutline.effectColor = retoDiario.colores[0];
					brilloPequeno.SetActive(false);
					brilloGrande.SetActive(false);
					brilloGrande2.SetActive(false);
					
					estado = Estado.PENDIENTE;
					break;
 			}
 		}
		#endregion
	}
}
