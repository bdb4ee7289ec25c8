using System.Collections.Generic;
using CyvaRex.SportsParty;
using UnityEngine;

namespace SportsParty.Tests;

// The end of a match credits what was won: Core.FinPartida → CalculadorPuntos → UsuarioLocal.
public class FinPartidaTests
{
	[Fact]
	public void FinDeSlalomAbonaMonedasPacksYPuntos()
	{
		Motor.Reinicia();
		Motor.FicheroPreferencias = System.IO.Path.GetTempFileName();
		var usuario = UsuarioLocal.Usuario;
		usuario.Logueado = false;
		usuario.ModoJuego = new Dictionary<string, Modo> { ["cr"] = Modo.CR_LETRAS_SLALOM };
		Core.JuegoActivo = new Core.DefinicionJuego { idJuego = "cr", coches = new CyvaRex.SportsParty.Coche[0] };
		usuario.Desbloqueos("cr", Core.JuegoActivo.GeneraDesbloqueos());      // un juego sin coches guarda sus desbloqueos vacíos
		Core.JuegoActivo = Core.JuegoActivo;
		int monedas = usuario.Monedas, puntos = usuario.Puntos, grandes = usuario.PacksGrandes, pequenos = usuario.PacksPequenos;
		var resultado = new ResultadoPartida {
			monedasRecogidas = 4, cyvarexPequenosRecogidos = 1, cyvarexGrandesRecogidos = 2, powerUpsNoGastados = 1,
			logrosDesbloqueados = new LogroDefinicion.Cual[0],
			camposAdicionales = new Dictionary<ResultadoPartida.CampoAdicional, int> {
				[ResultadoPartida.CampoAdicional.CR_LETRAS_CAPTURADAS] = 3,
				[ResultadoPartida.CampoAdicional.CR_BANDERAS_SUPERADAS] = 2 } };
		bool hecho = false;
		int premios = 0;
		Core.AnadeMonedas(0, "premio_anterior", r => premios++);

		Core.FinPartida(resultado, ok => hecho = ok);

		// 4 coins x 50 + 3 cans x 50 + 1 power-up x 50 + 3 letters x 100 + 2 flags x 50
		Assert.True(hecho);
		Assert.Equal(1, premios);       // el premio anterior no se cobra otra vez
		Assert.Equal(puntos + 800, usuario.Puntos);
		Assert.Equal(monedas + 4, usuario.Monedas);
		Assert.Equal(grandes + 2, usuario.PacksGrandes);
		Assert.Equal(pequenos + 1, usuario.PacksPequenos);
	}
}
