// Energy (packs and the refill over time), the account editor, the settings (sound, music, controls help), exit and
// the debug panel, from the host's start (examples/Anfitrion) against the server stand-in (ServidorPrueba).
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using CyvaRex.SportsParty;
using UnityEngine;
using static SportsParty.Tests.Pruebas;

namespace SportsParty.Tests;

/// <summary>
/// Each test runs the host against ServidorPrueba or against SinServidor, a URL nothing answers,
/// and reads both the screen (P, Hasta) and the saved prefs JSON through Prefs. IniciaCon writes
/// prefs before a start, so energy recharge can be checked from a chosen moment in the past without
/// waiting. Some assertions read game and engine state directly: UsuarioLocal.Usuario, Core's
/// events, Time.timeScale, AudioSource volumes. These show what the screen text cannot. Each
/// instance owns its own prefs file, which Dispose removes.
/// </summary>
[Collection("ServidorSP")]
public class EnergiaYAjustesTests : IDisposable
{
	/// <summary>
	/// E and A are path prefixes for the account editor and the settings; Tiempo is the line of the
	/// next-block countdown, and callers append the expected mm:ss or just its minutes.
	/// </summary>
	const string SinServidor = "http://127.0.0.1:9", E = M + "Editor Datos Usuario/", A = M + "Ajustes/", Tiempo = "Barra Energia/Tiempo Proximo/Texto Tiempo Proximo: ";
	readonly ServidorPrueba s;
	readonly string prefs = Path.Combine(Path.GetTempPath(), "energia-prefs-" + Guid.NewGuid().ToString("N"));

	public EnergiaYAjustesTests(ServidorPrueba servidor) => s = servidor;
	public void Dispose() => File.Delete(prefs);

	/// <summary>
	/// Assertions search this text for JSON fragments like "clave":"i:N", the same form IniciaCon
	/// writes.
	/// </summary>
	string Prefs() => File.ReadAllText(prefs);

	// Arranca con estas preferencias guardadas ("clave", valor entero).
	void IniciaCon(string api, params (string clave, int valor)[] guardadas)
	{
		// Prefs are a JSON object mapping each key to a string, with integers prefixed i:; for
		// example ("sp_musica", 0) becomes {"sp_musica":"i:0"}. The whole file is overwritten, so
		// nothing from an earlier start in the same test survives.
		File.WriteAllText(prefs, JsonSerializer.Serialize(guardadas.ToDictionary(g => g.clave, g => "i:" + g.valor)));
		Anfitrion.Inicia(api, prefs);
	}

