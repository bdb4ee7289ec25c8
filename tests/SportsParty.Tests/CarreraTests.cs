// Crazy Race from the card's Jugar to the result, through the host (examples/Anfitrion) and its race scene
// (EscenaCarrera), against the server stand-in started in the test (ServidorPrueba). The physics is the host's
// "toca": a car passing a route point, the player taking a coin, a can, a letter, a flag or a power-up.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using CyvaRex.SportsParty;
using CyvaRex.SportsParty.CrazyRace;
using UnityEngine;
using static SportsParty.Tests.Pruebas;

namespace SportsParty.Tests;

/// <summary>
/// Plays Crazy Race end to end. Each test starts the host with its own preferences file and reaches
/// the game card with ALaFicha. It then enters a forced mode with Juega and races by sending touch,
/// key and press commands. Checks read the printed scene from P(), the local user and the active
/// game's result, and in one case the profile held by the shared test server. The ServidorSP
/// collection gives every class in it the same ServidorPrueba, and xUnit does not run tests of one
/// collection in parallel.
/// </summary>
[Collection("ServidorSP")]
public class CarreraTests : IDisposable
{
	/// <summary>
	/// Jugador is the player's car object under Carrera; Jugar is the command that presses Play on
	/// the game card.
	/// </summary>
	const string Jugador = "Jugador(Clone)", Jugar = "pulsa " + M + "Ficha Juego/Bloque Superior/Punto Botones/Boton Jugar";
	/// <summary>
	/// These are the PlayerPrefs keys of the first-time notices; ALaFicha marks them all as seen
	/// unless avisosVistos is false.
	/// </summary>
	static readonly string[] Avisos = { "aviso_cr_controles", "aviso_bote_cyvarex", "aviso_cr_pup_turbo", "aviso_cr_pup_granito", "aviso_cr_pup_bomba", "aviso_cr_pup_espacio" };
	readonly ServidorPrueba s;
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets a fresh, uniquely named
	/// preferences file and starts with no saved state.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), "cr-prefs-" + Guid.NewGuid().ToString("N"));

	public CarreraTests(ServidorPrueba servidor) => s = servidor;
	/// <summary>
	/// File.Delete does not throw when the file was never written.
	/// </summary>
	public void Dispose() => File.Delete(prefs);

	// Del arranque a la ficha de Crazy Race: en línea como invitado, o sin conexión.
	void ALaFicha(bool enLinea = true, bool avisosVistos = true)
	{
		// Offline, the host is pointed at a local port where no test server listens.
		Anfitrion.Inicia(enLinea ? s.Url : "http://127.0.0.1:9", prefs);
		if (avisosVistos) foreach (var a in Avisos) PlayerPrefs.SetInt(a, 1);
		if (enLinea)
		{
			// Enters as a guest; the registration pitch must then be closed before the map can be
			// used.
			Hasta(() => P().Contains("REGISTRARSE TIENE VENTAJAS"), 20, "pulsa " + M + "Pantalla Entrada/Panel Invitado/Boton");
			Hasta(() => !P().Contains("REGISTRARSE TIENE VENTAJAS"), 20, "pulsa " + M + "Aviso/Cuadro Aviso/Boton Cerrar");
		}
		Hasta(() => P().Contains("Ficha Juego/"), 30, "pulsa " + M + "Isla Sports Party/Mapa/Bandera Crazy Race");
	}

	// Jugar en el modo dado (el menú lo sortea al acabar de abrir la ficha), Aceptar en la pantalla de carga, y la salida.
	void Juega(Modo modo, bool hastaLaSalida = true)
	{
		// The loading screen's mission title names the mode, so seeing it proves that the forced
		// ModoJuego["cr"] took effect over the menu's draw.
		Hasta(() => P().Contains("Pantalla Carga/Cuadro Mision/Titulo Mision: " + Core.JuegoActivo.DatosModo(modo).nombre), 20, Jugar,
			() => UsuarioLocal.Usuario.ModoJuego["cr"] = modo);
		Hasta(() => !P().Contains("Pantalla Carga/"), 20, "pulsa " + M + "Pantalla Carga/Boton Aceptar");
		// The in-race coin bar at 0 means the intro and the lights are over and the race has
		// started.
		if (hastaLaSalida) Hasta("MarcadoresInGame/Barra Monedas/Texto Monedas: 0");
	}

