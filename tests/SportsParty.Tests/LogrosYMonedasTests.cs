// Achievements, ranking, daily reward, coins and rating from the host's start (examples/Anfitrion), against the
// server stand-in started in the test: the daily achievements on the Crazy Race card and claiming one, the weekly
// ranking, the daily streak reward, the coins popup (video, e-mail, share) and rating the app.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using static SportsParty.Tests.Pruebas;

namespace SportsParty.Tests;

/// <summary>
/// Each test creates an account on ServidorPrueba, can record a played game for it with Juega, and
/// then logs in. EntraHoy does the login and also checks the balance starts at the 10-coin daily
/// reward. Coin checks match the coin bar text with its trailing newline, so "10" cannot match
/// "100" or "160". Video results arrive through mensaje commands to AndroidUtils, and server state
/// is confirmed afterwards with Perfil.
/// </summary>
[Collection("ServidorSP")]
public class LogrosYMonedasTests : IDisposable
{
	const string Ficha = M + "Ficha Juego/Bloque Inferior/", Monedas = "Barra Monedas/Texto Monedas: ", Popup = M + "Anadir Monedas/";
	readonly ServidorPrueba s;
	readonly string prefs = Path.Combine(Path.GetTempPath(), "logros-prefs-" + Guid.NewGuid().ToString("N"));

	public LogrosYMonedasTests(ServidorPrueba servidor) => s = servidor;
	public void Dispose() => File.Delete(prefs);

	// Entra con la cuenta y espera a que pase la recompensa del primer acceso del día (10 monedas).
	void EntraHoy(string nombre)
	{
		Anfitrion.Inicia(s.Url, prefs);
		Entra(nombre, Clave);
		TrasLaRecompensaDelDia();
		Assert.Contains(Monedas + "10\n", P());
	}

	[Fact]
	public void CobraUnLogroDiarioCompletado()
	{
		var n = Nombre();
		int id = CreaCuenta(s, n);
		// Marks every daily cr achievement in the profile, joined with |, as done in one game, so
		// Logro 1 on the card can be claimed.
		Juega(s, id, logros: string.Join("|", Perfil(s, id).GetProperty("logros_diarios").GetProperty("cr").EnumerateArray().Select(l => l.GetProperty("logro").GetString())));
		EntraHoy(n);
		O("pulsa " + M + "Isla Sports Party/Mapa/Bandera Crazy Race");
		Hasta("Logro 1/Boton Cobrar Punto/Boton Cobrar/Texto: 250");
		O("pulsa " + Ficha + "Logros Diarios/Logro 1/Boton Cobrar Punto/Boton Cobrar");
		// Claiming adds 250 to the 10 reward coins: 260.
		Hasta(Monedas + "260\n");
		Assert.DoesNotContain("Logro 1/Boton Cobrar", P());
	}

	[Fact]
	public void LaFichaMuestraLosTresPrimerosDeLaSemana()
	{
		var nombres = Enumerable.Range(0, 4).Select(_ => Nombre()).ToArray();
		// The four players score 4, 3, 2 and 1 million; the lowest logs in, so the podium must
		// show the other three.
		for (int i = 0; i < 4; i++) Juega(s, CreaCuenta(s, nombres[i]), puntos: 4_000_000 - i * 1_000_000);
		EntraHoy(nombres[3]);
		O("pulsa " + M + "Isla Sports Party/Mapa/Bandera Crazy Race");
		Hasta("Trofeo Oro/Info/Nombre: " + nombres[0]);
		var p = P();
		Assert.Contains("Trofeo Oro/Info/Puntuacion: 4.000.000", p);
		Assert.Contains("Trofeo Plata/Info/Nombre: " + nombres[1], p);
		Assert.Contains("Trofeo Bronce/Info/Nombre: " + nombres[2], p);
		Assert.Contains("Trofeo Bronce/Info/Puntuacion: 2.000.000", p);
		// The player's own name is removed from the ribbon first, so only a ranking entry for the
		// fourth player would fail.
		Assert.DoesNotContain(nombres[3], p.Replace("Ribbon/Nombre: " + nombres[3], ""));
	}

	[Fact]
	public void ElRetoDiarioPremiaSoloElPrimerAccesoDelDia()
	{
		var n = Nombre();
		CreaCuenta(s, n);
		Anfitrion.Inicia(s.Url, prefs);
		Entra(n, Clave);
		Hasta("Reto Diario/Punto Bocadillo/Bocadillo/Texto: ¡Entra cada día para obtener recompensas!");
		Hasta(Monedas + "10\n");

		Anfitrion.Inicia(s.Url, prefs);          // el mismo día, con el jugador guardado
		Hasta("Avatar Usuario/Ribbon/Nombre: " + n);
		O("espera 5");
		// Still 10 after five seconds, so the second start that day paid nothing.
		Assert.Contains(Monedas + "10\n", P());
	}

