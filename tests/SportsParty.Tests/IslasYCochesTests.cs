// The map and the game cards from the host's start (examples/Anfitrion), against the server stand-in: the two
// islands and their maps, the Crazy Race card and its cars (choose, unlock, upgrade), a classic game's card.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using static SportsParty.Tests.Pruebas;

namespace SportsParty.Tests;

/// <summary>
/// Most tests begin with EnLaIsla, which creates a new account and runs a callback on it before
/// login. It then logs in with any listed installed apps and waits out the daily reward. After
/// that, tests press map flags and card buttons and check three places: the screen, the server
/// profile through Vehiculo, and the car string saved in prefs. Offline tests skip EnLaIsla and
/// start against a URL nothing answers, paying with local coins. PulsaYRegistra captures standard
/// error around one press to read what that press asks of the device.
/// </summary>
[Collection("ServidorSP")]
public class IslasYCochesTests : IDisposable
{
	/// <summary>
	/// Path prefixes for the game card's upper block, the car editor's card, and the Crazy Race
	/// flag on the Sports Party map.
	/// </summary>
	const string F = M + "Ficha Juego/Bloque Superior/", E = M + "Editor Coche/Ficha Coche/", Bandera = M + "Isla Sports Party/Mapa/Bandera Crazy Race";
	readonly ServidorPrueba s;
	readonly string prefs = Path.Combine(Path.GetTempPath(), "islas-prefs-" + Guid.NewGuid().ToString("N"));

	public IslasYCochesTests(ServidorPrueba servidor) => s = servidor;
	public void Dispose() => File.Delete(prefs);

	/// <summary>
	/// Car i in the profile's cr list; index 0 is the car shown as Oso and 1 the one shown as
	/// Esquimal, as the tests pair them.
	/// </summary>
	JsonElement Vehiculo(int id, int i) => Perfil(s, id).GetProperty("vehiculos").GetProperty("cr")[i];

	// Una cuenta nueva que entra en la isla (tras la recompensa del día: 10 monedas).
	int EnLaIsla(Action<int> prepara = null, params string[] instaladas)
	{
		var n = Nombre();
		int id = CreaCuenta(s, n);
		// prepara runs after the account exists but before login, so server-side changes such as
		// coins or an unlocked car are already in what the host loads.
		prepara?.Invoke(id);
		EntraEnLaIsla(s, prefs, n, instaladas);
		TrasLaRecompensaDelDia();
		return id;
	}

	/// <summary>
	/// The map's local x is what dragging changes.
	/// </summary>
	static float MapaX(string isla) => Anfitrion.Busca(M + isla + "/Mapa").transform.localPosition.x;

	[Fact]
	public void CambiaDeIslaYArrastraElMapa()
	{
		EnLaIsla();
		// One press on the drag zone moves the Sports Party map to −100.
		O("pulsa " + M + "Isla Sports Party/Zona Arrastrable", "espera 1.5");
		Assert.Equal(-100, MapaX("Isla Sports Party"), 1);
		O("pulsa " + M + "Cambio de Islas/Boton Cambia a Sports Classic", "espera 1");
		Assert.NotNull(Anfitrion.Busca(M + "Cambio de Islas/Zona Nubes/Nubes/Nube 0"));     // la cortinilla de nubes
		Hasta("Nombre Isla: Isla Sports Classic");
		O("espera 2");
		// Four presses, more than enough to reach the limit checked below: 1280 − 1600 = −320.
		for (int i = 0; i < 4; i++) O("pulsa " + M + "Isla Sports Classic/Zona Arrastrable");
		O("espera 1.5");
		Assert.Equal(-320, MapaX("Isla Sports Classic"), 1);      // el borde del mapa (1600) no entra en la pantalla (1280)
		O("espera 1", "pulsa " + M + "Cambio de Islas/Boton Cambia a Sports Party");
		Hasta("Nombre Isla: Isla Sports Party");
	}

