/*
 * Fills up to three daily achievement slots and refreshes a countdown to the end of the day four
 * times a second. FichaJuego calls ConfiguraLogros with the user's daily achievements for the
 * active game, or with null to show a registration message in place of the slots. The displayed
 * state of each slot comes from UsuarioLocal and Core.JuegoActivo, not from the passed values.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
	public class FichaJuegoLogrosDiarios : MonoBehaviour
	{
		private LogroDiarioFicha[] fichasLogro;
		private Text textoTiempo;
		private GameObject relojTiempo;
		private GameObject textoRegistro;
		private float tiempoActualiza;

		void Awake()
		{
			// Exactly three slots exist, so at most three achievements can be displayed.
			fichasLogro = new LogroDiarioFicha[3];
			fichasLogro[0] = transform.Find("Logro 1").GetComponent<LogroDiarioFicha>();
			fichasLogro[1] = transform.Find("Logro 2").GetComponent<LogroDiarioFicha>();
			fichasLogro[2] = transform.Find("Logro 3").GetComponent<LogroDiarioFicha>();

			textoTiempo = transform.Find("Reloj/Tiempo Restante Dia").GetComponent<Text>();
			relojTiempo = transform.Find("Reloj").transform.gameObject;
			textoRegistro = transform.Find("Texto Registro").transform.gameObject;
		}

		void Start()
		{
			ConfiguraAcciones();
		}

		void Update()
		{
			// Update runs whether or not the user is logged in.
			tiempoActualiza += Time.deltaTime;

			if(tiempoActualiza >= 0.25f)
			{
				// Subtracting 0.25, rather than resetting to zero, keeps the leftover time, so
				// refreshes stay on a steady 0.25 s rhythm.
				tiempoActualiza -= 0.25f;
				ActualizaTiempo();
			}
		}

		private void ConfiguraAcciones()
		{
			// With a login, the clock text is filled as soon as the object starts, before the
			// first 0.25 s passes.
			if(UsuarioLocal.Usuario.Logueado)
			{
				tiempoActualiza = 0;
				ActualizaTiempo();
			}
		}

		private void ActualizaTiempo()
		{
			textoTiempo.text = FormateaTiempo(Core.SegundosRestantesDia);
		}

		public void ConfiguraLogros(Dictionary<LogroDefinicion.Cual, LogroDefinicion> logrosDiarios)
		{
			if(logrosDiarios != null)
			{
				textoRegistro.gameObject.SetActive(false);
				relojTiempo.gameObject.SetActive(true);

				fichasLogro[0].gameObject.SetActive(true);
				fichasLogro[1].gameObject.SetActive(true);
				fichasLogro[2].gameObject.SetActive(true);

				int i = 0;
				// Slots are filled in the dictionary's enumeration order.
				foreach(KeyValuePair<LogroDefinicion.Cual, LogroDefinicion> keyPair in logrosDiarios)
				{
					DatosJuego.Logro datosLogro = Core.JuegoActivo.DatosLogro(keyPair.Key);

					fichasLogro[i].Cual = keyPair.Key;
					fichasLogro[i].Descripcion = datosLogro.descripcion;
					fichasLogro[i].ImagenCompletado = datosLogro.imagenOn;
					fichasLogro[i].ImagenPendiente = datosLogro.imagenOff;

					// The state is read again from the user's data for the active game. Every key
					// in the passed dictionary must exist there.
					Dictionary<LogroDefinicion.Cual, LogroDefinicion> logrosDiariosActuales = UsuarioLocal.Usuario.LogrosDiarios[Core.JuegoActivo.idJuego];
					// estado 1 or more means achieved, and 99 or more means also collected. Avance
					// reads as progress over maximum, for example "3/10".
					fichasLogro[i].Logrado = logrosDiariosActuales[keyPair.Key].estado >= 1;
					fichasLogro[i].Cobrado = logrosDiariosActuales[keyPair.Key].estado >= 99;
					fichasLogro[i].Avance = logrosDiariosActuales[keyPair.Key].progreso + "/" + datosLogro.progresoMaximo;
					fichasLogro[i].Codigo = logrosDiariosActuales[keyPair.Key].codigo;

					// Every slot shows the same fixed reward of 250.
					fichasLogro[i].Recompensa = 250;

					i++;
				}
				// Las fichas que no se llenan se ocultan.
				for(; i < fichasLogro.Length; i++) fichasLogro[i].gameObject.SetActive(false);
			}
			else
			{
				textoRegistro.gameObject.SetActive(true);
				// Only in offline mode is the message replaced. Otherwise the text set in the
				// scene stays.
				if(UsuarioLocal.Usuario.ModoOffline)
				{
					textoRegistro.GetComponent<Text>().text="Los logros diarios no están disponibles sin conexión.";
				}
				relojTiempo.gameObject.SetActive(false);

				fichasLogro[0].gameObject.SetActive(false);
				fichasLogro[1].gameObject.SetActive(false);
				fichasLogro[2].gameObject.SetActive(false);
			}
		}

		public string FormateaTiempo(float tiempo)
		{
			// A negative remaining time is clamped, so the clock shows 00:00:00 after the day
			// ends.
			if(tiempo < 0)
			{
				tiempo = 0;
			}
			int tiempoInt = Mathf.FloorToInt(tiempo);

			int minutos = Mathf.FloorToInt(tiempoInt / 60);
			int segundos = Mathf.FloorToInt(tiempoInt % 60);
			// For example, 3725.9 s floors to 3725, which gives 62 minutes and 5 seconds. That
			// becomes 1 hour and 2 minutes, so the result is "01:02:05". Hours are not capped, so
			// 100 or more prints three digits.
			int horas = Mathf.FloorToInt(minutos / 60);
			minutos = Mathf.FloorToInt(minutos % 60);

			string cadena = string.Empty;

			if(horas < 10)
			{
				cadena += "0";
			}
			cadena += horas + ":";

			if(minutos < 10)
			{
				cadena += "0";
			}
			cadena += minutos + ":";

			if(segundos < 10)
			{
				cadena += "0";
			}
			cadena += segundos;

			return cadena;
		}
	}
}