	[Fact]
	public void LosPacksRecarganEnergiaYSeRechazanSinPackOConLaEnergiaLlena()
	{
		var n = Nombre();
		int id = CreaCuenta(s, n);
		Lee(s, "/sp/usuarios/iniciar-partida/" + id);                   // dos partidas: 3 bloques de 5
		// packs1 and packs5 give the account one pack of each size, which the two pack buttons
		// below spend.
		Juega(s, id, packs1: 1, packs5: 1);
		EntraEnLaIsla(s, prefs, n);
		TrasLaRecompensaDelDia();
		O("pulsa " + M + "Barras Superiores/Barra Energia/Boton Anadir", "espera 1.5", "pulsa " + M + "Anadir Energia/Boton Pack Pequeno");
		// From 3 blocks, the one small pack brings LastBloqueEnergiaCual to 4 and its counter to
		// 0.
		Hasta("Anadir Energia/Imagen Pack Pequeno/Contador Fondo/Texto: 0");
		Assert.Equal(4, UsuarioLocal.Usuario.LastBloqueEnergiaCual);

		O("espera 1", "pulsa " + M + "Anadir Energia/Boton Pack Pequeno");
		Hasta("Texto Aviso Con Titulo: No tienes packs de energía");
		O("pulsa " + M + "Aviso", "espera 1", "pulsa " + M + "Anadir Energia/Boton Pack Grande");
		// The large pack takes energy from 4 only to the maximum of 5, and a full bar shows a
		// 00:00 countdown.
		Hasta("Anadir Energia/" + Tiempo + "00:00");
		Assert.Contains("Anadir Energia/Imagen Pack Grande/Contador Fondo/Texto: 0", P());
		Assert.Equal(5, UsuarioLocal.Usuario.LastBloqueEnergiaCual);

		O("espera 1", "pulsa " + M + "Anadir Energia/Boton Pack Grande");
		// The large-pack counter is already 0 here, yet the message is about full energy, so the
		// full check comes before the pack check.
		Hasta("Texto Aviso Con Titulo: Ya tienes todos tus bloques de energia cargados");
		O("pulsa " + M + "Aviso", "espera 1");
		Time.timeScale = 0;                                               // en pausa, el pop-up se cierra igual
		O("pulsa " + M + "Anadir Energia/Boton Cerrar", "espera 1.5");
		// A localScale.x of 0 is how a closed pop-up is detected, because the object stays in the
		// scene and Busca still finds it.
		Assert.Equal(0f, Anfitrion.Busca(M + "Anadir Energia").transform.localScale.x);
		// timeScale is engine-wide state, so it is restored before anything else runs.
		Time.timeScale = 1;

		UnityEngine.SceneManagement.SceneManager.UnloadScene("Menu");    // al cambiar de escena nadie destruido sigue oyendo
		O("espera 0.1");
		var oyentes = new Delegate[] { Core.OnCambioMonedas, Core.OnCambioEnergia, Core.OnCambioPacks, UsuarioLocal.Usuario.OnCambioAvatar };
		// A destroyed Unity object compares equal to null, so any invocation-list target like that
		// is a listener an unloaded scene left subscribed.
		Assert.DoesNotContain(oyentes.Where(d => d != null).SelectMany(d => d.GetInvocationList()), d => d.Target is UnityEngine.Object o && o == null);
	}

	[Fact]
	public void LaEnergiaSeRecargaUnBloqueCadaDiezMinutosHastaCinco()
	{
		// The seeded last-block times are offsets from this moment, so each one lies a known
		// number of seconds in the past.
		int ahora = Core.UnixTime;
		IniciaCon(SinServidor, ("sp_off_last_bloque_cual", 2), ("sp_off_last_bloque_cuando", ahora - 1300));
		Hasta("Barras Superiores/" + Tiempo + "08:");                 // 2 bloques en 1300 s; faltan 500 s para otro
		// 2 seeded blocks plus 2 recharged gives 4, and the value is written back to prefs, not
		// only shown.
		Assert.Contains("\"sp_off_last_bloque_cual\":\"i:4\"", Prefs());

		// 5000 s is worth more than the 3 missing blocks, yet the count stops at 5 and the
		// countdown at 00:00.
		IniciaCon(SinServidor, ("sp_off_last_bloque_cual", 3), ("sp_off_last_bloque_cuando", ahora - 5000));
		Hasta("Barras Superiores/" + Tiempo + "00:00");
		Assert.Contains("\"sp_off_last_bloque_cual\":\"i:5\"", Prefs());
	}

