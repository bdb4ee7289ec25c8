/*
 * Shows a speech bubble that pops in with an elastic scale and fade, can hide itself after a
 * timer, and destroys its own GameObject once it is hidden. Crea loads the "Bocadillo" prefab from
 * Resources, attaches it to a PuntoBocadillo that supplies its position, orientation, size and
 * mode, sets the text colour and message, arms the auto-hide and starts the show.
 * ActualizaOrientacion turns the mode and orientation into a size, sprite, mirroring and pivot, so
 * the bubble opens toward the chosen side of the anchor point. iTween drives MuestraPaso and
 * OcultaPaso by name, and the completion handlers settle animando and visible and run the stored
 * callbacks.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


namespace CyvaRex.SportsParty
{
	/// <summary>
	/// Because of this attribute, Awake and Update also run in the editor, so comenzarMostrado
	/// previews the bubble fully shown there.
	/// </summary>
	[ExecuteInEditMode]
	public class Bocadillo : MonoBehaviour
	{
		// enum con modo de bocadillo
		public enum Modo
		{
			HORIZONTAL,
			VERTICAL
		};

		// enum con los tipos de Orientacion
		public enum Orientacion
		{
			SUPERIOR_IZQUIERDA,
			SUPERIOR_DERECHA,
			INFERIOR_IZQUIERDA,
			INFERIOR_DERECHA
		};

		// enum con los tipos de Tamaño
		public enum Tamano
		{
			NORMAL,
			GRANDE_1
		};

		// enum con los tipos de mensaje
		public enum Tipo
		{
			INFORMACION,
			PROMO,
			ERROR
		};

		// inspector
		public Sprite spriteHorizontal;
		public Sprite spriteVertical;
		/// <summary>
		/// When true, Awake shows the bubble at full scale and alpha with its orientation applied,
		/// instead of collapsing it to zero.
		/// </summary>
		public bool comenzarMostrado;
		public Orientacion orientacion = Orientacion.INFERIOR_DERECHA;
		public Modo modo;
		public Tipo tipoMensaje;
		public Tamano tamano;

		// estados
		private bool animando = false;
		private bool visible = false;
		private Action callbackMuestra = null;
		private Action callbackOculta = null;
		/// <summary>
		/// The auto-hide delay in seconds, 0 while auto-hide is off.
		/// </summary>
		private float autoOcultaTiempo = 0.0f;
		private float autoOcultaTiempoTranscurrido = 0.0f;
		/// <summary>
		/// Passed to Oculta when the auto-hide timer runs out.
		/// </summary>
		private Action callbackAutoOculta = null;
		private bool autoOculta = false;
		

		// visuales
		private RectTransform rectTransform;
		private Image fondoBocadillo;
		private Text textoBocadillo;

		//=============================================================================================
		// PROPIEDADES
		//=============================================================================================
		public bool Visible { get { return visible; } }
		public bool Animando { get { return animando; } }
		public Orientacion OrientacionBocadillo { get { return orientacion; } set { orientacion = value; } }
		/// <summary>
		/// The setter writes to textoBocadillo, so it works only after Awake has found the Text
		/// child.
		/// </summary>
		public Tipo TipoMensaje
		{ 
			get { return tipoMensaje; }
			set
			{
				tipoMensaje = value;
				// Only the colour is chosen here; MuestraPaso and OcultaPaso later keep these RGB
				// values and rewrite only the alpha.
				switch (tipoMensaje)
				{
				case Tipo.ERROR:
					textoBocadillo.color = Config.colorBocadilloRojo;
					break;

				case Tipo.INFORMACION:
					textoBocadillo.color = Config.colorBocadilloGris;
					break;

				case Tipo.PROMO:
					textoBocadillo.color = Config.colorBocadilloAzul;
					break;
				}
			}
		}

		public Modo ModoBocadillo { get { return modo; } set { modo = value; } }
		public string Mensaje { get { return textoBocadillo.text; } set { textoBocadillo.text = value; } }
		/// <summary>
		/// These lowercase wrappers forward to the Transform. SetParent with one argument keeps the
		/// world position, and Inicializa then sets the position explicitly.
		/// </summary>
		public Transform parent { get { return transform.parent; } set { transform.SetParent(value); } }
		public Vector3 localScale { get { return transform.localScale; } set { transform.localScale = value; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		//=============================================================================================
		// METODOS STATICOS
		//=============================================================================================
		public static Bocadillo Crea(PuntoBocadillo punto, string mensaje, Bocadillo.Tipo tipo = Tipo.INFORMACION, bool autoOculta = true, Action autoOcultaCallback = null)
		{
			// The prefab is loaded from a Resources folder under the name "Bocadillo", and the
			// cast assumes it is a GameObject.
			GameObject prefabBocadillo = (GameObject)Instantiate(Resources.Load("Bocadillo"));
			Bocadillo bocadillo = prefabBocadillo.GetComponent<Bocadillo>();
			bocadillo.name = "Bocadillo";
			// Inicializa comes first because it zeroes the scale and copies the orientation, size
			// and mode that Muestra needs; Muestra is called last.
			bocadillo.Inicializa(punto);
			bocadillo.callbackAutoOculta = autoOcultaCallback;
			bocadillo.TipoMensaje = tipo;
			bocadillo.Mensaje = mensaje;
			// A value of true uses Config.tiempoBocadilloAutoOculta as the delay.
			bocadillo.AutoOculta(autoOculta);
			bocadillo.Muestra();
			return bocadillo;
		}

		//=============================================================================================
		// INICIALIZACION
		//=============================================================================================
		private void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			fondoBocadillo = transform.Find("Fondo").GetComponent<Image>();
			textoBocadillo = transform.Find("Texto").GetComponent<Text>();
			textoBocadillo.color = Config.colorBocadilloGris;

			if (comenzarMostrado)
			{
				// A step of 1 gives full alpha and scale, and a step of 0 gives zero alpha and
				// scale, so the bubble starts either fully shown or collapsed.
				MuestraPaso(1);
				visible = true;
				ActualizaOrientacion(orientacion);
			}
			else
			{
				OcultaPaso(0);
				visible = false;
			}
		}

		//=============================================================================================
		// GESTION
		//=============================================================================================
		// actualizacion
		private void Update()
		{
			if (autoOculta && visible)
			{
				// The timer advances only while the bubble is visible, which is after the show has
				// completed, and it fires on the first frame past the delay. AutoOculta(false)
				// disarms the timer so that later frames do not call Oculta again.
				autoOcultaTiempoTranscurrido += Time.deltaTime;
				if (autoOcultaTiempoTranscurrido > autoOcultaTiempo)
				{
					AutoOculta(false);
					Oculta(callbackAutoOculta);
				}
			}
		}

		private void ActualizaOrientacion(Orientacion nuevaOrientacion)
		{
			if (modo == Modo.HORIZONTAL)
			{
					// The GRANDE_1 size applies only in horizontal mode; vertical mode ignores
					// tamano.
					rectTransform.sizeDelta = new Vector2(444.0f, 161.0f);

					if (tamano == Tamano.GRANDE_1)
					{
						rectTransform.sizeDelta = new Vector2(460.0f, 260.0f);
					}

				fondoBocadillo.sprite = spriteHorizontal;
				// A negative sizeDelta makes the text rect smaller than the span of its anchors,
				// which leaves a margin inside the background.
				textoBocadillo.rectTransform.sizeDelta = new Vector2(-80.0f, -15.0f);
				switch (nuevaOrientacion)
				{
					case Orientacion.INFERIOR_IZQUIERDA:
						textoBocadillo.rectTransform.anchoredPosition = new Vector2(20.0f, -7.5f);
						// Only the background is mirrored by a negative scale, so the text never
						// flips. A pivot x of 0 or 1 places the anchor point at the left or right
						// edge.
						fondoBocadillo.rectTransform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
						rectTransform.pivot = new Vector2(0.0f, 0.35f);
						break;
					case Orientacion.INFERIOR_DERECHA:
						textoBocadillo.rectTransform.anchoredPosition = new Vector2(-20.0f, -7.5f);
						fondoBocadillo.rectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						rectTransform.pivot = new Vector2(1.0f, 0.35f);
						break;
					case Orientacion.SUPERIOR_IZQUIERDA:
						textoBocadillo.rectTransform.anchoredPosition = new Vector2(20.0f, -7.5f);
						fondoBocadillo.rectTransform.localScale = new Vector3(-1.0f, -1.0f, 1.0f);
						rectTransform.pivot = new Vector2(0.0f, 0.7f);
						break;
					case Orientacion.SUPERIOR_DERECHA:
						textoBocadillo.rectTransform.anchoredPosition = new Vector2(-20.0f, -7.5f);
						fondoBocadillo.rectTransform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
						rectTransform.pivot = new Vector2(1.0f, 0.7f);
						break;
				}
            }
            else if (modo == Modo.VERTICAL)
            {
               	// In vertical mode a pivot y of 0 or 1 makes the bubble extend up or down from the
               	// anchor, and an x of 0.22 or 0.78 offsets it toward one side.
               	rectTransform.sizeDelta = new Vector2(389.0f, 207.0f);
				fondoBocadillo.sprite = spriteVertical;
				textoBocadillo.rectTransform.sizeDelta = new Vector2(-38.0f, -70.0f);
				switch (nuevaOrientacion)
				{
					case Orientacion.INFERIOR_IZQUIERDA:
						textoBocadillo.rectTransform.anchoredPosition = new Vector2(-1.0f, 10.0f);
						fondoBocadillo.rectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						rectTransform.pivot = new Vector2(0.22f, 0.0f);
						break;
					case Orientacion.INFERIOR_DERECHA:
						textoBocadillo.rectTransform.anchoredPosition = new Vector2(-1.0f, 10.0f);
						fondoBocadillo.rectTransform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
						rectTransform.pivot = new Vector2(0.78f, 0.0f);
						break;
					case Orientacion.SUPERIOR_IZQUIERDA:
						textoBocadillo.rectTransform.anchoredPosition = new Vector2(-1.0f, -25.0f);
						fondoBocadillo.rectTransform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
						rectTransform.pivot = new Vector2(0.22f, 1.0f);
						break;
					case Orientacion.SUPERIOR_DERECHA:
						textoBocadillo.rectTransform.anchoredPosition = new Vector2(-1.0f, -25.0f);
						fondoBocadillo.rectTransform.localScale = new Vector3(-1.0f, -1.0f, 1.0f);
						rectTransform.pivot = new Vector2(0.78f, 1.0f);
						break;
				}
            }
		}

		/// <summary>
		/// Setting the scale to zero keeps the bubble invisible until Muestra animates it. This
		/// must run before Muestra, which reads the orientation, mode and size copied here.
		/// </summary>
		public void Inicializa(PuntoBocadillo punto)
		{
			localScale = Vector3.zero;
			parent = punto.transform;
			position = punto.position;
			orientacion = punto.orientacionBocadillo;
			tamano = punto.tamanoBocadillo;
			modo = punto.modoBocadillo;
		}

		
		//=============================================================================================
		// MOSTRAR Y OCULTAR
		//=============================================================================================
		public bool AutoOculta()
		{
			return autoOculta;
		}

		public void AutoOculta(bool auto)
		{
			autoOculta = auto;
			// Passing false sets the delay to 0, and either value resets the elapsed time, so
			// re-arming restarts the countdown.
			autoOcultaTiempo = (auto) ? Config.tiempoBocadilloAutoOculta : 0.0f;
			autoOcultaTiempoTranscurrido = 0.0f;
		}

		public void AutoOculta(float tiempo)
		{
			// A time of 0 or less disables auto-hide; 3.0 hides the bubble on the first frame
			// after 3 seconds of being visible.
			autoOculta = (tiempo > 0.0f) ? true : false;
			autoOcultaTiempo = (tiempo > 0.0f) ? tiempo : 0.0f;
			autoOcultaTiempoTranscurrido = 0.0f;
		}

		public void Muestra()
		{
			Muestra(null);
		}

		public void Muestra(Action callback)
		{
			// Ignored while any animation is running, including a hide in progress.
			if (!animando)
			{
				ActualizaOrientacion(orientacion);

				animando = true;
				callbackMuestra = callback;
				// Stopping first clears any tween still running on this object before the new one
				// starts.
				iTween.Stop(gameObject);
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 0.0f,
					"to", 1.0f,
					"time", Config.tiempoBocadilloMuestra,
					"ignoretimescale", true,
					"easetype", "easeOutElastic",
					"onupdate", "MuestraPaso",
					"oncomplete", "MuestraCompleto"));
			}
		}

		public void Oculta()
		{
			Oculta(null);
		}

		public void Oculta(Action callback)
		{
			// This condition amounts to !animando || !visible. A hide may cut into an unfinished
			// show, and its Stop means MuestraCompleto and the show callback never run, but a
			// second hide during a hide is ignored because visible is still true.
			if (!animando || (animando && !visible))
			{
				animando = true;
				callbackOculta = callback;
				iTween.Stop(gameObject);
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 1.0f,
					"to", 0.0f,
					"time", Config.tiempoBocadilloOculta,
					"ignoretimescale", true,
					"easetype", "easeOutCirc",
					"onupdate", "OcultaPaso",
					"oncomplete", "OcultaCompleto"));
			}
		}

		//=============================================================================================
		// ANIMACIONES
		//=============================================================================================
		private void MuestraPaso(float paso)
		{
			// Alpha reaches 1 at half the progress, for example 0.25 gives 0.5. The scale follows
			// the step unclamped, so easeOutElastic can briefly make the bubble larger than full
			// size, while alpha stays capped at 1.
			float alfa = paso * 2.0f;
			if (alfa > 1.0f)
			{
				alfa = 1.0f;
			}
			float escala = paso;
			fondoBocadillo.color = new Color(fondoBocadillo.color.r, fondoBocadillo.color.g, fondoBocadillo.color.b, alfa);
			textoBocadillo.color = new Color(textoBocadillo.color.r, textoBocadillo.color.g, textoBocadillo.color.b, alfa);
			GetComponent<RectTransform>().localScale = new Vector3(escala, escala, 1.0f);
		}

		private void MuestraCompleto()
		{
			if (animando)
			{
				animando = false;
				MuestraPaso(1);
				visible = true;

				if (callbackMuestra != null)
				{
					callbackMuestra();
				}
			}
		}

		/// <summary>
		/// During a hide the step falls from 1 to 0, so the alpha stays at 1 until the step reaches
		/// 0.5 and then fades. The scale is clamped at 0.
		/// </summary>
		private void OcultaPaso(float paso)
		{
			float alfa = paso * 2.0f;
			if (alfa > 1.0f)
			{
				alfa = 1.0f;
			}
			float escala = paso;
			if (escala < 0.0f)
			{
				escala = 0.0f;
			}
			fondoBocadillo.color = new Color(fondoBocadillo.color.r, fondoBocadillo.color.g, fondoBocadillo.color.b, alfa);
			textoBocadillo.color = new Color(textoBocadillo.color.r, textoBocadillo.color.g, textoBocadillo.color.b, alfa);
			GetComponent<RectTransform>().localScale = new Vector3(escala, escala, 1.0f);
		}

		private void OcultaCompleto()
		{
			if (animando)
			{
				animando = false;
				OcultaPaso(0);
				visible = false;

				if (callbackOculta != null)
				{
					callbackOculta();
				}

				// Destroying the object here makes every bubble single-use; showing a message
				// again needs a new Crea.
				Destroy(gameObject);
			}
		}
	}
}
