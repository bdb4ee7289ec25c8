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
	public static void Hasta(string texto, double segundos = 20)
	{
		for (var fin = DateTime.Now.AddSeconds(segundos); !P().Contains(texto); Anfitrion.Espera(0.25))
			Assert.True(DateTime.Now < fin, "no aparece «" + texto + "»; en pantalla:\n" + P());
	}

	// Una petición al servidor de la prueba, como la haría el juego.
	public static string Envia(ServidorPrueba s, string ruta, Dictionary<string, string> campos) =>
		http.PostAsync(s.Url + ruta, new FormUrlEncodedContent(campos)).Result.Content.ReadAsStringAsync().Result;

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
}