	[Fact]
	public void EditaElAvatarYLosDatosYRechazaUnaContrasenaCorta()
	{
		var n = Nombre();
		int id = CreaCuenta(s, n);
		EntraEnLaIsla(s, prefs, n);
		TrasLaRecompensaDelDia();
		// One avatar change (characteristic 2, then the right arrow), then the data tab: matching
		// e-mails, the adult switch, the current Clave and a three-character new password that
		// must be refused.
		O("pulsa " + M + "Avatar Usuario/Boton Editar", "espera 1.5",
			"pulsa " + E + "Modificar Avatar/Boton Caracteristica 2/Boton Inactivo", "pulsa " + E + "Modificar Avatar/Flecha Derecha",
			"pulsa " + E + "Botones Tabs/Boton Tab Mis Datos", "espera 1",
			"escribe " + E + "Modificar Datos/Email Usuario " + n + "@ejemplo.test", "escribe " + E + "Modificar Datos/Email Usuario Repetir " + n + "@ejemplo.test",
			"pulsa " + E + "Modificar Datos/Interruptor Mayor de Edad/Boton Mayor de Edad",
			"escribe " + E + "Modificar Datos/Password Actual Usuario " + Clave,
			"escribe " + E + "Modificar Datos/Password Nuevo Usuario abc", "escribe " + E + "Modificar Datos/Password Nuevo Usuario Repetir abc",
			"pulsa " + E + "Boton Guardar");
		Hasta("Punto Bocadillo 3/Bocadillo/Texto: La longitud de la nueva contraseña no es valida");

		O("escribe " + E + "Modificar Datos/Password Nuevo Usuario nuevaclave", "escribe " + E + "Modificar Datos/Password Nuevo Usuario Repetir nuevaclave",
			"pulsa " + E + "Boton Guardar");
		// The editor closing is the sign the save went through; the server profile is then read to
		// confirm that it arrived.
		Hasta(() => !P().Contains(E + "Modificar Datos/Ribbon"), motivo: "el editor no se cierra");
		var u = Perfil(s, id);
		// Of the seven pipe-separated avatar values only the second is not 0, matching the single
		// characteristic changed above.
		Assert.Equal("0|1|0|0|0|0|0", u.GetProperty("avatar").GetString());
		Assert.Equal(n + "@ejemplo.test", u.GetProperty("email").GetString());
		Assert.Equal(1, u.GetProperty("mayor_edad").GetInt32());

		Anfitrion.Inicia(s.Url, prefs);                                   // entra solo, con la contraseña nueva
		Hasta("Avatar Usuario/Ribbon/Nombre: " + n);
		// After five seconds on the island, characteristic 3 is changed and the editor is closed
		// with the tab-bar close button instead of Guardar.
		O("espera 5", "pulsa " + M + "Avatar Usuario/Boton Editar", "espera 1.5", "pulsa " + E + "Modificar Avatar/Boton Caracteristica 3/Boton Inactivo",
			"pulsa " + E + "Modificar Avatar/Flecha Derecha", "pulsa " + E + "Botones Tabs/Boton Cerrar", "espera 1.5");
		Assert.Contains("\"sp_avatar_c3\":\"i:1\"", Prefs());            // cerrar sin guardar deja el avatar de antes
	}

	[Fact]
	public void ElSonidoYLaMusicaSeApaganSeGuardanYSilencianElMenu()
	{
		Anfitrion.Inicia(SinServidor, prefs);
		Hasta("Avatar Usuario/Ribbon/Nombre: Sin conexión");
		// Sound and music are switched off, then accepted after a wait; both are expected in prefs
		// as i:0.
		O("pulsa " + A + "Boton Ajustes", "espera 1.5", "pulsa " + A + "Cuadro Opciones/Boton Sonido", "pulsa " + A + "Cuadro Opciones/Boton Musica",
			"espera 2", "pulsa " + A + "Cuadro Opciones/Boton Aceptar", "espera 1");
		Assert.Contains("\"sp_sonidos\":\"i:0\"", Prefs());
		Assert.Contains("\"sp_musica\":\"i:0\"", Prefs());

		Anfitrion.Inicia(SinServidor, prefs);                            // al volver a arrancar siguen apagados
		O("espera 2");
		// Every AudioSource under SonidosMenu must be at volume 0, which shows the saved flags are
		// applied on the next start and not only stored.
		var fuentes = GameObject.Find("SonidosMenu").GetComponentsInChildren<AudioSource>();
		Assert.All(fuentes, f => Assert.Equal(0f, f.volume));
	}

