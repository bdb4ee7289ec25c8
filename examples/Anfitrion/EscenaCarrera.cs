// Parte del anfitrión (hace lo que haría Unity): la escena de Crazy Race, que Core.CargaJuego carga
// de forma aditiva con el nombre de DatosJuego.nombreEscena ("CrazyRace"). El árbol está en
// EscenaCarrera.escena; aquí van los valores del inspector. El arte es un sprite en blanco y los
// sonidos son clips mudos con duración. No hay física: el comando "toca" del anfitrión avisa de
// lo que avisaría el motor (un coche que pasa un punto del recorrido, el jugador que coge algo).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CyvaRex.SportsParty;
using CyvaRex.SportsParty.CrazyRace;
using static Constructor;

static class EscenaCarrera
{
	public const string Nombre = "CrazyRace";

	public static void Registra() => Motor.RegistraEscena(Nombre, Construye);

	static Dictionary<string, GameObject> o;
	static GameObject G(string ruta) => o["Carrera/" + ruta];
	static T C<T>(string ruta) where T : Component => G(ruta).GetComponent<T>();

	static void Construye()
	{
		o = Constructor.Construye("EscenaCarrera.escena");
		Director();
		Plantillas();
		PistaYObjetos();
		Interfaz();
		var camara = C<Camara>("Camara");
		Pon(camara, "Camera", C<Camera>("Camara"));
		Pon(camara, "anim", C<Animation>("Camara"));
		Pon(camara, "clipIntro", Animacion(2f));
		Pon(camara, "factorPosicion", 0.2f);
		Pon(camara, "factorRotacion", 0.2f);
		var sonidos = C<Sonidos>("Sonidos");
		foreach (var (campo, hijo) in new[] { ("musicaCrazyRace", "Musica"), ("sonidoMontana", "Montana"), ("sonidoTunel", "Tunel"), ("sonidoRio", "Rio") })
			Pon(sonidos, campo, Sonido("Sonidos/" + hijo, 30f));
	}

	static void Director()
	{
		var d = C<DirectorDeCarrera>("DirectorDeCarrera");
		Pon(d, "prefabJugador", G("Plantillas/Jugador"));
		Pon(d, "prefabIA", G("Plantillas/IA"));
		Pon(d, "prefabCocheOso1", G("Plantillas/Oso Rojo"));
		Pon(d, "prefabCocheOso2", G("Plantillas/Oso Amarillo"));
		Pon(d, "prefabCocheEsquimal1", G("Plantillas/Esquimal Amarillo"));
		Pon(d, "prefabCocheEsquimal2", G("Plantillas/Esquimal Azul"));
		Pon(d, "prefabCochePinguino1", G("Plantillas/Pinguino Negro"));
		Pon(d, "prefabCochePinguino2", G("Plantillas/Pinguino Azul"));
		Pon(d, "prefabPuntoMinimapa", G("Plantillas/Punto Minimapa"));
		Pon(d, "eventSystemTemp", G("EventSystem Temporal"));
		Pon(d, "camara", C<Camara>("Camara"));
		Pon(d, "aceleracion", new Vector2(800, 1050));
		Pon(d, "velocidad", new Vector2(5, 20));
		Pon(d, "manejo", new Vector2(0.01f, 0.1f));
		Pon(d, "peso", new Vector2(15, 25));
		Pon(d, "numeroIAs", 5);
		Pon(d, "sonidoLetra", Sonido("Sonidos/Letra", 0.5f));
		Pon(d, "minimapa", new Minimapa
		{
			rectTransform = C<RectTransform>("Interfaz/Minimapa"),
			minimapa = C<Image>("Interfaz/Minimapa"),
			fondosMinimapa = Sprites(6),
			iconosMinimapa = Sprites(12),
		});
		Pon(d, "cyvarex", "CYVAREX".Select(l => new LetraCyvarex
		{
			letra = l,
			texto = C<Text>("Interfaz/Cyvarex/" + l),
			textoSombra = C<Text>("Interfaz/Cyvarex/" + l + "/Sombra"),
		}).ToArray());
	}

