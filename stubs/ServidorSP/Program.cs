// Stand-in for the game's server (the README names it): answers every request that src/Online.cs makes,
// in the shape the client parses (MiniJSON: whole numbers as JSON integers, flags as JSON booleans).
// Every answer is HTTP 200; a refusal is {"error": true, "err_msg": "..."}.
// Start: dotnet run --project stubs/ServidorSP -- --urls http://127.0.0.1:5080
using System.Text.Encodings.Web;
using System.Text.Json;

namespace ServidorSP;

public static class Programa
{
	static readonly JsonSerializerOptions Opciones = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static void Main(string[] args) => Construye(args, false).Run();

	// Para las pruebas: la app atada a url ("http://127.0.0.1:0" elige un puerto libre), sin arrancar.
	public static WebApplication Crea(string url) => Construye(new[] { "--urls", url }, true);

	static WebApplication Construye(string[] args, bool silencioso)
	{
		var b = WebApplication.CreateBuilder(args);
		if (silencioso) b.Logging.SetMinimumLevel(LogLevel.Warning);
		var app = b.Build();
		Rutas(app, new Estado());
		return app;
	}

	static object Error(string mensaje) => new { error = true, err_msg = mensaje };
	static readonly object Ok = new { error = false };
	const string SinUsuario = "Usuario no encontrado";

	static int Entero(string s) => int.TryParse(s, out int i) ? i : -1;