	/// <summary>
	/// For example, Toca(Jugador, "Recorrido/Meta") sends "toca Carrera/Jugador(Clone)
	/// Carrera/Pista/Recorrido/Meta".
	/// </summary>
	static void Toca(string coche, string objeto) => O($"toca Carrera/{coche} Carrera/Pista/{objeto}");
	/// <summary>
	/// The three route points and then the finish, in order, make one full lap for that car.
	/// </summary>
	static void Recorre(string coche) { foreach (var p in new[] { "Punto 1", "Punto 2", "Punto 3", "Meta" }) Toca(coche, "Recorrido/" + p); }
	static ResultadoPartida Resultado => Core.JuegoActivo.resultadoPartida;

	// Cruza la meta y espera la pantalla de resultado con su total.
	static void Llega()
	{
		Recorre(Jugador);
		Hasta("Puntos Final/Numero Puntos", 30);
	}

	// De vuelta en la ficha, las barras superiores y el avatar del invitado se ven otra vez.
	static void VuelvenLasBarrasYElAvatar()
	{
		// The trailing newline makes the count match exactly, so 15 cannot match a bar that shows
		// 150.
		Hasta(M + "Barras Superiores/Barra Monedas/Texto Monedas: " + UsuarioLocal.Usuario.Monedas + "\n", 5);
		Assert.Contains(M + "Barras Superiores/Packs Recogidos/Pack 1 Carga/Contador Fondo/Texto: " + UsuarioLocal.Usuario.PacksPequenos, P());
		Assert.Contains(M + "Avatar Usuario/Ribbon/Nombre: Invitado", P());
	}

	[Fact]
	public void EmpezarCarreraGastaEnergiaMuestraLaMisionYDaLaSalida()
	{
		ALaFicha();
		// One block of energy is spent when the race starts.
		int energia = UsuarioLocal.Usuario.LastBloqueEnergiaCual;
		Juega(Modo.CR_LLEGAR_A_META, false);
		Assert.Equal(energia - 1, UsuarioLocal.Usuario.LastBloqueEnergiaCual);
		Assert.DoesNotContain("MarcadoresInGame/", P());   // la intro y el semáforo: aún no se corre
		Hasta("MarcadoresInGame/Barra Monedas/Texto Monedas: 0");
		// The default grid has the player and five AIs, so the player's starting position is 6.
		Assert.Contains("Carrera/Interfaz/Posicion: 6", P());   // sale el último de la parrilla
		Assert.True(DirectorDeCarrera.Instance.corriendo);

		// Con tres rivales (numeroIAs, que el inspector deja cambiar) también hay carrera, y el jugador sale el último.
		O("tecla Escape");
		Hasta(() => P().Contains("Ficha Juego/") && GameObject.Find("Carrera") == null, 10, "pulsa " + M + "Ajustes/Cuadro Opciones/Boton Volver");
		// Construye is private and static, so it is reached by reflection; the scene is registered
		// again so that numeroIAs is set to 3 after the build and before the race runs.
		var construye = typeof(Anfitrion).Assembly.GetType("EscenaCarrera").GetMethod("Construye", BindingFlags.NonPublic | BindingFlags.Static);
		Motor.RegistraEscena("CrazyRace", () => { construye.Invoke(null, null); UnityEngine.Object.FindObjectOfType<DirectorDeCarrera>().numeroIAs = 3; });
		Juega(Modo.CR_LLEGAR_A_META);
		// The three rivals are numbered [0] to [2], and the player, last of four, starts 4th.
		Assert.NotNull(Anfitrion.Busca("Carrera/IA(Clone)[2]"));
		Assert.Null(Anfitrion.Busca("Carrera/IA(Clone)[3]"));
		Assert.Contains("Carrera/Interfaz/Posicion: 4", P());
	}

	[Fact]
	public void SinEnergiaNoEmpieza()
	{
		ALaFicha(enLinea: false);
		// With energy at 0 and the refill time set to now, no energy has come back, so Play must
		// be refused.
		UsuarioLocal.Usuario.LastBloqueEnergiaCual = 0;
		UsuarioLocal.Usuario.LastBloqueEnergiaCuando = Core.UnixTime;
		Hasta(() => P().Contains("No tienes suficiente energía"), 20, Jugar);
		Assert.DoesNotContain("Carrera/", P());
	}

