/*
 * Serves as the game's persistent hub: one scene component whose static members hold the player's
 * coins, energy blocks and packs, the active game definition, scene loading and pending callbacks
 * for ads, sharing and direct access. Callers change a balance through AnadeMonedas,
 * ConsumeMonedas, AnadeEnergia or FinPartida. These update UsuarioLocal.Usuario, answer the
 * caller's callback and raise the matching OnCambio event. Each frame, Update polls the shared
 * static state: it fires load and match-end callbacks, regenerates energy from the stored
 * timestamp and toggles debug mode. The static accessors reach instance fields through the
 * instance stored in Awake, so that component must exist and be awake first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CyvaRex.SportsParty {

	/// <summary>
	/// Most members are static. Each pending result callback is a single static field, so a second
	/// request of the same kind made before the first answers replaces the earlier callback.
	/// </summary>
	public class Core : MonoBehaviour {

		// Singleton
		private static Core instancia;

		/// <summary>
		/// Camera used for screen proportion and width; it is read through the static Proporcion,
		/// AnchoPantalla and Camara.
		/// </summary>
		public Camera CamaraGUI     ;  

		/// <summary>
		/// Set only through JuegoActivo, which also applies the user's saved unlocks.
		/// </summary>
		private static DefinicionJuego juegoActivo;

		#region COMPORTAMIENTOS

		// Awake
		void Awake () {

			// Stores this component as the static instance. Every static accessor that reads
			// instancia throws NullReferenceException if used before this runs, except
			// SegundosRestantes, which returns -1.
			instancia = GetComponent<Core>();

		}

		//Update
		void Update () {

			// Activo o desactivo el modo debug
			if (Input.GetKey(KeyCode.Alpha1) && Input.GetKey(KeyCode.Alpha8) && Input.GetKey(KeyCode.Alpha0) && Config.debugPosible) {
				// Holding 1, 8 and 0 together toggles debug once. It then blocks further toggles
				// until DebugPosible re-allows them after 0.35 real seconds; without this block
				// the flag would flip every frame the keys stay down.
				Config.debugPosible = false;
				Config.debugEnabled = !Config.debugEnabled;
				StartCoroutine(DebugPosible());
			}

			// Aviso juego cargado
			if (cargaEscena != null && cargaEscena.isDone) {
				// Cleared before the callbacks run, so they fire once per load and a load started
				// from inside a callback is not wiped out.
				cargaEscena = null;
				if (callbackCargado != null) callbackCargado();
				if (callbackCargaEscena != null) callbackCargaEscena();
			}

			// Actualizo estado de partida finalizada
			if (partidaFinalizada) {
				// PartidaFinalizada only raises this flag. The callback itself runs here on the
				// next Update, and resetting the flag first makes it fire once per raise.
				partidaFinalizada = false;
				if (callbackPartidaFinalizada != null) callbackPartidaFinalizada();
			}

			// Buscando bloque energía...
			if (UsuarioLocal.Usuario.LastBloqueEnergiaCual < 5){
				// LastBloqueEnergiaCual counts full blocks from 0 to 5, and
				// LastBloqueEnergiaCuando is the Unix time when the current block began charging;
				// regeneration runs only below 5.
				segundosRestantesEnergia = Config.segundosParaNuevaEnergia - SegundosPasados(UsuarioLocal.Usuario.LastBloqueEnergiaCuando);
				if (segundosRestantesEnergia <= 0){

					// Se ha acumulado la nueva energía?
					int lotes = Mathf.FloorToInt(SegundosPasados(UsuarioLocal.Usuario.LastBloqueEnergiaCuando) / Config.segundosParaNuevaEnergia);
					// Example with segundosParaNuevaEnergia at 600: 1500 seconds elapsed and 2
					// blocks give lotes 2 and cual 4, and the timestamp moves 1200 seconds
					// forward, so 300 seconds of progress remain.
					int cual = UsuarioLocal.Usuario.LastBloqueEnergiaCual + lotes;

					// Capped at 5. When full, the countdown reads 0 and regeneration stops,
					// because the guard above no longer passes.
					if (cual >= 5){
						cual = 5;
						segundosRestantesEnergia = 0;
					}

					// Advances by whole blocks only, so partial progress carries over.
					UsuarioLocal.Usuario.LastBloqueEnergiaCuando += (lotes * Config.segundosParaNuevaEnergia);
					UsuarioLocal.Usuario.LastBloqueEnergiaCual = cual;

					// Raised once per regeneration step, after the stored count and timestamp are
					// updated.
					if (cambioEnergia != null) cambioEnergia();

				}
			}

		}

		#endregion

		/// <summary>
		/// Text shown by the debug GUI; it is refreshed only when the DESBLOQUEOS button is
		/// pressed.
		/// </summary>
		string cadenaDesbloqueos = "... NO EJECUTADO ...";

		/// <summary>
		/// Draws debug-only buttons. They add coins or packs, call the online redeem and
		/// achievement services, simulate ad and share replies through VideoCartelaFin and
		/// CompartirFin, and show or delete the cr_desbloqueos preference.
		/// </summary>
		void OnGUI () {

			if (Config.debugEnabled) {

				GUI.color = Color.magenta;
				if (GUI.Button(new Rect(20, 210, 100, 30), "+1000 O")) {
					AnadeMonedas(1000, "boton_debug", (resultado) => {});
				}

				GUI.color = Color.cyan;
				if (GUI.Button(new Rect(130, 210, 90, 30), "+1 PACK P")) {
					UsuarioLocal.Usuario.PacksPequenos++;
					cambioPacks();
				}
				if (GUI.Button(new Rect(230, 210, 90, 30), "+1 PACK G")) {
					UsuarioLocal.Usuario.PacksGrandes++;
					cambioPacks();
				}

				if (GUI.Button(new Rect(20, 250, 100, 30), "REDIME")) {
					Online.Redimir(UsuarioLocal.Usuario.IdUsuario, "REDEEM_CODE_PLACEHOLDER", (respuesta, cantidad) => {
						Debug.Log ("respuesta " + respuesta.ToString () + " cantidad " + cantidad.ToString ());
					});
				}

				if (GUI.Button(new Rect(130, 250, 90, 30), "LOGRO C")) {
					Online.Logro(UsuarioLocal.Usuario.IdUsuario, LogroDefinicion.Cual.SP_VER_VIDEO, false, (respuesta, codigo, recompensa) => {
						Debug.Log ("respuesta " + respuesta.ToString () + " codigo " + codigo + " recompensa " + recompensa);
					});
				}
				if (GUI.Button(new Rect(230, 250, 90, 30), "LOGRO C+R")) {
					Online.Logro(UsuarioLocal.Usuario.IdUsuario, LogroDefinicion.Cual.SP_VER_VIDEO, true, (respuesta, codigo, recompensa) => {
						Debug.Log ("respuesta " + respuesta.ToString () + " codigo " + codigo + " recompensa " + recompensa);
					});
				}

				GUI.color = Color.yellow;
				if (GUI.Button(new Rect(330, 90, 150, 30), "SI VISTO")) {
					VideoCartelaFin(1);
				}
				if (GUI.Button(new Rect(490, 90, 150, 30), "NO VISTO")) {
					VideoCartelaFin(0);
				}
				if (GUI.Button(new Rect(330, 130, 150, 30), "SI COMPARTIDO")) {
					CompartirFin(1);
				}
				if (GUI.Button(new Rect(490, 130, 150, 30), "NO COMPARTIDO")) {
					CompartirFin(0);
				}

				GUI.color = Color.magenta;
				if (GUI.Button(new Rect(330, 170, 150, 30), "DESBLOQUEOS")) {
					cadenaDesbloqueos = PlayerPrefs.GetString("cr_desbloqueos", "... NO HAY ...");
				}
				if (GUI.Button(new Rect(490, 170, 150, 30), "ELIMINA DESBLQ.")) {
					PlayerPrefs.DeleteKey("cr_desbloqueos");
				}
				GUI.Label(new Rect(340, 205, 290, 30), cadenaDesbloqueos);

				GUI.color = Color.green;
				GUI.Label(new Rect(340, 230, 290, 30), "LOGUEADO : " + UsuarioLocal.Usuario.Logueado.ToString().ToUpper());
				GUI.Label(new Rect(600, 400, 300, 30), "Coche Sel. : " + UsuarioLocal.Usuario.CocheSeleccionado("cr"));

			}

		}

		/// <summary>
		/// Re-enables the debug toggle after real time, so the re-enable still happens while
		/// Time.timeScale is 0.
		/// </summary>
		IEnumerator DebugPosible () {
			yield return WaitForSecondsReales(0.35f);
			Config.debugPosible = true;
		}

		#region TIEMPO LOCAL

		private string UUID {
			get { return SystemInfo.deviceUniqueIdentifier; }
		}

		/// <summary>
		/// Whole seconds since the Unix epoch in UTC, truncated to int.
		/// </summary>
		public static int UnixTime {
			get {
				return (int) (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
			}
		}

		/// <summary>
		/// Seconds from now until 23:59:59.999 local time today, truncated; this is about 0 just
		/// before midnight.
		/// </summary>
		public static int SegundosRestantesDia {
			get {
				System.DateTime hoy = new System.DateTime (DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59, 999);
				TimeSpan resta = hoy - DateTime.Now;
				return (int)resta.TotalSeconds;
			}
		}
		#endregion

		public enum Proporciones {
			TRES_MEDIOS,
			ANCHA,
			EXTRA_ANCHA
		}

		/// <summary>
		/// Returns TRES_MEDIOS for aspect ratios up to 1.51, such as 1.5 for 3:2 or 1.33 for 4:3,
		/// and ANCHA above that, such as 1.78 for 16:9.
		/// </summary>
		public static Proporciones Proporcion {

			get {
				if (instancia.CamaraGUI.aspect <= 1.51f) return Proporciones.TRES_MEDIOS;
				return Proporciones.ANCHA;
			}

		}

		/// <summary>
		/// Orthographic size is half the view height, so this is half the visible width in world
		/// units; a size of 5 and an aspect of 1.6 give 8.
		/// </summary>
		public static float AnchoPantalla {
			get {
				return (instancia.CamaraGUI.orthographicSize * instancia.CamaraGUI.aspect);
			}
		}

		/// <summary>
		/// Seconds elapsed since the Unix time cuando; the result is negative if cuando lies in the
		/// future.
		/// </summary>
		public static int SegundosPasados(long cuando){
			return (int) (UnixTime - cuando);
		}

		/// <summary>
		/// Groups digits in threes with dots, counting from the right. For 1234567 it walks back
		/// from the last digit and adds a dot before positions 3 and 6, giving 1.234.567; numbers
		/// under 1000 come back unchanged.
		/// </summary>
		public static string FormateaNumero(int cantidad){
			string formateado = string.Empty;
			string cifras = cantidad.ToString();
			for (int i = cifras.Length - 1; i >= 0; i--){
				int posicion = cifras.Length - 1 - i;
				if (posicion % 3 == 0 && posicion != 0) formateado = "." + formateado;
				formateado = cifras[i] + formateado;
			}
			return formateado;
		}

		/// <summary>
		/// Inverse of FormateaNumero: 1.234.567 loses its dots and parses to 1234567. int.Parse
		/// throws FormatException on any other non-digit text and OverflowException beyond int
		/// range.
		/// </summary>
		public static int DesformateaMonedas(string cantidad){
			string sinPuntos = cantidad.Replace(".", string.Empty);
			return int.Parse(sinPuntos);
		}

		#region CARTELAS

		public static string esperandoMailParaMonedasCod = string.Empty;
		public static bool esperandoMailParaMonedas = false;
		public static int esperandoMailParaMonedasRecompensa = 0;

		#endregion

		#region ENERGÍA

		private bool tenemosAPI;

		private int segundosRestantesEnergia = 0;
		/// <summary>
		/// Countdown computed in Update, and set to 0 whenever energy fills.
		/// </summary>
		public static int SegundosRestantesEnergia { get { return instancia.segundosRestantesEnergia; } }

		#endregion

		#region MONEDEROS

		/// <summary>
		/// Adds the coins locally and reports OK at once, with the change event firing before the
		/// callback. The callback stays in the shared static field until the next AnadeMonedas or
		/// FinPartida replaces or clears it.
		/// </summary>
		public static void AnadeMonedas(int monedas, string idRecompensa, Action<AnadirMonedas.Resultado> callback) {

			callbackAnadeMonedas = callback;

			Debug.Log("Añade [" + monedas + "] monedas por [" + idRecompensa + "]");

			UsuarioLocal.Usuario.Monedas += monedas;

			AnadeMonedasResultado(AnadirMonedas.Resultado.OK);

		}

		/// <summary>
		/// Raises OnCambioMonedas only on OK, then answers the stored callback.
		/// </summary>
		static void AnadeMonedasResultado(AnadirMonedas.Resultado resultado) {

			if (resultado == AnadirMonedas.Resultado.OK) {
				if (cambioMonedas != null) cambioMonedas();
			}

			if (callbackAnadeMonedas != null) callbackAnadeMonedas(resultado);

		}

		/// <summary>
		/// Spends only when the balance covers the full amount; otherwise nothing changes and the
		/// callback gets NO. Example: with 80 coins, a cost of 100 returns NO and leaves 80.
		/// </summary>
		public static void ConsumeMonedas(int monedas, string idGasto, Action<AnadirMonedas.Resultado> callback) {

			callbackConsumeMonedas = callback;

			Debug.Log("Consume [" + monedas + "] monedas para [" + idGasto + "]");

			if (UsuarioLocal.Usuario.Monedas >= monedas){
				UsuarioLocal.Usuario.Monedas -= monedas;
				ConsumeMonedasResultado(AnadirMonedas.Resultado.OK);
			} else {
				ConsumeMonedasResultado(AnadirMonedas.Resultado.NO);
			}

		}

		static void ConsumeMonedasResultado(AnadirMonedas.Resultado resultado) {

			if (resultado == AnadirMonedas.Resultado.OK) {
				if (cambioMonedas != null) cambioMonedas();
			}

			if (callbackConsumeMonedas != null) callbackConsumeMonedas(resultado);

		}
		#endregion

		#region ENERGÍA
		/// <summary>
		/// A negative cuanta removes one block, whatever its size. A positive cuanta adds blocks,
		/// spending one small pack when cuanta is 1 or one large pack when it is 5; other positive
		/// amounts are added without a pack check. Each path answers the callback with exactly one
		/// result.
		/// </summary>
		public static void AnadeEnergia(int cuanta, string idRazon, Action<AnadirEnergia.Resultado> resultado) {

			callbackAnadeEnergia = resultado;

			if (cuanta < 0) {

				if (UsuarioLocal.Usuario.LastBloqueEnergiaCual <= 0) {
					AnadeEnergiaResultado(AnadirEnergia.Resultado.NO_ENERGIA);
				}
				else{
					// Leaving the full state restarts the charge timer now. Below 5 the timer is
					// already running, so the timestamp is kept.
					if (UsuarioLocal.Usuario.LastBloqueEnergiaCual == 5) UsuarioLocal.Usuario.LastBloqueEnergiaCuando = UnixTime;
					UsuarioLocal.Usuario.LastBloqueEnergiaCual--;
					if (UsuarioLocal.Usuario.LastBloqueEnergiaCual < 0) UsuarioLocal.Usuario.LastBloqueEnergiaCual = 0;
					AnadeEnergiaResultado(AnadirEnergia.Resultado.OK);
				}

			}

			// Cases are checked in order, so being already full gives NO_NECESARIO before pack
			// counts are looked at.
			if (cuanta > 0) {

				if (UsuarioLocal.Usuario.LastBloqueEnergiaCual >= 5) {
					AnadeEnergiaResultado(AnadirEnergia.Resultado.NO_NECESARIO);
				}
				else if (cuanta == 1 && UsuarioLocal.Usuario.PacksPequenos <= 0) {
					AnadeEnergiaResultado(AnadirEnergia.Resultado.NO_PACKS);
				}
				else if (cuanta == 5 && UsuarioLocal.Usuario.PacksGrandes <= 0) {
					AnadeEnergiaResultado(AnadirEnergia.Resultado.NO_PACKS);
				}
				else {

					// Clamped to 5: with 3 blocks, a large pack of 5 yields 5 rather than 8, and
					// the pack is still spent.
					if (UsuarioLocal.Usuario.LastBloqueEnergiaCual + cuanta > 5) UsuarioLocal.Usuario.LastBloqueEnergiaCual = 5;
					else UsuarioLocal.Usuario.LastBloqueEnergiaCual += cuanta;
					// Filling up zeroes the countdown here, because Update only recalculates it
					// below 5.
					if (UsuarioLocal.Usuario.LastBloqueEnergiaCual == 5) instancia.segundosRestantesEnergia = 0;

					if (cuanta == 1) UsuarioLocal.Usuario.PacksPequenos--;
					if (cuanta == 5) UsuarioLocal.Usuario.PacksGrandes--;

					cambioPacks();

					AnadeEnergiaResultado(AnadirEnergia.Resultado.OK);
				}

			}

		}

		/// <summary>
		/// Unlike the coin results, here the caller's callback runs before OnCambioEnergia.
		/// </summary>
		static void AnadeEnergiaResultado(AnadirEnergia.Resultado resultado) {

			if (callbackAnadeEnergia != null) callbackAnadeEnergia(resultado);
			if (resultado == AnadirEnergia.Resultado.OK) {
				if (cambioEnergia != null) cambioEnergia();
			}

		}

		/// <summary>
		/// Passes the negated amount, so any positive cuanta removes a single block.
		/// </summary>
		public static void ConsumeEnergia(int cuanta, string idGasto, Action<AnadirEnergia.Resultado> resultado) {

			AnadeEnergia(cuanta * -1, idGasto, resultado);

		}
		#endregion

		#region EVENTOS ACTUALIZACIÓN MONEDAS, ENERGÍA Y PACKS
		public delegate void AccionCambioMonedas();
		static AccionCambioMonedas cambioMonedas;
		public static AccionCambioMonedas OnCambioMonedas { get { return cambioMonedas; } set { cambioMonedas = value; } }
	
		public delegate void AccionCambioEnergia();
		static AccionCambioEnergia cambioEnergia;
		public static AccionCambioEnergia OnCambioEnergia { get { return cambioEnergia; } set { cambioEnergia = value; } }

		public delegate void AccionCambioPacks();
		static AccionCambioPacks cambioPacks;

		/// <summary>
		/// Raises OnCambioPacks if a handler is assigned.
		/// </summary>
		static void AnadePacksResultado() {
			if (cambioPacks != null) cambioPacks();
		}

		public static AccionCambioPacks OnCambioPacks { get { return cambioPacks; } set { cambioPacks = value; } }
	
		#endregion

		/// <summary>
		/// Consulta o establece los segundos restantes (en caso de necesitarse) para la adquisicion de un bloque de energia
		/// </summary>
		/// <value>The segundos restantes.</value>
		public static int SegundosRestantes {
			set {
				if (instancia != null) instancia.segundosRestantesEnergia = value;
			}
			get {
				if (instancia != null) return instancia.segundosRestantesEnergia;
				return -1;
			}
		}

		#region PARTIDAS

		static string idPartida;
		public static string IdPartida { get { return idPartida; } set { idPartida = value; } }

		/// <summary>
		/// Credits a finished match in a fixed order. Coins go in first with their change event,
		/// then packs with theirs, then the sum of every entry CalculadorPuntos returns is added to
		/// Puntos; the callback always receives true.
		/// </summary>
		public static void FinPartida(ResultadoPartida resultado, Action<bool> callback) {

			UsuarioLocal.Usuario.Monedas += resultado.monedasRecogidas;
			// Cleared so the coin result below does not answer the last AnadeMonedas caller a
			// second time.
			callbackAnadeMonedas = null;
			AnadeMonedasResultado(AnadirMonedas.Resultado.OK);

			UsuarioLocal.Usuario.PacksGrandes += resultado.cyvarexGrandesRecogidos;
			UsuarioLocal.Usuario.PacksPequenos += resultado.cyvarexPequenosRecogidos;
			AnadePacksResultado();

			int[] puntos = CyvaRex.SportsParty.CalculadorPuntos.CalculaPuntos(resultado);
			int puntosTotales = 0;
			for (int i = 0; i < puntos.Length; i++) puntosTotales += puntos[i];

			UsuarioLocal.Usuario.Puntos += puntosTotales;

			if (callback != null) callback(true);

		}

		#endregion

		#region AVATAR (caracteristicas avatar)

		/// <summary>
		/// Set through PartidaFinalizada, reset by CargaJuego and consumed in Update.
		/// </summary>
		static bool partidaFinalizada = false;

		[Header("Pelos")]
		public Sprite[] avataresPelosFrontales;
		public Sprite[] avataresPelosFondos;
		[Header("Ojos")]
		public Sprite[] avataresOjos;
		[Header("Bocas")]
		public Sprite[] avataresBocas;
		[Header("Orejas")]
		public Sprite[] avataresOrejas;
		[Header("Caras")]
		public Sprite[] avataresCaras;
		[Header("Narices")]
		public Sprite[] avataresNarices;
		[Header("Gafas")]
		public Sprite[] avataresGafas;

		/// <summary>
		/// Option counts per feature in a fixed order: avataresOjos, avataresBocas, avataresOrejas,
		/// avataresCaras, avataresPelosFrontales, avataresNarices, avataresGafas.
		/// avataresPelosFondos is not counted.
		/// </summary>
		public static int[] CaracteristicasDisponibles {
			get {
				int[] caracteristicas = new int[7];
				caracteristicas[0] = instancia.avataresOjos.Length;
				caracteristicas[1] = instancia.avataresBocas.Length;
				caracteristicas[2] = instancia.avataresOrejas.Length;
				caracteristicas[3] = instancia.avataresCaras.Length;
				caracteristicas[4] = instancia.avataresPelosFrontales.Length;
				caracteristicas[5] = instancia.avataresNarices.Length;
				caracteristicas[6] = instancia.avataresGafas.Length;
				return caracteristicas;
			}
		}

		public static Sprite[] AvatarOjos { get { return instancia.avataresOjos; } }
		public static Sprite[] AvatarBocas { get { return instancia.avataresBocas; } }
		public static Sprite[] AvatarOrejas { get { return instancia.avataresOrejas; } }
		public static Sprite[] AvatarCaras { get { return instancia.avataresCaras; } }
		public static Sprite[] AvatarPelosFrontales { get { return instancia.avataresPelosFrontales; } }
		public static Sprite[] AvatarPelosFondos { get { return instancia.avataresPelosFondos; } }
		public static Sprite[] AvatarNarices { get { return instancia.avataresNarices; } }
		public static Sprite[] AvatarGafas { get { return instancia.avataresGafas; } }

		#endregion

		#region ACCESO DIRECTO

		public static bool accesoDirecto = false;
		public static string accesoDirectoJuego = string.Empty;
		static Action<bool> accesoDirectoCallback;

		#endregion

		#region COSAS COMPARTIDAS

		public static DefinicionJuego JuegoActivo {
			get { return juegoActivo; }
			set {
				juegoActivo = value;
				// Each assignment reapplies the user's stored unlocks for idJuego onto this
				// definition's cars.
				juegoActivo.AplicaDesbloqueos(UsuarioLocal.Usuario.Desbloqueos(juegoActivo.idJuego));
			}
		}
		public static bool PartidaFinalizada { set { partidaFinalizada = value; } }

		/// <summary>
		/// Describes one playable game. Car unlock state moves between its coches and the user's
		/// stored dictionary through AplicaDesbloqueos and GeneraDesbloqueos.
		/// </summary>
		public class DefinicionJuego {
			public string idJuego;
			public string nombreJuego;

			public bool juegoClassic;
			public bool juegoMobile;

			public Sprite imagenPrincipal;
			public Sprite imagenCabecera;

			public string uriDesktopWeb;
			public string uriIOS;
			public string bundleIdAndroid;

			public string descripcion;

			public DatosJuego.Thumbnail[] thumbnails;

			public Coche[] coches;
			public int cocheSeleccionado;

			public DatosJuego.Modo[] modos;
			public DatosJuego.Logro[] logros;

			public string nombreEscena;

			public ResultadoPartida resultadoPartida;

			public DefinicionJuego(){}

			/// <summary>
			/// Each key is an idCoche, and its value holds six ints in the order GeneraDesbloqueos
			/// writes them: idCocheAPI, unlocked as 1, then purchased velocidad, aceleracion,
			/// manejo and peso. Keys with no matching car are ignored, and a null dictionary
			/// changes nothing.
			/// </summary>
			public void AplicaDesbloqueos(System.Collections.Generic.Dictionary<string, int[]> desbloqueos){
				if (desbloqueos != null){
					
					foreach( KeyValuePair<string, int[]> pa in desbloqueos ){
						foreach(Coche cocheAComprobar in coches){
							if (cocheAComprobar.idCoche == pa.Key){
								cocheAComprobar.idCocheAPI = pa.Value[0];
								cocheAComprobar.desbloqueado = (pa.Value[1] == 1);
								cocheAComprobar.velocidad.comprada = pa.Value[2];
								cocheAComprobar.aceleracion.comprada = pa.Value[3];
								cocheAComprobar.manejo.comprada = pa.Value[4];
								cocheAComprobar.peso.comprada = pa.Value[5];
							}
						}
					}

				}
			}

			/// <summary>
			/// Inverse of AplicaDesbloqueos, with one entry per car; Dictionary.Add throws
			/// ArgumentException if two cars share an idCoche.
			/// </summary>
			public System.Collections.Generic.Dictionary<string, int[]> GeneraDesbloqueos(){

				Dictionary<string, int[]> desbloqueos = new Dictionary<string, int[]>();

				foreach (Coche cocheAComprobar in coches){
					int[] valores = new int[6];
					valores[0] = cocheAComprobar.idCocheAPI;
					valores[1] = (cocheAComprobar.desbloqueado?1:0);
					valores[2] = cocheAComprobar.velocidad.comprada;
					valores[3] = cocheAComprobar.aceleracion.comprada;
					valores[4] = cocheAComprobar.manejo.comprada;
					valores[5] = cocheAComprobar.peso.comprada;
					desbloqueos.Add(cocheAComprobar.idCoche, valores);
				}

				return desbloqueos;

			}

			/// <summary>
			/// Linear search that returns the first entry whose modo matches, or null if none does;
			/// DatosLogro below works the same way.
			/// </summary>
			public DatosJuego.Modo DatosModo(Modo modoABuscar){
				foreach(DatosJuego.Modo modo in modos){
					if (modo.modo == modoABuscar) return modo;
				}
				return null;
			}

			public DatosJuego.Logro DatosLogro(LogroDefinicion.Cual logroABuscar){
				foreach(DatosJuego.Logro logro in logros){
					if (logro.logro == logroABuscar) return logro;
				}
				return null;
			}

		}

		#endregion

		#region CARGA ESCENAS

		private static AsyncOperation cargaEscena = null;
		private static Action callbackCargaEscena;

		/// <summary>
		/// Loads the scene additively, keeping the current scene. Update polls the operation and,
		/// once it is done, calls OnCargado and then this callback.
		/// </summary>
		public static void CargaJuego(string juego, Action callback){
			
			callbackCargaEscena = callback;
			
			// Clears a flag left over from an earlier match so it does not fire for the new one.
			partidaFinalizada = false;
			
			cargaEscena = SceneManager.LoadSceneAsync (juego, LoadSceneMode.Additive);
			
		}
		
		/// <summary>
		/// Restores Time.timeScale to 1, so a game unloaded while paused or slowed does not leave
		/// time stopped.
		/// </summary>
		public static void DescargaJuego(string juego){
			
			SceneManager.UnloadScene(juego);
			Time.timeScale = 1;
			
		}
		#endregion

		#region EVENTOS

		/// <summary>
		/// Each callback is a single slot: assigning one replaces the previous callback rather than
		/// adding to it.
		/// </summary>
		private static Action callbackComenzar;
		private static Action callbackPartidaFinalizada;
		private static Action<AnadirMonedas.Resultado> callbackAnadeMonedas;
		private static Action<AnadirMonedas.Resultado> callbackConsumeMonedas;
		private static Action<AnadirEnergia.Resultado> callbackAnadeEnergia;
		private static Action callbackCargado;
		private static Action<bool> callbackPausa;
		private static Action callbackCambioPreferencias;
		private static Action<bool> callbackVideoCartela;
		private static Action<bool> callbackCompartir;
		private static Action<bool> callbackEmailRellenado;

		public static Action OnCargado { get { return callbackCargado; } set { callbackCargado = value; } }
		public static Action<bool> OnPausa { get { return callbackPausa; } set { callbackPausa = value; } }
		public static Action OnPartidaFinalizada { set { callbackPartidaFinalizada = value; } }
		public static Action OnCambioPreferencias { get { return callbackCambioPreferencias; } set { callbackCambioPreferencias = value; } }

		public static Action Comenzar { get { return callbackComenzar; } set { callbackComenzar = value; } }

		#endregion

		#region WEBBY
		public static Camera Camara { get { return instancia.CamaraGUI; } }

		/// <summary>
		/// Waits on realtimeSinceStartup, which keeps advancing while Time.timeScale is 0, unlike
		/// WaitForSeconds.
		/// </summary>
		public static IEnumerator WaitForSecondsReales(float segundosReales) {
			float comienzo = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup < comienzo + segundosReales) {
				yield return null;
			}
		}
		#endregion

		#region VÍDEOS CARTELA, COMPARTIR Y OTROS JAVASCRIPT INVOCATIONS

		/// <summary>
		/// Stores the callback and starts the platform's ad. WebGL asks the page to run
		/// initPreRoll; the other platforms pass a delegate that reaches VideoCartelaFin. Analytics
		/// hits are sent either way.
		/// </summary>
		public static void VideoCartelaMuestra(Action<bool> videoVisto) {
			callbackVideoCartela = videoVisto;
			if (Config.plataforma == Config.Plataforma.WEB_GL) Application.ExternalEval("initPreRoll()");
			else if (Config.plataforma == Config.Plataforma.ANDROID) AndroidUtils.LanzaCartela((resultado) => instancia.VideoCartelaFin(resultado));
			else if (Config.plataforma == Config.Plataforma.IOS) IOSUtils.LanzaCartela((resultado) => instancia.VideoCartelaFin(resultado));
			else StandaloneUtils.LanzaCartela((resultado) => instancia.VideoCartelaFin(resultado)); // cartela direct  StandAlone
			AnalyticsUtil.GoogleHitPantalla("Video Cortina");
			AnalyticsUtil.GoogleHitEvento("Cortina", "Init");
		}
		/// <summary>
		/// videoVisto is 1 when the video was seen. The callback is cleared after use, so a
		/// repeated reply is ignored, and a reply with nothing pending sends no analytics.
		/// </summary>
		public void VideoCartelaFin(int videoVisto) {
			if (callbackVideoCartela != null) {
				AnalyticsUtil.GoogleHitEvento("Cortina", "Fin");
				callbackVideoCartela(videoVisto==1);
				callbackVideoCartela = null;
			}
		}

		public static void CompartirMuestra(Action<bool> compartido) {
			// Only WebGL waits for a reply through CompartirFin. The native paths report success
			// right away, whatever the user does; other platforms can't share.
			if (Config.plataforma == Config.Plataforma.WEB_GL) {
				callbackCompartir = compartido;
				Application.ExternalEval("compartir()");
			} else if (Config.plataforma == Config.Plataforma.ANDROID) {
				AndroidUtils.Comparte(Config.compartirAsunto, Config.compartirCuerpo);
				compartido(true);
			} else if (Config.plataforma == Config.Plataforma.IOS) {
				IOSUtils.Comparte(Config.compartirAsunto, Config.compartirCuerpo, Config.compartirUri);
				compartido(true);
			} else {
				compartido(false);
			}


		}
		/// <summary>
		/// Same one-shot pattern as VideoCartelaFin, answering the WebGL path of CompartirMuestra.
		/// </summary>
		public void CompartirFin(int compartido) {
			if (callbackCompartir != null) {
				callbackCompartir(compartido == 1);
				callbackCompartir = null;
			}
		}
		public static Action<bool> EmailRellenado { get { return callbackEmailRellenado; } set { callbackEmailRellenado = value; } }

		/// <summary>
		/// Asks the page, through hayJuegoAEntrar, whether a game should open directly; the answer
		/// arrives in AccesoDirectoRespuesta.
		/// </summary>
		public static void AccesoDirecto(Action<bool> callback) {
			accesoDirectoCallback = callback;
			Application.ExternalEval("hayJuegoAEntrar()");
		}
		/// <summary>
		/// A non-empty name sets accesoDirecto and stores the game, while an empty one clears the
		/// flag; the callback stays stored.
		/// </summary>
		public void AccesoDirectoRespuesta(String juego) {
			accesoDirecto = juego != string.Empty;
			accesoDirectoJuego = juego;
			if (accesoDirectoCallback != null) accesoDirectoCallback(accesoDirecto);
		}
		#endregion
	}

}
