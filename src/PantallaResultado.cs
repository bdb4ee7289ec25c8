/*
 * Shows the end-of-match results as a timed sequence of popups over a dimmed background. Muestra
 * first fills every block from the active game's result through ConfiguraPantalla. MuestraResto
 * then chains callbacks: the coins, packs and daily-achievement block appears, stays up, hides,
 * and then the mission message, the block for the current mode and the total-score block appear
 * together. ConfiguraPantalla stores modoJuego, puntosResultados and misionCumplida, which that
 * chain and Oculta read later, so it must run before either. Oculta closes the last stage and
 * clears the flags only when the background fade has finished.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
	public class PantallaResultado : MonoBehaviour
	{
		/// <summary>
		/// Set through OnContinuar and read when the total block's button is clicked.
		/// </summary>
		Action callbackContinuar;

		FondoNegro fondoNegro;
		PantallaResultadoCuadro bloqueMeta;
		PantallaResultadoCuadro bloqueContrarreloj;
		PantallaResultadoCuadro bloqueLetras;
		PantallaResultadoCuadro bloqueResto;
		PantallaResultadoCuadro bloquePuntuacionTotal;
		PantallaResultadoMensaje mensajeMision;
		ConfetiFinalPartida confeti;

		Text bloqueMetaPuesto;
		Text bloqueMetaPuestoPuntos;
		BloqueAnimado bloqueMetaPuestoEstrella;

		Text bloqueContrarrelojSegundos;
		Text bloqueContrarrelojSegundosPuntos;
		BloqueAnimado bloqueContrarrelojSegundosEstrella;

		Text bloqueContrarrelojObstaculos;
		Text bloqueContrarrelojObstaculosPuntos;
		BloqueAnimado bloqueContrarrelojObstaculosEstrella;

		Text bloqueLetrasLetras;
		Text bloqueLetrasLetrasPuntos;
		BloqueAnimado bloqueLetrasLetrasEstrella;

		RectTransform bloqueRestoPacksRectTransform;
		Text bloqueRestoPacksP;
		Text bloqueRestoPacksG;
		Text bloqueRestoPacksPuntos;
		BloqueAnimado bloqueRestoPacksEstrella;

		RectTransform bloqueRestoMonedasRectTransform;
		Text bloqueRestoMonedas;
		Text bloqueRestoMonedasPuntos;
		BloqueAnimado bloqueRestoMonedasEstrella;

		GameObject bloqueRestoLogrosGameObject;
		Image[] bloqueRestoLogros;
		Text bloqueRestoLogrosPuntos;
		BloqueAnimado bloqueRestoLogrosEstrella;

		Text bloquePuntuacionTotalPuntosTotal;
		Button bloquePuntuacionTotalBoton;

		/// <summary>
		/// Base pause in seconds; the first block stays up for 1.5 * 1.5 = 2.25 seconds.
		/// </summary>
		float tiempoPantallas = 1.5f;

		Modo modoJuego;
		/// <summary>
		/// Points per category from CalculadorPuntos, as read here: 0 is coins, 1 packs, 3 daily
		/// achievements, 4 the mode's main result, and 5 obstacles in the time-trial mode. Index 2
		/// is not shown in any block but still counts in the total.
		/// </summary>
		int[] puntosResultados;

		bool misionCumplida;

		/// <summary>
		/// Stays true from Muestra until Oculta's fade ends, so it gates both methods: Muestra runs
		/// only when it is false and Oculta only when it is true.
		/// </summary>
		bool animando = false;
		bool visible = false;

		//---
		void Awake()
		{
			fondoNegro = transform.Find("Fondo Negro").GetComponent<FondoNegro>();
			bloqueMeta = transform.Find("Bloque Meta").GetComponent<PantallaResultadoCuadro>();
			bloqueContrarreloj = transform.Find("Bloque Contrarreloj").GetComponent<PantallaResultadoCuadro>();
			bloqueLetras = transform.Find("Bloque Letras").GetComponent<PantallaResultadoCuadro>();
			bloqueResto = transform.Find("Bloque Resto").GetComponent<PantallaResultadoCuadro>();
			bloquePuntuacionTotal = transform.Find("Bloque Puntuacion Total").GetComponent<PantallaResultadoCuadro>();
			mensajeMision = transform.Find("Mensaje").GetComponent<PantallaResultadoMensaje>();
			confeti = transform.Find("Confeti").GetComponent<ConfetiFinalPartida>();

			bloqueMetaPuesto = bloqueMeta.transform.Find("Cuadro Meta/Imagen Meta/Puesto").GetComponent<Text>();
			bloqueMetaPuestoPuntos = bloqueMeta.transform.Find("Cuadro Meta/Puntos/Numero Puntos").GetComponent<Text>();
			bloqueMetaPuestoEstrella = bloqueMeta.transform.Find("Cuadro Meta/Puntos").GetComponent<BloqueAnimado>();

			bloqueContrarrelojSegundos = bloqueContrarreloj.transform.Find("Cuadro Contrarreloj/Imagen Contrarreloj/Tiempo").GetComponent<Text>();
			bloqueContrarrelojSegundosPuntos = bloqueContrarreloj.transform.Find("Cuadro Contrarreloj/Puntos/Numero Puntos").GetComponent<Text>();
			bloqueContrarrelojSegundosEstrella = bloqueContrarreloj.transform.Find("Cuadro Contrarreloj/Puntos").GetComponent<BloqueAnimado>();

			bloqueContrarrelojObstaculos = bloqueContrarreloj.transform.Find("Cuadro Obstaculos/Imagen Obstaculos/Cuenta").GetComponent<Text>();
			bloqueContrarrelojObstaculosPuntos = bloqueContrarreloj.transform.Find("Cuadro Obstaculos/Puntos/Numero Puntos").GetComponent<Text>();
			bloqueContrarrelojObstaculosEstrella = bloqueContrarreloj.transform.Find("Cuadro Obstaculos/Puntos").GetComponent<BloqueAnimado>();

			bloqueLetrasLetras = bloqueLetras.transform.Find("Cuadro Letras/Imagen Letras/Cuenta").GetComponent<Text>();
			bloqueLetrasLetrasPuntos = bloqueLetras.transform.Find("Cuadro Letras/Puntos/Numero Puntos").GetComponent<Text>();
			bloqueLetrasLetrasEstrella = bloqueLetras.transform.Find("Cuadro Letras/Puntos").GetComponent<BloqueAnimado>();

			bloqueRestoPacksRectTransform = bloqueResto.transform.Find("Cuadro Packs").GetComponent<RectTransform>();
			bloqueRestoPacksP = bloqueResto.transform.Find("Cuadro Packs/Imagen Packs/Cuenta Pequenos").GetComponent<Text>();
			bloqueRestoPacksG = bloqueResto.transform.Find("Cuadro Packs/Imagen Packs/Cuenta Grandes").GetComponent<Text>();
			bloqueRestoPacksPuntos = bloqueResto.transform.Find("Cuadro Packs/Puntos/Numero Puntos").GetComponent<Text>();
			bloqueRestoPacksEstrella = bloqueResto.transform.Find("Cuadro Packs/Puntos").GetComponent<BloqueAnimado>();

			bloqueRestoMonedasRectTransform = bloqueResto.transform.Find("Cuadro Monedas").GetComponent<RectTransform>();
			bloqueRestoMonedas = bloqueResto.transform.Find("Cuadro Monedas/Imagen Monedas/Cuenta").GetComponent<Text>();
			bloqueRestoMonedasPuntos = bloqueResto.transform.Find("Cuadro Monedas/Puntos/Numero Puntos").GetComponent<Text>();
			bloqueRestoMonedasEstrella = bloqueResto.transform.Find("Cuadro Monedas/Puntos").GetComponent<BloqueAnimado>();

			bloqueRestoLogrosGameObject = bloqueResto.transform.Find("Cuadro Logros Diarios").transform.gameObject;
			// Three fixed slots for the daily achievements, filled in order by ConfiguraPantalla.
			bloqueRestoLogros = new Image[3];
			bloqueRestoLogros[0] = bloqueResto.transform.Find("Cuadro Logros Diarios/Logros/Logro 1").GetComponent<Image>();
			bloqueRestoLogros[1] = bloqueResto.transform.Find("Cuadro Logros Diarios/Logros/Logro 2").GetComponent<Image>();
			bloqueRestoLogros[2] = bloqueResto.transform.Find("Cuadro Logros Diarios/Logros/Logro 3").GetComponent<Image>();
			bloqueRestoLogrosPuntos = bloqueResto.transform.Find("Cuadro Logros Diarios/Puntos/Numero Puntos").GetComponent<Text>();
			bloqueRestoLogrosEstrella = bloqueResto.transform.Find("Cuadro Logros Diarios/Puntos").GetComponent<BloqueAnimado>();

			bloquePuntuacionTotalPuntosTotal = bloquePuntuacionTotal.transform.Find("Cuadro Puntuacion Total/Puntos Final/Numero Puntos").GetComponent<Text>();
			bloquePuntuacionTotalBoton = bloquePuntuacionTotal.transform.Find("Cuadro Puntuacion Total/Boton Aceptar").GetComponent<Button>();
		}

		//---
		void Start()
		{
			// Every block starts hidden and appears only through the chain in MuestraResto.
			bloqueMeta.Visible = false;
			bloqueContrarreloj.Visible = false;
			bloqueLetras.Visible = false;
			bloqueResto.Visible = false;
			bloquePuntuacionTotal.Visible = false;
			mensajeMision.Visible = false;
		}

		//---
		public void Muestra()
		{
			if (!animando)
			{
				// This must run first because the blocks and callbacks below read the fields it
				// sets.
				ConfiguraPantalla(Core.JuegoActivo.resultadoPartida);

				animando = true;
				visible = true;

				fondoNegro.Muestra(0.5f);

				SonidosMenu.PopupAbrir();

				MuestraResto();
			}
		}

		public void Oculta()
		{
			Oculta(null);
		}

		public void Oculta(Action callback)
		{
			if (animando)
			{
				// Hides only the mode block that MuestraResto showed for this modoJuego. Each star
				// is hidden only when its points are above zero, the same condition under which it
				// was shown.
				switch (modoJuego)
				{
					case Modo.CR_LLEGAR_A_META:
						bloqueMeta.Oculta();

						if (puntosResultados[4] > 0) bloqueMetaPuestoEstrella.Oculta();

						break;

					case Modo.CR_OBSTACULOS_CONTRARELOJ:
						bloqueContrarreloj.Oculta();

						if (puntosResultados[4] > 0) bloqueContrarrelojSegundosEstrella.Oculta();
						if (puntosResultados[5] > 0) bloqueContrarrelojObstaculosEstrella.Oculta();

						break;

					case Modo.CR_LETRAS_SLALOM:
						bloqueLetras.Oculta();

						if (puntosResultados[4] > 0) bloqueLetrasLetrasEstrella.Oculta();

						break;
				}

				mensajeMision.Oculta();
				bloquePuntuacionTotal.Oculta();

				// The flags are cleared and the caller's callback runs only from the fade's
				// completion callback, not when Oculta is called.
				fondoNegro.Oculta
				(
					() => {
						animando = false;
						visible = false;

						if (callback != null) callback();
					},

					0.5f
				);
			}
		}

		//---
		IEnumerator Temporizador(float segundos, Action callback)
		{
			// Waits on the object Core returns, then runs the callback. It is started with
			// StartCoroutine, so it stops if this component's object is disabled or destroyed.
			yield return Core.WaitForSecondsReales(segundos);

			if (callback != null) callback();
		}

		//---
		void MuestraResto()
		{
			SonidosMenu.PopupAbrir();

			bloqueResto.Muestra
			(
				() =>
				{
					// Stars appear only for categories that earned points, and only after the
					// block's own show animation ends.
					if (puntosResultados[0] > 0) bloqueRestoMonedasEstrella.Muestra();
					if (puntosResultados[1] > 0) bloqueRestoPacksEstrella.Muestra();
					if (puntosResultados[3] > 0) bloqueRestoLogrosEstrella.Muestra();

					StartCoroutine
					(
						Temporizador
						(
							tiempoPantallas * 1.5f,

							() => 
							{
								// Everything after this waits for the rest block to finish hiding,
								// so the two stages never overlap on screen.
								bloqueResto.Oculta
								(
									() =>
									{
										SonidosMenu.PopupAbrir();

										mensajeMision.Muestra();

										// Confetti plays only when ConfiguraPantalla marked the
										// mission as met.
										if (misionCumplida) confeti.Emite();

										switch (modoJuego)
										{
											case Modo.CR_LLEGAR_A_META:
												bloqueMeta.Muestra
												(
													() =>
													{
														if (puntosResultados[4] > 0) bloqueMetaPuestoEstrella.Muestra();
													}
												);

												break;

											case Modo.CR_OBSTACULOS_CONTRARELOJ:
												bloqueContrarreloj.Muestra
												(
													() =>
													{
														if (puntosResultados[4] > 0) bloqueContrarrelojSegundosEstrella.Muestra();
														if (puntosResultados[5] > 0) bloqueContrarrelojObstaculosEstrella.Muestra();
													}
												);

												break;

											case Modo.CR_LETRAS_SLALOM:
												bloqueLetras.Muestra
												(
													() =>
													{
														if (puntosResultados[4] > 0) bloqueLetrasLetrasEstrella.Muestra();
													}
												);

												break;
										}

										// The total block shows alongside the mode block, not
										// after it.
										bloquePuntuacionTotal.Muestra
										(
											() =>
											{
												// Clearing listeners first keeps repeated showings
												// from stacking extra listeners, which would
												// otherwise run callbackContinuar once per showing
												// on a single click.
												bloquePuntuacionTotalBoton.onClick.RemoveAllListeners();
												bloquePuntuacionTotalBoton.onClick.AddListener(() => {if (callbackContinuar != null) callbackContinuar();});
											}
										);
									}
								);
							}
						)
					);
				}
			);
		}

		//---
		void ConfiguraPantalla(ResultadoPartida resultado)
		{
			// The mode comes from the local user's stored choice for the active game id, not from
			// the result passed in.
			modoJuego = UsuarioLocal.Usuario.ModoJuego[Core.JuegoActivo.idJuego];

			// Points are computed from Core.JuegoActivo.resultadoPartida, the same object Muestra
			// passes in as resultado.
			puntosResultados = CalculadorPuntos.CalculaPuntos(Core.JuegoActivo.resultadoPartida);

			bloqueRestoMonedas.text = resultado.monedasRecogidas.ToString();
			bloqueRestoMonedasPuntos.text = "+" + puntosResultados[0];
			// Stars are hidden on every configure so that ones shown in an earlier match do not
			// carry over.
			bloqueRestoMonedasEstrella.Visible = false;

			bloqueRestoPacksP.text = resultado.cyvarexPequenosRecogidos.ToString();
			bloqueRestoPacksG.text = resultado.cyvarexGrandesRecogidos.ToString();
			bloqueRestoPacksPuntos.text = "+" + puntosResultados[1];
			bloqueRestoPacksEstrella.Visible = false;

			// Misión
			misionCumplida = false;
			mensajeMision.Visible = false;

			// Mission rules per mode: a finishing position of exactly 1, a time margin above zero,
			// or exactly 7 letters captured. Position 1 shows as "1º" and a 3-second margin as 3".
			switch (modoJuego)
			{
				case Modo.CR_LLEGAR_A_META:
					bloqueMetaPuesto.text = resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_POSICION_LLEGADA].ToString() + "º";
					bloqueMetaPuestoPuntos.text = "+" + puntosResultados[4];
					bloqueMetaPuestoEstrella.Visible = false;

					if (resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_POSICION_LLEGADA] == 1) misionCumplida = true;
					break;

				case Modo.CR_OBSTACULOS_CONTRARELOJ:
					bloqueContrarrelojSegundos.text = resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_SEGUNDOS_MARGEN_CONTRARRELOJ].ToString() + "\"";
					bloqueContrarrelojSegundosPuntos.text = "+" + puntosResultados[4];
					bloqueContrarrelojSegundosEstrella.Visible = false;

					if (resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_SEGUNDOS_MARGEN_CONTRARRELOJ] > 0) misionCumplida = true;

					bloqueContrarrelojObstaculos.text = resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_OBSTACULOS_SUPERADOS_CONTRARRELOJ].ToString();
					bloqueContrarrelojObstaculosPuntos.text = "+" + puntosResultados[5];
					bloqueContrarrelojObstaculosEstrella.Visible = false;
					break;

				case Modo.CR_LETRAS_SLALOM:
					bloqueLetrasLetras.text = resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_LETRAS_CAPTURADAS].ToString();
					bloqueLetrasLetrasPuntos.text = "+" + puntosResultados[4];
					bloqueLetrasLetrasEstrella.Visible = false;

					if (resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_LETRAS_CAPTURADAS] == 7) misionCumplida = true;
					break;
			}

			mensajeMision.GetComponent<Text>().text = misionCumplida ? "¡ MISIÓN CUMPLIDA !" : "¡ MISIÓN NO SUPERADA !";
			
			if (UsuarioLocal.Usuario.Logueado)
			{
				bloqueRestoLogrosGameObject.SetActive(true);

				// Logged-in users get the achievements row, and the packs and coins boxes move to
				// y 75; otherwise the row is hidden and the boxes move to y -75.
				bloqueRestoPacksRectTransform.anchoredPosition = new Vector2(bloqueRestoPacksRectTransform.anchoredPosition.x, 75);
				bloqueRestoMonedasRectTransform.anchoredPosition = new Vector2(bloqueRestoMonedasRectTransform.anchoredPosition.x, 75);

				var logros = UsuarioLocal.Usuario.LogrosDiarios[Core.JuegoActivo.idJuego];

				int idx = 0;
				foreach (var logro in logros)
				{
					DatosJuego.Logro definicionLogro = Core.JuegoActivo.DatosLogro(logro.Key);

					// The default is the off image. If LogroYaConseguido returns true,
					// imagenAnteriores is used instead. Otherwise the on image is used only when
					// this result lists the achievement as unlocked and LogroConseguido also
					// returns true.
					Sprite imagen = definicionLogro.imagenOff;

					if (UsuarioLocal.Usuario.LogroYaConseguido(logro.Key))
					{
						imagen = definicionLogro.imagenAnteriores;
					}
					else
					{
						if (Array.IndexOf(resultado.logrosDesbloqueados, logro.Key) >= 0)
						{
							if (UsuarioLocal.Usuario.LogroConseguido(logro.Key)) imagen = definicionLogro.imagenOn;
						}
					}

					bloqueRestoLogros[idx].sprite = imagen;

					idx++;
				}

				bloqueRestoLogrosPuntos.text = "+" + puntosResultados[3];
				bloqueRestoLogrosEstrella.Visible = false;
			}
			else
			{
 				bloqueRestoLogrosGameObject.SetActive(false);

				bloqueRestoPacksRectTransform.anchoredPosition = new Vector2(bloqueRestoPacksRectTransform.anchoredPosition.x, -75);
				bloqueRestoMonedasRectTransform.anchoredPosition = new Vector2(bloqueRestoMonedasRectTransform.anchoredPosition.x, -75);
			}

			// Resultado final
			int total = 0;
			foreach (var v in puntosResultados) total += v;
			// Sum of every category, multiplied by UsuarioLocal.Usuario.XP; for points 10, 5, 0,
			// 20, 30, 0 and XP 2, the text is 65 * 2 = 130.
			bloquePuntuacionTotalPuntosTotal.text = (total * UsuarioLocal.Usuario.XP).ToString();
		}

		//---
		public Action OnContinuar
		{
			// Set-only. The button listener reads it at click time, so it can be assigned any time
			// before the click.
			set{callbackContinuar = value;}
		}

		public bool Visible
		{
			// Writing this only changes the flag; it shows or hides nothing.
			set{visible = value;}
			get{return visible;}
		}
	}
}