	[Fact]
	public void AbreLaFichaDeCrazyRaceYVuelve()
	{
		EnLaIsla();
		O("pulsa " + Bandera);
		Hasta("Capa Superior/Coche 1/Nombre Coche: Oso");
		Assert.Contains("Coche 2/Nombre Coche: Esquimal", P());
		Assert.Contains("Logros Diarios/Logro 1/Avance/Texto: 0/1", P());
		// After Volver no car name may remain on screen.
		O("espera 1", "pulsa " + F + "Boton Volver", "espera 1");
		Assert.DoesNotContain("Nombre Coche", P());
	}

	// Lo que el juego pide al dispositivo Android (el registro) al pulsar ese botón.
	static string PulsaYRegistra(string boton)
	{
		// Console.Error is redirected into a StringWriter for the one press, and the previous
		// writer is restored in finally even if the press throws.
		var registro = new StringWriter();
		var antes = Console.Error;
		Console.SetError(registro);
		try { O("espera 1", "pulsa " + boton); }
		finally { Console.SetError(antes); }
		return registro.ToString();
	}

	[Fact]
	public void UnJuegoClasicoInstaladoSeAbreYOtroSeDescargaDeLaTienda()
	{
		// Only motorspeed is passed as installed, so Motor Speed offers Jugar and Galaxy offers
		// Descargar.
		EnLaIsla(instaladas: "com.ejemplo.motorspeed");
		O("pulsa " + M + "Cambio de Islas/Boton Cambia a Sports Classic");
		Hasta("Nombre Isla: Isla Sports Classic");
		O("espera 2", "pulsa " + M + "Isla Sports Classic/Mapa/Bandera Motor Speed");
		Hasta("Diapositiva 1/Descripcion: Motor Speed 1");
		// An installed game shows no download button, and Jugar must log abreApp with its package.
		Assert.Null(Anfitrion.Busca(F + "Punto Botones/Boton Descargar"));
		Assert.Contains("Utils.abreApp(com.unity3d.player.UnityPlayer.currentActivity, com.ejemplo.motorspeed)", PulsaYRegistra(F + "Punto Botones/Boton Jugar"));
		O("pulsa " + F + "Boton Volver", "espera 2", "pulsa " + M + "Isla Sports Classic/Mapa/Bandera Galaxy");
		Hasta("Diapositiva 1/Descripcion: Galaxy 1");
		Assert.Null(Anfitrion.Busca(F + "Punto Botones/Boton Jugar"));
		Assert.Contains("Utils.abreMarketApp(com.unity3d.player.UnityPlayer.currentActivity, com.ejemplo.galaxy)", PulsaYRegistra(F + "Punto Botones/Boton Descargar"));
	}

	[Fact]
	public void EligeUnCocheDesbloqueado()
	{
		// Before login, the second car is marked unlocked on the server at price 0 through the
		// mejorar endpoint.
		EnLaIsla(i => Envia(s, "/sp/vehiculos/mejorar/" + Vehiculo(i, 1).GetProperty("id").GetInt32(),
			new() { ["caracteristica"] = "desbloqueado", ["precio"] = "0" }));      // Esquimal, ya desbloqueado
		O("pulsa " + Bandera);
		Hasta("Capa Superior/Coche 1/Nombre Coche: Oso");
		O("espera 1", "pulsa " + F + "Selector Coches/Boton Derecha", "espera 1");
		Assert.Contains("Capa Superior/Coche 2/Nombre Coche: Esquimal", P());
		Assert.DoesNotContain("Boton Desbloquear", P());
		// Moving to the second car saves its index, 1, as cr_coche_seleccionado.
		Assert.Contains("\"cr_coche_seleccionado\":\"i:1\"", File.ReadAllText(prefs));
	}

	[Fact]
	public void DesbloqueaUnCocheConLasMonedasDelServidor()
	{
		// The server's 1000 coins plus the 10-coin daily reward make 1010 before any purchase.
		int id = EnLaIsla(i => Juega(s, i, monedas: 1000));
		O("pulsa " + Bandera, "espera 2", "pulsa " + F + "Selector Coches/Boton Derecha", "espera 1");
		Assert.Contains("Boton Desbloquear/Texto Monedas: 500", P());
		O("pulsa " + F + "Punto Botones/Boton Desbloquear");
		// 1010 − 500 for the unlock = 510.
		Hasta("Barra Monedas/Texto Monedas: 510");
		Assert.DoesNotContain("Boton Desbloquear", P());
		Assert.True(Vehiculo(id, 1).GetProperty("desbloqueado").GetBoolean());
	}