	[Fact]
	public void LlegarAMetaConCincoRivalesQuedaTerceroTrasDos()
	{
		ALaFicha();
		Juega(Modo.CR_LLEGAR_A_META);
		Assert.NotNull(Anfitrion.Busca("Carrera/IA(Clone)[4]"));
		Assert.Null(Anfitrion.Busca("Carrera/IA(Clone)[5]"));
		// Two rivals finish before the player passes its first point, so the player is third and
		// stays third.
		Recorre("IA(Clone)[3]");
		Recorre("IA(Clone)[1]");
		Toca(Jugador, "Recorrido/Punto 1");
		Assert.Contains("Carrera/Interfaz/Posicion: 3", P());
		Llega();
		Assert.Equal(3, Resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_POSICION_LLEGADA]);
		Assert.Contains("Bloque Meta/Cuadro Meta/Imagen Meta/Puesto: 3º", P());
	}

	[Fact]
	public void ContrarrelojConObstaculosCuentaLosSuperadosYElMargen()
	{
		ALaFicha();
		Juega(Modo.CR_OBSTACULOS_CONTRARELOJ);
		// In time trial there are no rivals at all.
		Assert.Null(Anfitrion.Busca("Carrera/IA(Clone)"));           // corre solo
		Assert.Contains("Barra Tiempo/Texto Reloj: 1:", P());        // 90 s o 75 s según la pista
		// Only obstacle 2 is touched, yet two obstacles are counted as passed.
		Toca(Jugador, "Contrarreloj/Obstaculo 2");
		Llega();
		var campos = Resultado.camposAdicionales;
		Assert.Equal(2, campos[ResultadoPartida.CampoAdicional.CR_OBSTACULOS_SUPERADOS_CONTRARRELOJ]);
		// The margin must stay under 90 s, the longer clock, so the range fits either track.
		Assert.InRange(campos[ResultadoPartida.CampoAdicional.CR_SEGUNDOS_MARGEN_CONTRARRELOJ], 30, 89);
		Assert.Contains("Cuadro Obstaculos/Imagen Obstaculos/Cuenta: 2", P());
	}

	[Fact]
	public void SlalomDeLetrasConLasSieteLetrasYBanderines()
	{
		ALaFicha();
		Juega(Modo.CR_LETRAS_SLALOM);
		// Taking all seven letters unlocks the collector achievement checked below.
		foreach (var l in "CYVAREX") Toca(Jugador, "Slalom/Letra " + l);
		Toca(Jugador, "Slalom/Banderin 1");
		Assert.Contains("Carrera/Interfaz/Cyvarex/X: X", P());
		Llega();
		Assert.Equal(7, Resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_LETRAS_CAPTURADAS]);
		Assert.Equal(1, Resultado.camposAdicionales[ResultadoPartida.CampoAdicional.CR_BANDERAS_SUPERADAS]);
		Assert.Contains(LogroDefinicion.Cual.CR_RECOLECTOR_EMPEDERNIDO, Resultado.logrosDesbloqueados);
		Assert.Contains("Bloque Letras/Cuadro Letras/Imagen Letras/Cuenta: 7", P());
	}

	[Fact]
	public void RecogidasYPowerUpsSeCogenYSeLanzan()
	{
		ALaFicha();
		Juega(Modo.CR_LLEGAR_A_META);
		var d = DirectorDeCarrera.Instance;
		var comun = Anfitrion.Busca("Carrera/Pista/Comun").transform;
		foreach (var n in new[] { "Turbo", "Bomba" })                  // un segundo turbo y una segunda bomba
		{
			// Copies of the turbo and the bomb under Comun, kept in place by SetParent, let a
			// second power-up of each kind be taken while the first is still in play.
			var otro = UnityEngine.Object.Instantiate(comun.Find(n).gameObject);
			otro.name = n + " 2";
			otro.transform.SetParent(comun);
		}
		Toca(Jugador, "Comun/Moneda 1/Moneda");
		Toca(Jugador, "Comun/Bote");
		// The can is taken, but its object stays until its sound ends; it gives the pack counted
		// below, while Moneda 1 gives the coin.
		Assert.NotNull(Anfitrion.Busca("Carrera/Pista/Comun/Bote"));    // su sonido suena en él hasta acabar
		Assert.Contains("Barra Monedas/Texto Monedas: 1", P());
		Assert.Contains("Packs Recogidos/Pack 1 Carga/Contador Fondo/Texto: 1", P());
		Hasta(() => Anfitrion.Busca("Carrera/Pista/Comun/Bote") == null, 5);
		Toca(Jugador, "Comun/Turbo");
		Assert.Equal(1, d.PowerupsNoGastados);
		O("tecla Space");
		float inicioTurbo = Time.time;
		Assert.Equal(1.5f, d.JugadorFisica.turbo);
		var cuerpo = d.JugadorFisica.Rigidbody;
		// The speed set is above the normal cap but under the turbo's 1.5 times, so after 0.2 s it
		// must be unchanged.
		float rapido = d.JugadorFisica.capVelocidad * 1.3f;               // bajo el tope del turbo (x1.5)
		cuerpo.velocity = new Vector3(0, 0, rapido);
		Anfitrion.Espera(0.2);
		Assert.Equal(rapido, cuerpo.velocity.z, 3);
		Anfitrion.Espera(1);
		// The second turbo is taken and fired while the first is still running.
		Toca(Jugador, "Comun/Turbo 2");
		O("tecla Space");
		// 3.3 s after the first turbo, that one has ended, so a multiplier still at 1.5 comes from
		// the second.
		Hasta(() => Time.time > inicioTurbo + 3.3f, 5);
		Assert.Equal(1.5f, d.JugadorFisica.turbo);                         // el primero acaba: sigue el segundo
		Toca(Jugador, "Comun/Granito");
		float masa = d.JugadorFisica.Rigidbody.mass;
		O("pulsa Carrera/Interfaz/PowerUp");                        // el botón en pantalla
		// The on-screen button fires the granite, which triples the car's mass.
		Assert.Equal(masa * 3, d.JugadorFisica.Rigidbody.mass);
		Toca(Jugador, "Comun/Bomba");
		// The bomb is fired and hits rival [0] in the same step; it then explodes and is removed.
		O("tecla Space", "toca Carrera/Bomba(Clone) Carrera/IA(Clone)[0]");
		Assert.Equal(0, d.PowerupsNoGastados);
		Hasta(() => Anfitrion.Busca("Carrera/Bomba(Clone)") == null, 5);   // explota y desaparece
		Toca(Jugador, "Comun/Bomba 2");
		Assert.Equal(1, d.PowerupsNoGastados);
		// The second bomb is fired with no hit, so it stays in the scene.
		O("tecla Space");
		Assert.Equal(0, d.PowerupsNoGastados);
		Assert.NotNull(Anfitrion.Busca("Carrera/Bomba(Clone)"));
		Hasta(() => d.JugadorFisica.turbo == 1f, 5);                     // el turbo dura 3 s
		var ia = Anfitrion.Busca("Carrera/IA(Clone)[0]");                // justo detrás de un rival: su rebufo
		// The player is put one unit behind rival [0], within the distance of 2 just set, which
		// must give slipstream.
		ia.GetComponent<VehiculoIA>().distanciaAdelantamiento = 2;
		d.JugadorFisica.transform.position = ia.transform.position - ia.transform.forward;
		Hasta(() => d.JugadorFisica.Rebufo, 2);
	}

	[Fact]
	public void PausaYReanudaConEscapeYAceptar()
	{
		ALaFicha();
		Juega(Modo.CR_OBSTACULOS_CONTRARELOJ);
		var cuerpo = DirectorDeCarrera.Instance.JugadorFisica.Rigidbody;
		cuerpo.velocity = new Vector3(0, 0, 2);
		O("tecla Escape");
		// While paused, time stands still, so the clock line captured here must be the same 1.5 s
		// later.
		Hasta(() => Time.timeScale == 0f, 5);
		string reloj = P().Split('\n').First(l => l.Contains("Texto Reloj"));
		Anfitrion.Espera(1.5);
		Assert.Contains(reloj, P());
		Hasta(() => Time.timeScale == 1f, 10, "pulsa " + M + "Ajustes/Cuadro Opciones/Boton Aceptar");
		Anfitrion.Espera(1.5);
		Assert.DoesNotContain(reloj, P());
		// After resuming, the car keeps the velocity it had before the pause.
		Assert.Equal(new Vector3(0, 0, 2), cuerpo.velocity);               // sigue como iba
	}

	[Fact]
	public void FinDeCarreraPuntuaAbonaYVuelveALaFicha()
	{
		ALaFicha();
		Juega(Modo.CR_LLEGAR_A_META);
		var u = UsuarioLocal.Usuario;
		int puntos = u.Puntos, monedas = u.Monedas, packs = u.PacksPequenos;
		Toca(Jugador, "Comun/Moneda 2/Moneda");
		Toca(Jugador, "Comun/Bote");
		Llega();
		int suma = CalculadorPuntos.CalculaPuntos(Resultado).Sum();
		// The points on screen are the summed point parts times the user's XP.
		Assert.Contains("Puntos Final/Numero Puntos: " + suma * u.XP, P());
		Hasta(() => P().Contains("Ficha Juego/") && GameObject.Find("Carrera") == null, 30, "pulsa " + M + "Pantalla Resultado/Bloque Puntuacion Total/Cuadro Puntuacion Total/Boton Aceptar");
		Assert.DoesNotContain("Carrera/", P());
		// After the result, the card has drawn a new mode for Crazy Race.
		Assert.NotEqual(Modo.CR_LLEGAR_A_META, u.ModoJuego["cr"]);
		// Moneda 2 adds one coin and the can adds one small pack, as in
		// RecogidasYPowerUpsSeCogenYSeLanzan.
		Assert.Equal((puntos + suma, monedas + 1, packs + 1), (u.Puntos, u.Monedas, u.PacksPequenos));
		var perfil = Perfil(s, u.IdUsuario);
		int Dato(string campo) => perfil.GetProperty(campo).GetInt32();
		// The server's stored profile must agree with the local user on points, coins and packs.
		Assert.Equal((u.Puntos, u.Monedas, u.PacksPequenos), (Dato("puntos"), Dato("monedas"), Dato("packs_energia_1")));
		VuelvenLasBarrasYElAvatar();
	}

	[Fact]
	public void AbandonarDesdeLosAjustesVuelveALaFichaSinResultado()
	{
		ALaFicha();
		Juega(Modo.CR_LETRAS_SLALOM);
		int puntos = UsuarioLocal.Usuario.Puntos;
		O("tecla Escape");
		Hasta(() => P().Contains("Ficha Juego/") && GameObject.Find("Carrera") == null, 10, "pulsa " + M + "Ajustes/Cuadro Opciones/Boton Volver");
		// Leaving from the paused settings must restore normal time, and no result screen or
		// points are given.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(puntos, UsuarioLocal.Usuario.Puntos);
		Assert.DoesNotContain("Pantalla Resultado/", P());
		VuelvenLasBarrasYElAvatar();
		// The coin bar's add button must still open the add-coins screen after leaving.
		O("espera 1", "pulsa " + M + "Barras Superiores/Barra Monedas/Boton Anadir");
		Hasta(M + "Anadir Monedas/Barra Monedas/Texto Monedas: ");
	}

	[Fact]
	public void LosAvisosDeLaPrimeraVezSalenUnaVez()
	{
		ALaFicha(avisosVistos: false);
		Juega(Modo.CR_LLEGAR_A_META, false);
		Hasta("Resalto Coche/Punto Bocadillo/Bocadillo/Texto: Controla tu coche", 30);
		// The controls notice pauses the race until Space is pressed.
		Assert.Equal(0f, Time.timeScale);
		O("tecla Space");
		Hasta(() => Time.timeScale == 1f, 5);
		Toca(Jugador, "Comun/Turbo");
		Hasta("Resalto PowerUp/Punto Bocadillo/Bocadillo/Texto: ¡Aumenta la velocidad");
		// A click on the power-up notice shows the hint for the on-screen button.
		O("pulsa Carrera/Interfaz/InstruccionesHelper/Resalto PowerUp");   // un clic en el aviso
		Hasta("¡Activa tu poder tocando aquí!");
		O("tecla Space");
		Hasta(() => Time.timeScale == 1f && !P().Contains("Resalto"), 5);
		Toca(Jugador, "Comun/Granito");
		Hasta("Resalto PowerUp/Punto Bocadillo/Bocadillo/Texto: ¡Aumenta el peso");
		O("tecla Space");
		Anfitrion.Espera(1.5);
		Assert.Equal(1f, Time.timeScale);                                    // el del botón ya no vuelve
		Assert.DoesNotContain("Resalto", P());
		// Each notice shown is stored as seen.
		Assert.True(AvisosUsuario.AvisoControles && AvisosUsuario.AvisoPowerUpTurbo && AvisosUsuario.AvisoPowerUpEspacio);
	}
}