	[Fact]
	public void ConsigueMonedasConElVideoCompartiendoYConSuEmail()
	{
		var n = Nombre();
		int id = CreaCuenta(s, n);
		EntraHoy(n);
		O("pulsa " + M + "Barras Superiores/Barra Monedas/Boton Anadir", "espera 1",
			"pulsa " + Popup + "Zona Video/Boton Video", "mensaje AndroidUtils LanzaCartelaCallback 0", "espera 2");
		Assert.Contains(Monedas + "10\n", P());           // sin ver el vídeo entero no hay monedas
		// Callback result 1 pays 50 (10 → 60); sharing then adds 50 more (110) and the e-mail
		// another 50 (160).
		O("pulsa " + Popup + "Zona Video/Boton Video", "mensaje AndroidUtils LanzaCartelaCallback 1");
		Hasta(Monedas + "60\n");
		O("espera 1", "pulsa " + Popup + "Zona Comparte/Boton Comparte");
		Hasta(Monedas + "110\n");
		const string D = M + "Editor Datos Usuario/Modificar Datos/";
		// The e-mail button opens the account editor; saving a matching e-mail pair with the adult
		// switch is what pays the coins.
		O("espera 1", "pulsa " + Popup + "Zona Email/Boton Email", "espera 1", "pulsa " + M + "Editor Datos Usuario/Botones Tabs/Boton Tab Mis Datos",
			"escribe " + D + "Email Usuario " + n + "@ejemplo.test", "escribe " + D + "Email Usuario Repetir " + n + "@ejemplo.test",
			"pulsa " + D + "Interruptor Mayor de Edad/Boton Mayor de Edad", "pulsa " + M + "Editor Datos Usuario/Boton Guardar");
		Hasta(Monedas + "160\n");
		Assert.Equal(1, Perfil(s, id).GetProperty("mayor_edad").GetInt32());
		Hasta(() => Anfitrion.Busca(Popup + "Zona Email/Boton Email").transform.localScale.x == 0f);   // el botón del e-mail se va
		Hasta(() => !P().Contains("Espera/"));                                                          // y la espera termina
	}

	[Fact]
	public void ValoraLaAppConSuOpinionYCobraElLogro()
	{
		var n = Nombre();
		CreaCuenta(s, n);
		EntraHoy(n);
		const string V = M + "Pantalla Valorar/Cuadro Valorar/";
		O("pulsa " + M + "Barras Superiores/Barra Monedas/Boton Anadir", "espera 1", "pulsa " + Popup + "Zona Valorar/Boton Valorar");
		Hasta(V + "Texto Principal: ¿Te gusta CyvaRex Sports Party?");
		O("espera 1", "pulsa " + V + "Boton Izquierdo");
		Hasta(V + "Boton Izquierdo/Texto: Ahora no");
		O("espera 1", "pulsa " + V + "Boton Izquierdo");                  // "Ahora no" la cierra; al volver, empieza de nuevo
		Hasta(() => !P().Contains("Pantalla Valorar/"));
		O("espera 1", "pulsa " + Popup + "Zona Valorar/Boton Valorar", "espera 1");
		Assert.Contains(V + "Texto Principal: ¿Te gusta CyvaRex Sports Party?", P());
		O("pulsa " + V + "Boton Izquierdo");
		Hasta(V + "Boton Izquierdo/Texto: Ahora no");
		// The right button leads to the opinion form with Enviar; sending text shows the thanks
		// title, and its right button pays 50: 10 → 60.
		O("espera 1", "pulsa " + V + "Boton Derecho");
		Hasta(V + "Boton Derecho/Texto: Enviar");
		O("espera 1", "escribe " + V + "Texto Opinion Input/Texto Más pistas de nieve", "pulsa " + V + "Boton Derecho");
		Hasta(V + "Titulo: ¡Gracias por tu tiempo!");
		O("espera 1", "pulsa " + V + "Boton Derecho");
		Hasta(Monedas + "60\n");
		Assert.DoesNotContain("Pantalla Valorar", P());
	}

	[Fact]
	public void SinConexionNoHayRankingLogrosNiMonedas()
	{
		var n = Nombre();
		CreaCuenta(s, n);
		EntraHoy(n);
		// After a real login, the restart goes to a URL nothing answers; the coins popup, ranking
		// and daily achievements must each say they need a connection.
		Anfitrion.Inicia("http://127.0.0.1:9", prefs);
		Hasta("Avatar Usuario/Ribbon/Nombre: Sin conexión");
		O("espera 3", "pulsa " + M + "Barras Superiores/Barra Monedas/Boton Anadir");
		Hasta("Punto Bocadillo Moneda/Bocadillo/Texto: No puedes utilizar esta opción en el modo sin conexión");
		O("espera 1", "pulsa " + M + "Isla Sports Party/Mapa/Bandera Crazy Race");
		Hasta(Ficha + "Ranking Semanal/Texto Cargando: El ranking semanal no está disponible sin conexión");
		Assert.Contains(Ficha + "Logros Diarios/Texto Registro: Los logros diarios no están disponibles sin conexión.", P());
	}
}