	[Fact]
	public void LaAyudaDeLosControlesSeAbreDesdeLosAjustesDeLaCarrera()
	{
		IniciaCon(SinServidor, ("aviso_cr", 1), ("aviso_cr_controles", 1));
		Hasta("Avatar Usuario/Ribbon/Nombre: Sin conexión");
		O("pulsa " + M + "Isla Sports Party/Mapa/Bandera Crazy Race", "espera 2", "pulsa " + M + "Ficha Juego/Bloque Superior/Punto Botones/Boton Jugar");
		Hasta("Pantalla Carga/Cuadro Mision/Titulo Mision");
		// The settings are opened inside the race, after the loading screen's accept, and the
		// controls help is reached from there.
		O("espera 2", "pulsa " + M + "Pantalla Carga/Boton Aceptar", "espera 3", "pulsa " + A + "Boton Ajustes", "espera 1.5", "pulsa " + A + "Cuadro Opciones/Boton Comandos");
		Hasta("Zona Instrucciones/Direccion/Texto: Dirección");
		// The right arrow pages the instructions from Dirección to Derrapar.
		O("espera 1", "pulsa " + M + "Pantalla Comandos/Cuadro Instrucciones/Boton Derecha");
		Hasta("Zona Instrucciones/Derrapar/Texto: Derrapar");
		O("espera 1", "pulsa " + M + "Pantalla Comandos/Cuadro Instrucciones/Boton Cerrar", "espera 1.5");
		Assert.DoesNotContain("Zona Instrucciones", P());
	}

	[Fact]
	public void SalirDesdeLosAjustesCierraElJuegoOVuelve()
	{
		Anfitrion.Inicia(SinServidor, prefs);
		Hasta("Avatar Usuario/Ribbon/Nombre: Sin conexión");
		O("pulsa " + A + "Boton Ajustes", "espera 1.5", "pulsa " + A + "Cuadro Opciones/Boton Salir", "espera 1.5",
			"pulsa " + M + "Pantalla Salir/Cuadro Salir/Boton Volver", "espera 1.5");
		// Volver must leave Anfitrion.Terminado false; only the second path, ending in Salir, sets
		// it.
		Assert.False(Anfitrion.Terminado);
		O("pulsa " + A + "Cuadro Opciones/Boton Salir", "espera 1.5", "pulsa " + M + "Pantalla Salir/Cuadro Salir/Boton Salir");
		Assert.True(Anfitrion.Terminado);
	}

	[Fact]
	public void ElPanelDeDepuracionSeAbreCon180YSusBotonesHacenSuTrabajo()
	{
		Anfitrion.Inicia(SinServidor, prefs);
		Hasta("Avatar Usuario/Ribbon/Nombre: Sin conexión");
		// Keys 1, 8 and 0 open the debug panel; the presses after that add coins, one pack of each
		// size and the Crazy Race notice, all checked below.
		O("pulsa +1000 O", "tecla Alpha1 Alpha8 Alpha0", "pulsa +1000 O", "pulsa +1 PACK P", "pulsa +1 PACK G", "pulsa CTA SPORTS PARTY", "espera 2");
		Hasta("Barra Monedas/Texto Monedas: 1.000");                     // la primera, con el panel cerrado, no cuenta
		Assert.Contains("Pack 1 Carga/Contador Fondo/Texto: 1", P());
		Assert.Contains("Pack 5 Cargas/Contador Fondo/Texto: 1", P());
		Assert.Contains("Bandera Crazy Race/Punto Bocadillo/Bocadillo/Texto: ¡No te pierdas el nuevo juego Crazy Race!", P());

		O("pulsa RESETEA DESBLOQUEOS COCHES CR");
		// Resetting car unlocks writes the default cr1–cr3 string straight to prefs.
		Assert.Contains("cr1,0,1,0,0,0,0|cr2,0,0,0,0,0,0|cr3,0,0,0,0,0,0", Prefs());
		O("pulsa RESETEA PREFERENCIAS");
		// Resetting preferences leaves an empty JSON object.
		Assert.Equal("{}", Prefs());

		O("espera 0.5", "tecla Alpha1 Alpha8 Alpha0", "pulsa +1 PACK P", "espera 1");   // cerrado: sus botones no están
		Assert.Contains("Pack 1 Carga/Contador Fondo/Texto: 1", P());
	}
}
