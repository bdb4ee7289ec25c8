// El programa del anfitrión: dotnet run --project examples/Anfitrion -- [--api URL] [--prefs FICHERO] [--instaladas BUNDLE,...]
// Arranca el juego y corre los fotogramas mientras lee órdenes de la entrada estándar (ver Anfitrion.cs);
// termina al acabarse la entrada, con "sal" o cuando el juego pide salir.
using System;
using System.Collections.Concurrent;
using System.Threading;

static class Programa
{
	static int Main(string[] args)
	{
		string api = "http://127.0.0.1:5080", prefs = null;   // el servidor sustituto en esta máquina, salvo otro --api
		string[] instaladas = new string[0];
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--api") api = args[i + 1];
			else if (args[i] == "--prefs") prefs = args[i + 1];
			else if (args[i] == "--instaladas") instaladas = args[i + 1].Split(',');
			else { Console.Error.WriteLine("uso: Anfitrion [--api URL] [--prefs FICHERO] [--instaladas BUNDLE,...]"); return 2; }
		}
		var lineas = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lineas.Add(l); lineas.CompleteAdding(); }) { IsBackground = true }.Start();

		Anfitrion.Inicia(api, prefs, instaladas);
		while (!Anfitrion.Terminado && !lineas.IsCompleted)
		{
			if (lineas.TryTake(out var linea))
			{
				Console.Out.Write(Anfitrion.Ejecuta(linea));
				Console.Out.Flush();
			}
			else Anfitrion.Fotograma();
		}
		return 0;
	}
}