	[Fact]
	public void MejoraVelocidadAceleracionManejoYPeso()
	{
		int id = EnLaIsla(i => Juega(s, i, monedas: 1000));
		O("pulsa " + Bandera, "espera 2", "pulsa " + F + "Selector Coches/Capa Superior/Coche 1/Boton Mejora", "espera 1.5");
		Assert.Contains("Estadisticas Peso/Boton Comprar/Texto: 100", P());         // de nivel 5 en adelante, 100
		// Buys one level in each of the four bars; together they take the balance from 1010 to
		// 760, 250 in all.
		foreach (var barra in new[] { "Velocidad", "Aceleracion", "Manejo", "Peso" })
			O("pulsa " + E + "Estadisticas " + barra + "/Boton Comprar", "espera 1.5");
		O("pulsa " + E + "Boton Cerrar", "espera 1");
		Hasta("Barra Monedas/Texto Monedas: 760");
		var oso = Vehiculo(id, 0);
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "velocidad", "aceleracion", "manejo", "peso" }.Select(c => oso.GetProperty(c).GetInt32()));
		// Each saved car reads name, id, unlocked flag and four stats, so the five 1s before cr2
		// are Oso's unlocked flag and its four new levels.
		Assert.Contains(",1,1,1,1,1|cr2", File.ReadAllText(prefs));
	}

	[Fact]
	public void SinMonedasElServidorNoDesbloqueaNiMejora()
	{
		// Without prepara the account holds only the 10 reward coins, short of both the 500 unlock
		// and the 100 weight upgrade.
		int id = EnLaIsla();
		O("pulsa " + Bandera, "espera 2", "pulsa " + F + "Selector Coches/Boton Derecha", "espera 1", "pulsa " + F + "Punto Botones/Boton Desbloquear");
		Hasta("Texto Aviso Con Titulo: No tienes suficientes monedas");
		O("pulsa " + M + "Aviso", "espera 1", "pulsa " + F + "Selector Coches/Boton Izquierda", "espera 1",
			"pulsa " + F + "Selector Coches/Capa Superior/Coche 1/Boton Mejora", "espera 1.5", "pulsa " + E + "Estadisticas Peso/Boton Comprar");
		Hasta("Texto Aviso Con Titulo: No tienes suficientes monedas");
		// Both refusals leave the server profile unchanged.
		Assert.False(Vehiculo(id, 1).GetProperty("desbloqueado").GetBoolean());
		Assert.Equal(0, Vehiculo(id, 0).GetProperty("peso").GetInt32());
	}

	[Fact]
	public void SinConexionPagaConLasMonedasLocales()
	{
		Anfitrion.Inicia("http://127.0.0.1:9", prefs);
		Hasta("Avatar Usuario/Ribbon/Nombre: Sin conexión");
		// Offline with no local coins, the first unlock is refused; the debug panel's +1000 then
		// pays for it locally.
		O("espera 3", "pulsa " + Bandera, "espera 2", "pulsa " + F + "Selector Coches/Boton Derecha", "espera 1", "pulsa " + F + "Punto Botones/Boton Desbloquear");
		Hasta("Texto Aviso Con Titulo: No tienes suficientes monedas");
		O("pulsa " + M + "Aviso", "espera 1", "tecla Alpha1 Alpha8 Alpha0", "pulsa +1000 O", "espera 1.5", "pulsa " + F + "Punto Botones/Boton Desbloquear");
		Hasta("Barra Monedas/Texto Monedas: 500");
		O("pulsa " + F + "Selector Coches/Capa Superior/Coche 2/Boton Mejora", "espera 1.5", "pulsa " + E + "Estadisticas Velocidad/Boton Comprar");
		// The second car's speed costs 50 here (500 → 450), after which the button shows the next
		// price, 100.
		Hasta("Barra Monedas/Texto Monedas: 450");
		Assert.Contains("Estadisticas Velocidad/Boton Comprar/Texto: 100", P());
	}
}
