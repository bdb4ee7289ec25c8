// Parte del anfitrión (hace lo que haría Unity): la escena del menú. Construye los objetos de
// EscenaMenu.escena y les pone los valores que el inspector de Unity les daría: cámara, sprites
// en blanco, sonidos mudos, los datos de los juegos, las plantillas de Resources y los manejadores
// que la escena enlaza a botones y eventos.
using System;
using System.Collections.Generic;
using System.Linq;
using CyvaRex.SportsParty;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// All members are static. Construye first builds the objects from "EscenaMenu.escena" and then
/// finds each one by its path, so an object renamed in that scene file must also be renamed in the
/// path strings here.
/// </summary>
static class EscenaMenu
{
	public const string Nombre = "Menu";

	static Sprite blanco;
	/// <summary>
	/// The sprite is created on the first read through ??= as a 1x1 texture with a centred pivot.
	/// Every later read returns that same object, so every field set to Blanco in this class shares
	/// one Sprite.
	/// </summary>
	public static Sprite Blanco => blanco ??= Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
	/// <summary>
	/// Sprites(n) returns n slots that all hold Blanco. For example, Sprites(4) gives four entries
	/// that are the same object.
	/// </summary>
	static Sprite[] Sprites(int n) => Enumerable.Repeat(Blanco, n).ToArray();
	/// <summary>
	/// The clip is mono, not streamed, at 44100 samples per second. Its length in samples is 44100
	/// × seconds, truncated, so 0.3 s gives 13230 samples and 90 s gives 3969000.
	/// </summary>
	static AudioClip Clip(string nombre, float segundos) => AudioClip.Create(nombre, (int)(44100 * segundos), 1, 44100, false);