	static void Rutas(WebApplication app, Estado e)
	{
		// Un manejador por ruta: recibe la ruta y el formulario, y responde con el estado bloqueado.
		void Get(string ruta, Func<RouteValueDictionary, object> h) =>
			app.MapGet(ruta, (HttpRequest r) => { lock (e.Cerrojo) return Results.Json(h(r.RouteValues), Opciones); });
		void Post(string ruta, Func<RouteValueDictionary, Func<string, string>, object> h) =>
			app.MapPost(ruta, async (HttpRequest r) =>
			{
				var f = r.HasFormContentType ? await r.ReadFormAsync() : null;
				Func<string, string> campo = k => f != null && f.TryGetValue(k, out var v) ? v.ToString() : "";
				lock (e.Cerrojo) return Results.Json(h(r.RouteValues, campo), Opciones);
			});
		Usuario Id(RouteValueDictionary rv) => e.Busca(Entero(rv["id"]?.ToString()));

		Get("/status/", _ => new { status = "online" });

		Post("/sp/usuarios/nuevo", (_, f) =>
		{
			if (f("nombre") == "" || f("password") == "") return Error("Faltan el nombre o la contraseña");
			if (f("acepta_bases") != "1") return Error("Debes aceptar las bases");
			if (e.PorNombre(f("nombre")) != null) return Error("El nombre de usuario ya existe");
			var u = e.Crea(f("nombre"), f("password"));
			return new { error = false, usuario = new { id = u.Id } };
		});

		Post("/sp/usuarios/registrar/{id}", (rv, f) =>
		{
			var u = Id(rv);
			if (u == null) return Error(SinUsuario);
			if (!u.Invitado) return Error("El usuario ya está registrado");
			if (f("oldhash") != u.Password) return Error("La contraseña no es correcta");
			if (f("nombre") == "" || f("newhash") == "") return Error("Faltan el nombre o la contraseña");
			var otro = e.PorNombre(f("nombre"));
			if (otro != null && otro != u) return Error("El nombre de usuario ya existe");
			u.Nombre = f("nombre"); u.Password = f("newhash"); u.Invitado = false;
			return Ok;
		});

		Post("/sp/usuarios/login", (_, f) =>
		{
			var u = e.PorNombre(f("nombre"));
			if (u == null || u.Password != f("password")) return Error("Usuario o contraseña incorrectos");
			e.Busca(u.Id);
			return new { error = false, login = new { id_usuario = u.Id } };
		});

		Get("/sp/usuarios/{id:int}", rv => Id(rv) is Usuario u ? e.Datos(u) : Error(SinUsuario));

		Post("/sp/usuarios/nuevo-avatar/{id}", (rv, f) =>
		{
			var u = Id(rv);
			if (u == null) return Error(SinUsuario);
			var partes = f("avatar").Split('|');
			if (partes.Length != 7 || partes.Any(p => Entero(p) < 0)) return Error("Avatar no válido");
			u.Avatar = f("avatar");
			return Ok;
		});

		Post("/sp/usuarios/nuevo-email/{id}", (rv, f) =>
		{
			var u = Id(rv);
			if (u == null) return Error(SinUsuario);
			if (!f("email").Contains('@')) return Error("El email no es válido");
			u.Email = f("email");
			u.MayorEdad = f("mayor_edad").Equals("true", StringComparison.OrdinalIgnoreCase) || f("mayor_edad") == "1" ? 1 : 0;
			var l = u.LogrosSP["SP_INTRODUCIR_EMAIL"];
			if (l.Estado != "pendiente") return Ok;
			l.Estado = "conseguido"; l.Progreso = 1;
			return new { error = false, logros = new { codigo = l.Codigo, premio = l.Premio } };
		});

		Post("/sp/usuarios/nuevo-password/{id}", (rv, f) =>
		{
			var u = Id(rv);
			if (u == null) return Error(SinUsuario);
			if (f("oldhash") != u.Password) return Error("La contraseña actual no es correcta");
			if (f("newhash") == "") return Error("Falta la contraseña nueva");
			u.Password = f("newhash");
			return Ok;
		});

		Post("/sp/usuarios/renombrar/{id}", (rv, f) =>
		{
			var u = Id(rv);
			if (u == null) return Error(SinUsuario);
			var otro = e.PorNombre(f("nombre"));
			if (f("nombre") == "" || (otro != null && otro != u)) return Error("El nombre de usuario ya existe");
			u.Nombre = f("nombre");
			return Ok;
		});

		Post("/sp/usuarios/usar-pack-energia/{id}", (rv, f) =>
		{
			var u = Id(rv);
			if (u == null) return Error(SinUsuario);
			int pack = Entero(f("pack"));
			if (pack != 1 && pack != 5) return Error("Pack de energía no válido");
			if (u.Energia >= 5) return Error("Ya tienes todos tus bloques de energia cargados");
			if ((pack == 1 ? u.Packs1 : u.Packs5) <= 0) return Error("No tienes packs de energía");
			u.Energia = Math.Min(5, u.Energia + pack);
			if (pack == 1) u.Packs1--; else u.Packs5--;
			return Ok;
		});

		Get("/sp/usuarios/iniciar-partida/{id}", rv =>
		{
			var u = Id(rv);
			if (u == null) return Error(SinUsuario);
			if (u.Energia < 1) return Error("No tienes energía suficiente");
			if (u.Energia == 5) u.UltimaRecarga = Estado.Ahora;
			u.Energia--;
			return new
			{
				error = false,
				info = new { usuario = new { energia = u.Energia, energia_ultima_recarga = u.UltimaRecarga }, partida = new { id_partida = e.NuevaPartida(u) } }
			};
		});

		Post("/sp/usuarios/finalizar-partida/{id}", (rv, f) =>
		{
			var u = Id(rv);
			if (u == null) return Error(SinUsuario);
			if (!e.Partidas.TryGetValue(f("partida"), out int dueno) || dueno != u.Id) return Error("La partida no existe o ya terminó");
			int monedas = Entero(f("monedas")), puntos = Entero(f("puntos")), p1 = Entero(f("packs_energia_1")), p5 = Entero(f("packs_energia_5"));
			if (monedas < 0 || puntos < 0 || p1 < 0 || p5 < 0) return Error("Resultado de partida no válido");
			e.Partidas.Remove(f("partida"));
			u.Monedas += monedas; u.Puntos += puntos; u.Packs1 += p1; u.Packs5 += p5;
			var clave = ("cr", Estado.Semana, u.Id);
			e.PuntosSemana[clave] = e.PuntosSemana.GetValueOrDefault(clave) + puntos;
			var logros = f("logros").Split('|');
			var nuevos = u.LogrosDiarios.Where(l => logros.Contains(l.Nombre) && (l.Estado == "pendiente" || l.Estado == "en_progreso")).ToList();
			foreach (var l in nuevos) { l.Estado = "conseguido"; l.Progreso = 1; }
			return new { error = false, logros_partida = nuevos.Select(l => l.Json()).ToList() };
		});

		Post("/sp/vehiculos/mejorar/{id}", (rv, f) =>
		{
			if (!e.Vehiculos.TryGetValue(Entero(rv["id"]?.ToString()), out var v)) return Error("El vehículo no existe");
			var u = e.Busca(v.Dueno.Id);
			int precio = Entero(f("precio"));
			string cual = f("caracteristica");
			if (precio < 0) return Error("Precio no válido");
			if (cual == "desbloqueado" && v.Desbloqueado) return Error("El vehículo ya está desbloqueado");
			if (!new[] { "desbloqueado", "velocidad", "aceleracion", "manejo", "peso" }.Contains(cual)) return Error("Mejora no válida");
			if (u.Monedas < precio) return Error("No tienes suficientes monedas");
			u.Monedas -= precio;
			switch (cual)
			{
				case "desbloqueado": v.Desbloqueado = true; break;
				case "velocidad": v.Velocidad++; break;
				case "aceleracion": v.Aceleracion++; break;
				case "manejo": v.Manejo++; break;
				case "peso": v.Peso++; break;
			}
			return Ok;
		});

		Get("/sp/puntos/juego/{idJuego}", rv =>
		{
			string juego = rv["idJuego"]?.ToString().ToLower();
			var ranking = e.PuntosSemana.Where(p => p.Key.juego == juego && p.Key.semana == Estado.Semana && p.Value > 0)
				.OrderByDescending(p => p.Value).Take(10)
				.Select(p => new { nombre = e.Usuarios[p.Key.usuario - 1].Nombre, puntos = p.Value }).ToList();
			return new { error = false, ranking };
		});

		Post("/sp/usuarios/redimir-logros/{id}", (rv, f) =>
		{
			var u = Id(rv);
			if (u == null) return Error(SinUsuario);
			var l = e.PorCodigo(u, f("codigos"));
			if (l == null) return Error("El código no existe");
			if (l.Estado != "conseguido") return Error("El logro no se puede redimir");
			l.Estado = "redimido";
			u.Monedas += l.Premio;
			return new { error = false, logros_redimidos = new[] { new { codigo = l.Codigo, redimido = true, premio = l.Premio } } };
		});

		Post("/sp/usuarios/desbloq-logros/{id}", (rv, f) =>
		{
			var u = Id(rv);
			if (u == null) return Error(SinUsuario);
			string nombre = f("logros").ToUpper();
			if (!u.LogrosSP.TryGetValue(nombre, out var l) || nombre.StartsWith("SP_DIAS_")) return Error("El logro no existe");
			if (l.Estado == "redimido")
			{
				if (nombre != "SP_VER_VIDEO") return Error("El logro ya está conseguido");
				l.Codigo = e.NuevoCodigo(); // el vídeo se puede ver otra vez
			}
			l.Estado = "conseguido"; l.Progreso = 1;
			return new { error = false, logros_conseguidos = new[] { new { estado = l.Estado, codigo = l.Codigo } } };
		});

		Post("/sp/valoraciones/nueva", (_, f) =>
		{
			if (e.Busca(Entero(f("id_usuario"))) == null) return Error(SinUsuario);
			e.Valoraciones.Add(new[] { "id_usuario", "id_juego", "le_gusta", "quiere_ayudar", "comentario" }.ToDictionary(k => k, f));
			return Ok;
		});

		Post("/sp/usuarios/recuperar-password/{id}", (_, f) =>
		{
			var u = e.Usuarios.Find(x => x.Email != null && x.Email.Equals(f("email"), StringComparison.OrdinalIgnoreCase));
			if (u == null) return Error("No existe ningún usuario con ese email");
			Console.WriteLine("recuperar-password: aviso para " + u.Nombre + " a " + u.Email + " (no se envía correo)");
			return Ok;
		});
	}
}
