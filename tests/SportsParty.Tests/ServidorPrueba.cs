// Test fixture: starts the stand-in for the game's server (stubs/ServidorSP, see README) in this process on a
// free local port, points Config.uriSPapi at it, and runs the engine stand-in's frames until the client's
// Online calls answer. PlayerPrefs go to a temporary file. Requests wait at Puerta while it is closed.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using CyvaRex.SportsParty;
using Microsoft.AspNetCore.Builder;
using UnityEngine;

namespace SportsParty.Tests;

public sealed class ServidorPrueba : IDisposable
{
	readonly WebApplication app;
	readonly string preferencias = Path.Combine(Path.GetTempPath(), "sp-prefs-" + Guid.NewGuid().ToString("N"));
	public string Url { get; }
	public readonly ManualResetEventSlim Puerta = new(true);
	public int Respondidas;

	public ServidorPrueba()
	{
		app = ServidorSP.Programa.Crea("http://127.0.0.1:0");
		app.Use(async (contexto, siguiente) =>
		{
			Puerta.Wait();
			await siguiente(contexto);
			Interlocked.Increment(ref Respondidas);
		});
		app.StartAsync().GetAwaiter().GetResult();
		Url = app.Urls.First();
	}

	// A clean engine with one Online component (its Awake keeps the instance the static entry points use).
	public void Prepara()
	{
		Motor.Reinicia();
		Motor.FicheroPreferencias = preferencias;
		Config.uriSPapi = Url;
		new GameObject("Online").AddComponent<Online>();
		Motor.Fotograma();
	}

	// Calls an Online entry point and runs frames until its callback answers (or the time limit passes).
	public T Espera<T>(Action<Action<T>> llamada, double segundos = 10)
	{
		T resultado = default;
		bool hecho = false;
		llamada(r => { resultado = r; hecho = true; });
		var reloj = Stopwatch.StartNew();
		while (!hecho)
		{
			if (reloj.Elapsed.TotalSeconds > segundos) throw new TimeoutException("Online no respondió");
			Motor.Fotograma();
			Thread.Sleep(2);
		}
		return resultado;
	}

	public void Dispose()
	{
		app.StopAsync().GetAwaiter().GetResult();
		((IDisposable)app).Dispose();
		File.Delete(preferencias);
	}
}

[CollectionDefinition("ServidorSP")]
public class ColeccionServidorSP : ICollectionFixture<ServidorPrueba> { }