	public static void Construye()
	{
		var o = Constructor.Construye("EscenaMenu.escena");
		// A leading slash means a path from the root of the built map, with the slash removed. Any
		// other path is relative to the menu canvas. For example, G("/Core") reads "Core", and
		// G("Ajustes") reads "Menu/Canvas Menu/Ajustes".
		GameObject G(string ruta) => o[ruta.StartsWith("/") ? ruta.Substring(1) : "Menu/Canvas Menu/" + ruta];
		// Each lookup goes through G, so these paths follow the same root or canvas rule.
		T C<T>(string ruta) => G(ruta).GetComponent<T>();
		void Pon(object destino, string campo, object valor) => Constructor.Pon(destino, campo, valor);

		// Servicios
		var camara = C<Camera>("/Core/Camara GUI");
		// An orthographic size is half the visible height, so 360 gives a view 720 units tall.
		// That is the height of the 1280x720 island rects set below.
		camara.orthographicSize = 360;
		var core = C<Core>("/Core");
		core.CamaraGUI = camara;
		// Hair, eyes, mouths and faces get four slots each, while ears, noses and glasses get
		// three. Every slot holds the same blank sprite.
		core.avataresPelosFrontales = Sprites(4); core.avataresPelosFondos = Sprites(4);
		core.avataresOjos = Sprites(4); core.avataresBocas = Sprites(4); core.avataresOrejas = Sprites(3);
		core.avataresCaras = Sprites(4); core.avataresNarices = Sprites(3); core.avataresGafas = Sprites(3);
		// Each AudioSource under SonidosMenu gets a silent clip named after its own object. Names
		// starting with "BSO" get 90 s clips and all others get 0.3 s clips.
		foreach (var a in G("/SonidosMenu").GetComponentsInChildren<AudioSource>())
			a.clip = Clip(a.name, a.name.StartsWith("BSO") ? 90 : 0.3f);
		C<AudioSource>("/Sonido Moneda").clip = Clip("Moneda", 0.3f);
		C<AudioSource>("/Sonido Energia").clip = Clip("Energia", 0.3f);
		// The coin and energy sound objects are set here as SonidosMenu's prefab fields and are
		// also registered as resources below. Both therefore refer to the same objects.
		Pon(C<SonidosMenu>("/SonidosMenu"), "prefabSonidoMoneda", G("/Sonido Moneda"));
		Pon(C<SonidosMenu>("/SonidosMenu"), "prefabSonidoEnergia", G("/Sonido Energia"));

		// Plantillas: salen del mundo; sólo sus clones viven.
		C<Bocadillo>("/Bocadillo").spriteHorizontal = Blanco;
		C<Bocadillo>("/Bocadillo").spriteVertical = Blanco;
		// The Bocadillo sprites are set above, before this loop, so the object registered under
		// "Bocadillo" already carries them. Each name is both the registration key and the root
		// path, so "Nube 1" registers G("/Nube 1").
		foreach (var p in new[] { "Bocadillo", "Moneda Voladora", "Nube 1", "Nube 2", "Nube 3", "Sonido Moneda", "Sonido Energia" })
			Motor.RegistraRecurso(p, G("/" + p));

		// Sprites y campos de inspector de las pantallas
		foreach (var i in G("/Menu").GetComponentsInChildren<Interruptor>()) { i.spriteSi = Blanco; i.spriteNo = Blanco; }
		// The chained assignment gives all three bar states the single blank sprite.
		foreach (var b in G("/Menu").GetComponentsInChildren<FichaCocheBarra>())
			b.spriteDisponible = b.spritePreparado = b.spriteActivo = Blanco;
		foreach (var l in G("/Menu").GetComponentsInChildren<LogroDiarioFicha>())
		{
			l.imagenLogroPendiente = l.imagenLogroCompletado = Blanco;
			l.colorTextoNoLogrado = new Color(0.5f, 0.5f, 0.5f); l.colorTextoPendiente = Color.white; l.colorTextoCompletado = Color.green;
		}
		var ajustes = C<PantallaAjustes>("Ajustes");
		ajustes.spriteAjustes = ajustes.spritePausa = Blanco;
		ajustes.modoStandalone = true;   // el anfitrión es un programa de escritorio: Ajustes ofrece "Salir"
		var tabs = C<EditorDatosTabs>("Editor Datos Usuario/Botones Tabs");
		tabs.spriteActivoDerecha = tabs.spriteInactivoDerecha = tabs.spriteActivoIzquierda = tabs.spriteInactivoIzquierda = Blanco;
		// The button number in the object name and botonId run together from 1 to 7. For example,
		// "Boton Caracteristica 3" gets botonId 3.
		for (int i = 1; i <= 7; i++)
			C<EditorDatosBotonCaracteristica>("Editor Datos Usuario/Modificar Avatar/Boton Caracteristica " + i).botonId = i;
		// Range(0, 5) takes the points named "Punto Bocadillo 0" through "Punto Bocadillo 4" in
		// order, so array index i holds the object with suffix i. The entry screen below does the
		// same with six points, 0 to 5.
		C<EditorDatosModificarDatos>("Editor Datos Usuario/Modificar Datos").puntosBocadillo =
			Enumerable.Range(0, 5).Select(i => C<PuntoBocadillo>("Editor Datos Usuario/Modificar Datos/Punto Bocadillo " + i)).ToArray();
		C<PantallaEntrada>("Pantalla Entrada").puntosBocadillo =
			Enumerable.Range(0, 6).Select(i => C<PuntoBocadillo>("Pantalla Entrada/Punto Bocadillo " + i)).ToArray();
		// Each drop-down panel gets the type that matches its object name. "Panel Entrar" is
		// looked up again at the end to wire ClickRecuperar.
		C<PantallaEntradaPanelDesplegable>("Pantalla Entrada/Panel Nuevo").tipoPanel = PantallaEntradaPanelDesplegable.Tipo.NUEVO_USUARIO;
		C<PantallaEntradaPanelDesplegable>("Pantalla Entrada/Panel Entrar").tipoPanel = PantallaEntradaPanelDesplegable.Tipo.ENTRAR;
		C<PantallaEntradaPanelDesplegable>("Pantalla Entrada/Panel Invitado").tipoPanel = PantallaEntradaPanelDesplegable.Tipo.INVITADO;
		C<Text>("Pantalla Entrada/Panel Nuevo/Boton/Texto").text = "Soy nuevo";
		C<Text>("Pantalla Entrada/Panel Entrar/Boton/Texto").text = "Ya tengo cuenta";
		C<Text>("Pantalla Entrada/Panel Invitado/Boton/Texto").text = "Jugar como invitado";
		// Los contadores de monedas se animan desde el número que muestran.
		C<Text>("Barras Superiores/Barra Monedas/Texto Monedas").text = "0";
		C<Text>("Anadir Monedas/Barra Monedas/Texto Monedas").text = "0";
		// Transform.Find searches only the direct children for a plain name. The ?. leaves
		// placeholder null for a field with no child named "Placeholder".
		foreach (var campo in G("/Menu").GetComponentsInChildren<InputField>())
			campo.placeholder = campo.transform.Find("Placeholder")?.GetComponent<Text>();
		var barras = C<BarrasSuperiores>("Barras Superiores");
		barras.puntoBocadilloMoneda = C<PuntoBocadillo>("Barras Superiores/Punto Bocadillo Moneda");
		barras.puntoBocadilloTiempo = C<PuntoBocadillo>("Barras Superiores/Punto Bocadillo Tiempo");
		// Las islas llenan la pantalla; sus mapas son mayores y se arrastran dentro de ella.
		foreach (var isla in new[] { "Isla Sports Party", "Isla Sports Classic" })
		{
			// Both islands get the same sizes. The 1600x900 map is 1.25 times the 1280x720 island
			// on each axis, so 320 by 180 units of map lie outside the island at any time.
			C<RectTransform>(isla).sizeDelta = new Vector2(1280, 720);
			C<RectTransform>(isla + "/Mapa").sizeDelta = new Vector2(1600, 900);
		}
		var cambio = C<CambioIslas>("Cambio de Islas");
		cambio.puntoBocadilloClassic = C<PuntoBocadillo>("Cambio de Islas/Punto Bocadillo Classic");
		cambio.puntoBocadilloSportsParty = C<PuntoBocadillo>("Cambio de Islas/Punto Bocadillo Sports Party");
		C<FichaJuegoRankingSemanal>("Ficha Juego/Bloque Inferior/Ranking Semanal").puntoBocadillo =
			C<PuntoBocadillo>("Ficha Juego/Bloque Inferior/Ranking Semanal/Punto Bocadillo");
		var reto = C<RetoDiario>("Reto Diario");
		// fondos and colores both have three entries. puntoMonedaMarcador is the coin bar's rect,
		// the same object that is set up as a moving block below.
		reto.fondos = Sprites(3);
		reto.colores = new[] { Color.white, Color.yellow, new Color(0.5f, 0.5f, 0.5f) };
		reto.puntoMonedaMarcador = C<RectTransform>("Barras Superiores/Barra Monedas");

		// Bloques que entran y salen de la pantalla (fuera de ella cuando se ocultan), ocultos antes que la ficha (0,35 s)
		void Movil(string ruta, float x, float y, float xOculto, float yOculto)
		{
			// Each call sets the shown position, the hidden position and the 0.25 s hide time. For
			// example, the coin bar shows at (-380, 320) and hides at (-380, 460), which is 140
			// units higher. With the camera half-height of 360, that puts its centre past the top
			// edge.
			var b = C<BloqueMovil>(ruta);
			b.posicionMostrado = new Vector3(x, y, 0);
			b.posicionOculto = new Vector3(xOculto, yOculto, 0);
			b.tiempoOculta = 0.25f;
		}
		Movil("Barras Superiores/Barra Monedas", -380, 320, -380, 460);
		Movil("Barras Superiores/Barra Energia", 0, 320, 0, 460);
		Movil("Barras Superiores/Packs Recogidos", 380, 320, 380, 460);
		// The avatar moves sideways instead, from x = -540 to x = -800. That is beyond -640, the
		// left edge of a 1280-wide view.
		Movil("Avatar Usuario", -540, 180, -800, 180);

		// Ayuda de los controles de Crazy Race (tres diapositivas de una imagen)
		var comandos = C<PantallaComandos>("Pantalla Comandos");
		// The six chained sprite fields end up sharing one single-element array, and the six time
		// fields share one float array. Changing an element through any one of these fields
		// changes it for all six.
		comandos.crDiapositivas = 3;
		comandos.crDireccionDesktop = comandos.crDireccionMobile = comandos.crDerraparDesktop = comandos.crDerraparMobile =
			comandos.crPowerUpDesktop = comandos.crPowerUpMobile = Sprites(1);
		comandos.crTiempoDireccionDesktop = comandos.crTiempoDireccionMobile = comandos.crTiempoDerraparDesktop =
			comandos.crTiempoDerraparMobile = comandos.crTiempoPowerUpDesktop = comandos.crTiempoPowerUpMobile = new[] { 0.5f };
		comandos.crTituloDireccion = "Dirección";
		comandos.crDescripcionDireccionDesktop = "Gira con las flechas izquierda y derecha.";
		comandos.crDescripcionDireccionMobile = "Gira con los botones izquierdo y derecho.";
		comandos.crTituloDerrapar = "Derrapar";
		comandos.crDescripcionDerraparDesktop = "Gira a fondo en las curvas cerradas para derrapar.";
		comandos.crDescripcionDerraparMobile = "Mantén el giro en las curvas cerradas para derrapar.";
		comandos.crTituloPowerUp = "Power-up";
		comandos.crDescripcionPowerUpDesktop = "Pulsa espacio para usar el power-up.";
		comandos.crDescripcionPowerUpMobile = "Pulsa el botón del power-up para usarlo.";

		// Juegos
		DatosCrazyRace(C<DatosJuego>("Isla Sports Party/Mapa/Bandera Crazy Race"));
		// Each entry is compared exactly with the name taken from a flag. A classic game not in
		// this list gets juegoMobile false.
		var moviles = new[] { "Motor Speed", "Galaxy", "Snow Cross", "American Football Race", "Racing Karts", "Xtreme Surfers" };
		foreach (var d in G("Isla Sports Classic").GetComponentsInChildren<DatosJuego>())
		{
			// Each flag must be named "Bandera " followed by the game name, because Substring
			// removes the first 8 characters without checking them. For example, "Bandera Snow
			// Cross" gives "Snow Cross".
			var nombre = d.name.Substring("Bandera ".Length);
			// The id is the lowercased name with its spaces removed, so "Snow Cross" becomes
			// "snowcross". That id is then used as the desktop URI and is combined with a prefix
			// to build the iOS and Android ids.
			var id = nombre.ToLowerInvariant().Replace(" ", "");
			d.idJuego = id;
			d.nombreJuego = nombre;
			d.juegoClassic = true;
			d.juegoMobile = moviles.Contains(nombre);
			d.imagenPrincipal = d.imagenCabecera = Blanco;
			d.uriDesktopWeb = id;
			d.uriIOS = "id-" + id;
			d.bundleIdAndroid = "com.ejemplo." + id;
			d.descripcion = nombre + ", uno de los juegos clásicos de la isla.";
			// There are three thumbnails, numbered from 1, such as "Snow Cross 1", "Snow Cross 2"
			// and "Snow Cross 3", all with the blank image.
			d.thumbnails = Enumerable.Range(1, 3).Select(i => new DatosJuego.Thumbnail { imagen = Blanco, texto = nombre + " " + i }).ToArray();
			d.coches = new CyvaRex.SportsParty.Coche[0];
			d.modos = new DatosJuego.Modo[0];
			d.logros = new DatosJuego.Logro[0];
		}

		// Manejadores enlazados en la escena (EventTrigger y oyentes persistentes de los botones)
		var puntero = new Func<PointerEventData>(() => new PointerEventData(EventSystem.current));
		foreach (var bandera in G("/Menu").GetComponentsInChildren<MapaBandera>())
			Anfitrion.Cablea(bandera.gameObject, () => bandera.OnClick(puntero()));
		var aviso = C<Aviso>("Aviso");
		Anfitrion.Cablea(aviso.gameObject, () => aviso.Click(puntero()));
		var islaParty = C<IslaSportsParty>("Isla Sports Party");
		// Each activation sends a single drag of 100 units to the left, whatever the real pointer
		// did.
		Anfitrion.Cablea(G("Isla Sports Party/Zona Arrastrable"), () => islaParty.OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(-100, 0) }));
		var islaClassic = C<IslaSportsClassic>("Isla Sports Classic");
		Anfitrion.Cablea(G("Isla Sports Classic/Zona Arrastrable"), () => islaClassic.OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(-100, 0) }));
		var entrar = C<PantallaEntradaPanelDesplegable>("Pantalla Entrada/Panel Entrar");
		// These listeners are added with AddListener at run time and are not persistent ones
		// stored with the button.
		C<Button>("Pantalla Entrada/Panel Entrar/Contenedor/Enlace Recuperar").onClick.AddListener(entrar.ClickRecuperar);
		var enlace = C<PantallaEntradaEnlace>("Pantalla Entrada/Panel Nuevo/Contenedor/Enlace Condiciones");
		C<Button>("Pantalla Entrada/Panel Nuevo/Contenedor/Enlace Condiciones").onClick.AddListener(enlace.Click);
	}

	// Crazy Race: tres coches, sus tres modos y sus logros diarios (uno por cada logro CR_*).
	static void DatosCrazyRace(DatosJuego d)
	{
		// "cr" is the same key the server stub in this document uses for its vehicle and daily
		// achievement lists.
		d.idJuego = "cr";
		d.nombreJuego = "Crazy Race";
		d.juegoMobile = true;
		d.imagenPrincipal = d.imagenCabecera = Blanco;
		d.descripcion = "Compite con otros karts por pistas de hielo y nieve.";
		d.thumbnails = new DatosJuego.Thumbnail[0];
		// Only Crazy Race names a scene to load; the classic games set up above leave nombreEscena
		// unset.
		d.nombreEscena = EscenaCarrera.Nombre;
		Coche.CocheVariable V(int min, int max) => new Coche.CocheVariable { minima = min, maxima = max };
		// Only cr1 starts unlocked, while cr2 and cr3 cost 500 and 1000. This matches the server
		// stub, which creates cr1 through cr3 with only cr1 unlocked. Every stat range spans five
		// points, for example velocidad from 3 to 8.
		d.coches = new[]
		{
			new Coche { idCoche = "cr1", nombre = "Oso", descripcion = "Pesado y estable.", imagenCoche = Blanco, desbloqueado = true,
				velocidad = V(3, 8), aceleracion = V(2, 7), manejo = V(3, 8), peso = V(5, 10) },
			new Coche { idCoche = "cr2", nombre = "Esquimal", descripcion = "Ágil en las curvas.", imagenCoche = Blanco, costeDesbloqueo = 500,
				velocidad = V(4, 9), aceleracion = V(3, 8), manejo = V(4, 9), peso = V(3, 8) },
			new Coche { idCoche = "cr3", nombre = "Pingüino", descripcion = "El más rápido en recta.", imagenCoche = Blanco, costeDesbloqueo = 1000,
				velocidad = V(5, 10), aceleracion = V(4, 9), manejo = V(2, 7), peso = V(2, 7) },
		};
		d.modos = new[]
		{
			new DatosJuego.Modo { modo = Modo.CR_LLEGAR_A_META, nombre = "Llega a la meta", descripcion = "Cruza la meta el primero.", imagen = Blanco },
			new DatosJuego.Modo { modo = Modo.CR_OBSTACULOS_CONTRARELOJ, nombre = "Contrarreloj", descripcion = "Llega a la meta antes de que acabe el tiempo sin chocar con los obstáculos.", imagen = Blanco },
			new DatosJuego.Modo { modo = Modo.CR_LETRAS_SLALOM, nombre = "Slalom de letras", descripcion = "Recoge las letras de CYVAREX y pasa por las banderas.", imagen = Blanco },
		};
		// The keys are achievement names without the "CR_" prefix. Four map to the time trial and
		// four to reaching the finish, and any name missing from this table falls back to the
		// letter slalom below.
		var modoDe = new Dictionary<string, Modo>
		{
			["CUIDADOSO"] = Modo.CR_OBSTACULOS_CONTRARELOJ, ["HACHA_AL_VOLANTE"] = Modo.CR_OBSTACULOS_CONTRARELOJ,
			["VUELO_RASANTE"] = Modo.CR_OBSTACULOS_CONTRARELOJ, ["JINETE_DEL_VIENTO"] = Modo.CR_OBSTACULOS_CONTRARELOJ,
			["NACIDO_PARA_CORRER"] = Modo.CR_LLEGAR_A_META, ["CABALLERO_AL_VOLANTE"] = Modo.CR_LLEGAR_A_META,
			["PILOTO_PROFESIONAL"] = Modo.CR_LLEGAR_A_META, ["EL_REY_DEL_ASFALTO"] = Modo.CR_LLEGAR_A_META,
		};
		// The values come in the enum's value order, keeping only names that start with "CR_". For
		// example, a value CR_EL_REY_DEL_ASFALTO gives the key "EL_REY_DEL_ASFALTO", the name "El
		// rey del asfalto" and the mode CR_LLEGAR_A_META. A value whose key is not in modoDe gets
		// CR_LETRAS_SLALOM.
		d.logros = Enum.GetValues<LogroDefinicion.Cual>().Where(l => l.ToString().StartsWith("CR_")).Select(l =>
		{
			var clave = l.ToString().Substring(3);
			var nombre = clave.Replace('_', ' ');
			return new DatosJuego.Logro { logro = l, modoAsociado = modoDe.GetValueOrDefault(clave, Modo.CR_LETRAS_SLALOM),
				nombre = nombre[0] + nombre.Substring(1).ToLowerInvariant(), descripcion = "Logro de Crazy Race: " + nombre.ToLowerInvariant(),
				imagenOn = Blanco, imagenOff = Blanco, imagenAnteriores = Blanco, progresoMaximo = 1 };
		}).ToArray();
	}
}
