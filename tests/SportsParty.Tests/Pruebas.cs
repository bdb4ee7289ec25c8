// What the job tests share: typed commands to the host (examples/Anfitrion), the screen, waiting for a text,
// and an account made directly on the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using CyvaRex.SportsParty;

namespace SportsParty.Tests;

static class Pruebas
{
	public const string M = "Menu/Canvas Menu/", Clave = "secreto1";
	static readonly HttpClient http = new HttpClient();

	public static string O(params string[] ordenes) => string.Concat(ordenes.Select(Anfitrion.Ejecuta));
	public static string P() => Anfitrion.Pantalla();
	public static string Nombre() => "t" + Guid.NewGuid().ToString("N").Substring(0, 8);

	// Deja correr el juego hasta ver el texto (o falla con lo que hay en pantalla).
	public static void Hasta(string texto, double segundos = 20) => Hasta(() => P().Contains(texto), segundos, motivo: "no aparece «" + texto + "»");

	// Deja correr el juego hasta que se cumpla la condición (o falla con lo que hay en pantalla).
	// Con "orden", la repite mientras tanto (un botón no responde mientras su pantalla se anima).
	public static void Hasta(Func<bool> cumple, double segundos = 20, string orden = null, Action antes = null, string motivo = "no llega")
	{
		for (var fin = DateTime.Now.AddSeconds(segundos); !cumple(); Anfitrion.Espera(0.25))
		{
			Assert.True(DateTime.Now < fin, motivo + "; en pantalla:\n" + P());
			antes?.Invoke();
			if (orden != null) O(orden);
		}
	}

	// Una petición al servidor de la prueba, como la haría el juego.
	public static string Envia(ServidorPrueba s, string ruta, Dictionary<string, string> campos) =>
		http.PostAsync(s.Url + ruta, new FormUrlEncodedContent(campos)).Result.Content.ReadAsStringAsync().Result;

	// Lo que el servidor de la prueba responde a un GET.
	public static JsonElement Lee(ServidorPrueba s, string ruta) => JsonDocument.Parse(http.GetStringAsync(s.Url + ruta).Result).RootElement;

	// El perfil del jugador en el servidor.
	public static JsonElement Perfil(ServidorPrueba s, int id) => Lee(s, "/sp/usuarios/" + id).GetProperty("usuario");

	// Una partida jugada en el servidor, que termina con lo ganado en ella.
	public static void Juega(ServidorPrueba s, int id, int monedas = 0, int puntos = 0, int packs1 = 0, int packs5 = 0, string logros = "")
	{
		var partida = Lee(s, "/sp/usuarios/iniciar-partida/" + id).GetProperty("info").GetProperty("partida").GetProperty("id_partida").GetString();
		Envia(s, "/sp/usuarios/finalizar-partida/" + id, new() { ["partida"] = partida, ["monedas"] = monedas.ToString(), ["puntos"] = puntos.ToString(),
			["packs_energia_1"] = packs1.ToString(), ["packs_energia_5"] = packs5.ToString(), ["logros"] = logros });
	}

	// Una cuenta creada directamente en el servidor, con la contraseña como la envía el juego.
	public static int CreaCuenta(ServidorPrueba s, string nombre, string email = null)
	{
		var r = Envia(s, "/sp/usuarios/nuevo", new() { ["nombre"] = nombre, ["password"] = Seguridad.HasheaCadenaSalt(Clave), ["acepta_bases"] = "1" });
		int id = JsonDocument.Parse(r).RootElement.GetProperty("usuario").GetProperty("id").GetInt32();
		if (email != null) Envia(s, "/sp/usuarios/nuevo-email/" + id, new() { ["email"] = email, ["mayor_edad"] = "1" });
		return id;
	}

	// La pantalla de entrada, ya quieta.
	public static void EnLaEntrada()
	{
		Hasta("Jugar como invitado");
		Anfitrion.Espera(1);
	}

	// Entra con esa cuenta desde la pantalla de entrada.
	public static void Entra(string nombre, string clave)
	{
		EnLaEntrada();
		O("pulsa " + M + "Pantalla Entrada/Panel Entrar/Boton", "espera 1",
			"escribe Panel Entrar/Contenedor/Nombre Usuario " + nombre, "escribe Panel Entrar/Contenedor/Password " + clave,
			"pulsa Panel Entrar/Contenedor/Boton Entrar");
	}

	// La recompensa del primer acceso del día: su aviso sale y se va (mientras tanto el menú no atiende).
	public static void TrasLaRecompensaDelDia()
	{
		Hasta("Reto Diario/Punto Bocadillo/Bocadillo/Texto: ");
		Hasta(() => !P().Contains("Reto Diario/Punto Bocadillo"));
	}

	// Arranca el juego (con esas apps en el dispositivo) y entra con esa cuenta hasta la isla.
	public static void EntraEnLaIsla(ServidorPrueba s, string prefs, string nombre, params string[] instaladas)
	{
		Anfitrion.Inicia(s.Url, prefs, instaladas);
		Entra(nombre, Clave);
		Hasta("Avatar Usuario/Ribbon/Nombre: " + nombre);
	}
}