	// Los prefabs: objetos activos bajo "Plantillas", que está inactivo, así que no despiertan.
	static void Plantillas()
	{
		foreach (var coche in new[] { "Jugador", "IA" })
		{
			var recorrido = C<VehiculoRecorrido>("Plantillas/" + coche);
			Pon(recorrido, "respawnAnimation", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 1), new Keyframe(0.5f, 0), new Keyframe(1, 1)));
			Pon(recorrido, "distanciaReaparecerSqrd", 0f);   // los coches no se mueven: nunca se dan por atascados
			Pon(recorrido, "periodoReaparecer", 2f);
			var f = C<VehiculoFisicas>("Plantillas/" + coche);
			Pon(f, "sueloAudioSource", Sonido("Plantillas/" + coche + "/Suelo", 1f));
			Pon(f, "choqueAudioSource", Sonido("Plantillas/" + coche + "/Choque", 0.5f));
			Pon(f, "hitTrigger", "Choque");
			Pon(f, "giroFloat", "Giro");
			Pon(f, "velocidadFloat", "Velocidad");
			Pon(f, "gravedadExtra", new Vector3(0, -20, 0));
			Pon(f, "friccionAire", 0.1f);
			Pon(f, "friccionDerrape", 1f);
			Pon(f, "coeficienteRebufo", 1.2f);
		}
		foreach (var cuerpo in new[] { "Oso Rojo", "Oso Amarillo", "Esquimal Amarillo", "Esquimal Azul", "Pinguino Negro", "Pinguino Azul" })
		{
			string r = "Plantillas/" + cuerpo;
			Pon(C<ElementoSeguidor>(r), "factorPosicion", 0.5f);
			Pon(C<ElementoSeguidor>(r), "factorRotacion", 0.5f);
			Pon(C<VehiculoChasis>(r), "chasis", G(r + "/Chasis").transform);
			Pon(C<VehiculoRenderers>(r), "meshRenderers", new[] { C<MeshRenderer>(r + "/Chasis") });
			Pon(C<VehiculoRenderers>(r), "skinnedMeshRenderers", new SkinnedMeshRenderer[0]);
			var ruedas = C<VehiculoRuedas>(r);   // las cuatro ruedas son un solo objeto: nadie las ve
			var t = G(r + "/Chasis/Ruedas").transform;
			ruedas.ruedaDelanteraIzquierda = ruedas.ruedaDelanteraDerecha = ruedas.ruedaTraseraIzquierda = ruedas.ruedaTraseraDerecha = t;
		}
		C<Image>("Plantillas/Punto Minimapa").sprite = Blanco;
		var bomba = C<Bomba>("Plantillas/Bomba");
		Pon(bomba, "fuerza", 500f);
		Pon(bomba, "radio", 10f);
		Pon(bomba, "repetir", 5f);
		Pon(bomba, "bomba", C<MeshRenderer>("Plantillas/Bomba"));
		Pon(bomba, "explosion", C<ParticleSystem>("Plantillas/Bomba"));
		Pon(bomba, "explosionAudio", Sonido("Plantillas/Bomba", 1f));
		foreach (var (bote, tamano) in new[] { ("Plantillas/Bote Grande", 0), ("Plantillas/Bote Pequeno", 1), ("Pista/Comun/Bote", 1) })
		{
			Pon(C<BoteCyvarex>(bote), "cogidoAudio", Sonido(bote, 0.5f));
			Pon(C<BoteCyvarex>(bote), "tamaño", tamano);   // Tamaño: 0 grande, 1 pequeño
		}
	}

	static void PistaYObjetos()
	{
		var pista = C<Pista>("Pista");
		// Posiciones: la parrilla detrás de la salida y el recorrido hacia delante (z); la meta es el último punto.
		for (int i = 0; i < 6; i++) G("Pista/Parrilla/Salida " + (i + 1)).transform.position = new Vector3(i % 2 == 0 ? -2 : 2, 0, -3 * i);
		string[] puntos = { "Punto 1", "Punto 2", "Punto 3", "Meta" };
		for (int i = 0; i < puntos.Length; i++) G("Pista/Recorrido/" + puntos[i]).transform.position = new Vector3(0, 0, 50 * (i + 1));
		// Todo lo que se recoge o se cruza es un trigger; el suelo y los obstáculos chocan.
		foreach (var (camino, g) in o)
			if (g.GetComponent<BoxCollider>() is BoxCollider c)
				c.isTrigger = !(camino.Contains("/Obstaculo") || camino.EndsWith("/Suelo") || camino.EndsWith("/Nieve") || camino == "Carrera/Plantillas/Bomba");

		// Índices por pista (pista1..pista6): 1 y 3 llegar a meta, 2 y 5 contrarreloj, 4 y 6 slalom.
		var todas = new[] { 0, 1, 2, 3, 4, 5 };
		pista.Objetos = Por<Pista.ListaPorPistaGameObject, GameObject>(new[] { G("Pista/Comun"), G("Pista/Contrarreloj"), G("Pista/Slalom") },
			new[] { 0 }, new[] { 0, 1 }, new[] { 0 }, new[] { 0, 2 }, new[] { 0, 1 }, new[] { 0, 2 });
		pista.Monedas = Por<Pista.ListaPorPistaGameObject, GameObject>(new[] { G("Pista/Comun/Moneda 1"), G("Pista/Comun/Moneda 2") },
			new[] { 0, 1 }, new[] { 0, 1 }, new[] { 0, 1 }, new[] { 0, 1 }, new[] { 0, 1 }, new[] { 0, 1 });
		pista.Banderines = Por<Pista.ListaPorPistaGameObject, GameObject>(new[] { G("Pista/Slalom/Banderin 1"), G("Pista/Slalom/Banderin 2") },
			new int[0], new int[0], new int[0], new[] { 0, 1 }, new int[0], new[] { 0, 1 });
		pista.Obstaculos = Por<Pista.ListaPorPistaGameObject, GameObject>(new[] { 1, 2, 3 }.Select(i => G("Pista/Contrarreloj/Obstaculo " + i)).ToArray(),
			new int[0], new[] { 0, 1, 2 }, new int[0], new int[0], new[] { 0, 1, 2 }, new int[0]);
		pista.Parrilla = Por<Pista.ListaPorPistaTransform, Transform>(todas.Select(i => G("Pista/Parrilla/Salida " + (i + 1)).transform).ToArray(),
			todas, new[] { 0 }, todas, todas, new[] { 0 }, todas);
		var recorrido = puntos.Select(p => C<PuntoRecorrido>("Pista/Recorrido/" + p)).ToArray();
		int[] ruta = { 0, 1, 2, 3 };
		pista.Recorrido = Por<Pista.ListaPorPistaPuntoRecorrido, PuntoRecorrido>(recorrido, ruta, ruta, ruta, ruta, ruta, ruta);
		pista.RecorridoBackup = Por<Pista.ListaPorPistaPuntoRecorrido, PuntoRecorrido>(recorrido, ruta, ruta, ruta, ruta, ruta, ruta);
		Pon(pista, "tiempoContrareloj", new[] { 120f, 90f, 120f, 120f, 75f, 120f });

		foreach (var m in new[] { "Pista/Comun/Moneda 1/Moneda", "Pista/Comun/Moneda 2/Moneda" })
		{
			Sonido(m, 0.3f);
			C<MonedaCircuito>(m).pickedup = Animacion(0.5f);
		}
		C<BoteCyvarexCreador>("Pista/Comun/Bote Aleatorio").prefabBoteCyvarexGrande = G("Plantillas/Bote Grande");
		C<BoteCyvarexCreador>("Pista/Comun/Bote Aleatorio").prefabBoteCyvarexPequeño = G("Plantillas/Bote Pequeno");
		foreach (var (nombre, tipo) in new[] { ("Turbo", PowerUpType.Turbo), ("Granito", PowerUpType.Granito), ("Bomba", PowerUpType.Bomba) })
		{
			C<PowerUp>("Pista/Comun/" + nombre).powerUpType = tipo;
			Sonido("Pista/Comun/" + nombre, 0.5f);
		}
		foreach (var l in "CYVAREX")
		{
			var letra = C<Letra>("Pista/Slalom/Letra " + l);
			letra.letra = l;
			letra.audioSource = C<AudioSource>("Sonidos/Letra");
		}
	}

	static void Interfaz()
	{
		var interfaz = C<Interfaz>("Interfaz");
		Pon(interfaz, "textoPosicion", C<Text>("Interfaz/Posicion"));
		Pon(interfaz, "textoPosicion2", C<Text>("Interfaz/Posicion/Sombra"));
		Pon(interfaz, "powerUpGameObject", G("Interfaz/PowerUp"));
		Pon(interfaz, "powerUpImage", C<Image>("Interfaz/PowerUp/Icono"));
		Pon(interfaz, "powerUpEffects", C<PowerUpEffects>("PowerUpEffects"));
		Pon(interfaz, "turboSprite", Blanco);
		Pon(interfaz, "granitoSprite", Blanco);
		Pon(interfaz, "bombaSprite", Blanco);
		Pon(interfaz, "semaforo", C<Semaforo>("Interfaz/Semaforo"));
		Pon(interfaz, "marcadoresIngame", C<MarcadoresInGame>("Interfaz/MarcadoresInGame"));
		// El botón en pantalla del power-up: en Unity va cableado en el inspector.
		C<Button>("Interfaz/PowerUp").onClick.AddListener(interfaz.ActivarPowerUp);

		// Los bloques móviles se esconden fuera de la pantalla y entran al mostrarse.
		foreach (var b in new[] { "Posicion", "Semaforo", "MarcadoresInGame/Barra Monedas", "MarcadoresInGame/Barra Tiempo", "MarcadoresInGame/Packs Recogidos" })
			C<BloqueMovil>("Interfaz/" + b).posicionOculto = new Vector3(0, 1000, 0);
		var semaforo = C<Semaforo>("Interfaz/Semaforo");
		semaforo.luzInactiva = semaforo.luzRoja = semaforo.luzVerde = Blanco;
		Sonido("Interfaz/Semaforo/Sonidos/Pitido Corto", 0.2f);
		Sonido("Interfaz/Semaforo/Sonidos/Pitido Largo", 0.6f);
		foreach (var r in new[] { "PowerUp", "BoteCyvaRex", "Coche" })
		{
			var resalto = C<InstruccionesResalto>("Interfaz/InstruccionesHelper/Resalto " + r);
			resalto.puntoBocadillo = C<PuntoBocadillo>("Interfaz/InstruccionesHelper/Resalto " + r + "/Punto Bocadillo");
			Anfitrion.Cablea(resalto.gameObject, resalto.ClickEvent);   // el clic en el aviso (EventTrigger en Unity)
		}

		var efectos = C<PowerUpEffects>("PowerUpEffects");
		Pon(efectos, "multiplicadorTodosLento", 0.5f);
		Pon(efectos, "duracionTodosLento", 3f);
		Pon(efectos, "multiplicadorSlowMotion", 0.5f);
		Pon(efectos, "duracionSlowMotion", 3f);
		Pon(efectos, "multiplicadorTurbo", 1.5f);
		Pon(efectos, "FOVExtra", 15f);
		Pon(efectos, "duracionTurbo", 3f);
		Pon(efectos, "multiplicadorPesoGranito", 3f);
		Pon(efectos, "multiplicadorAceleracionGranito", 1.5f);
		Pon(efectos, "duracionGranito", 3f);
		Pon(efectos, "prefabBomba", G("Plantillas/Bomba"));
		Pon(efectos, "velocidadInicialBomba", new Vector2(10, 5));
		Pon(efectos, "bombaOffset", 1f);
		Pon(efectos, "numBombas", 1f);
		efectos.sonidoPowerUpTurbo = Sonido("PowerUpEffects/Turbo", 1f);
		efectos.sonidoPowerUpPeso = Sonido("PowerUpEffects/Peso", 1f);
		efectos.sonidoPowerUpBomba = Sonido("PowerUpEffects/Bomba", 1f);
	}

	// Una lista por pistas: el conjunto compartido y los índices de cada pista (pista1..pista6).
	static L Por<L, T>(T[] lista, params int[][] pistas) where L : Pista.ListaPorPista<T>, new() => new L
	{
		Lista = lista.ToList(),
		Pista1 = pistas[0].ToList(), Pista2 = pistas[1].ToList(), Pista3 = pistas[2].ToList(),
		Pista4 = pistas[3].ToList(), Pista5 = pistas[4].ToList(), Pista6 = pistas[5].ToList(),
	};

	// El AudioSource del objeto, con un clip mudo de esa duración.
	static AudioSource Sonido(string ruta, float segundos)
	{
		var fuente = C<AudioSource>(ruta);
		fuente.clip = AudioClip.Create(ruta, (int)(segundos * 44100), 1, 44100, false);
		return fuente;
	}

	static AnimationClip Animacion(float segundos) => new AnimationClip { length = segundos };

	static Sprite Blanco => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
	static Sprite[] Sprites(int n) => Enumerable.Repeat(Blanco, n).ToArray();
}
