// Stand-in for the game's server (the README names it): the state it keeps in memory and its rules.
// Written from what src/Online.cs sends and reads; nothing is stored on disk.
using System.Globalization;

namespace ServidorSP;

public class Logro
{
	public string Nombre, Estado = "pendiente", Codigo;
	public int Progreso, Premio;
	public object Json() => new { logro = Nombre, estado = Estado, codigo = Codigo, progreso = Progreso };
}

public class Vehiculo
{
	public int Id;
	public string Codigo;
	public bool Desbloqueado;
	public int Velocidad, Aceleracion, Manejo, Peso;
	public Usuario Dueno;
}

public class Usuario
{
	public int Id;
	public string Nombre, Password, Email, Avatar = "0|0|0|0|0|0|0";
	public bool Invitado;
	public int MayorEdad, Xp = 1, Monedas, Puntos, Packs1, Packs5, Energia = 5;
	public long UltimaRecarga;
	public List<Vehiculo> Vehiculos = new();
	public Dictionary<string, Logro> LogrosSP = new();
	public List<Logro> LogrosDiarios = new();
	public DateTime UltimoDia;
	public int Racha;
}

public class Estado
{
	public const int SegundosPorEnergia = 600; // Config.segundosParaNuevaEnergia
	public static readonly string[] NombresSP = { "SP_INTRODUCIR_EMAIL", "SP_COMPARTIR_RRSS", "SP_VER_VIDEO", "SP_VALORAR_EN_APPLE", "SP_VALORAR_EN_GOOGLE",
		"SP_DIAS_CONSECUTIVOS_1", "SP_DIAS_CONSECUTIVOS_2", "SP_DIAS_CONSECUTIVOS_3", "SP_DIAS_CONSECUTIVOS_4", "SP_DIAS_CONSECUTIVOS_5" };
	static readonly string[] NombresCR = { "CR_CUIDADOSO", "CR_HACHA_AL_VOLANTE", "CR_VUELO_RASANTE", "CR_JINETE_DEL_VIENTO", "CR_NACIDO_PARA_CORRER",
		"CR_CABALLERO_AL_VOLANTE", "CR_PILOTO_PROFESIONAL", "CR_EL_REY_DEL_ASFALTO", "CR_RECOLECTOR_EMPEDERNIDO", "CR_RECOLECTOR_EFICAZ",
		"CR_PUNTERIA_Y_PRECISION", "CR_AMO_DE_LA_CARRETERA" };

	public readonly object Cerrojo = new();
	public readonly List<Usuario> Usuarios = new();
	public readonly Dictionary<int, Vehiculo> Vehiculos = new();
	public readonly Dictionary<string, int> Partidas = new(); // partida abierta -> id de usuario
	public readonly Dictionary<(string juego, int semana, int usuario), int> PuntosSemana = new();
	public readonly List<Dictionary<string, string>> Valoraciones = new();
	int siguienteVehiculo = 1, siguienteCodigo = 1, siguientePartida = 1;

	public static long Ahora => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	public static int Semana => DateTime.Now.Year * 100 + ISOWeek.GetWeekOfYear(DateTime.Now);

	public Usuario PorNombre(string nombre) => Usuarios.Find(u => string.Equals(u.Nombre, nombre, StringComparison.OrdinalIgnoreCase));

	public string NuevoCodigo() => "LG" + (siguienteCodigo++).ToString("D6");
	public string NuevaPartida(Usuario u) { string id = "P" + (siguientePartida++).ToString("D6"); Partidas[id] = u.Id; return id; }

	public Usuario Crea(string nombre, string password)
	{
		var u = new Usuario { Id = Usuarios.Count + 1, Nombre = nombre, Password = password, Invitado = nombre.StartsWith("anonimo_"), UltimaRecarga = Ahora };
		foreach (string codigo in new[] { "cr1", "cr2", "cr3" })
		{
			var v = new Vehiculo { Id = siguienteVehiculo++, Codigo = codigo, Desbloqueado = codigo == "cr1", Dueno = u };
			u.Vehiculos.Add(v);
			Vehiculos[v.Id] = v;
		}
		foreach (string n in NombresSP)
			u.LogrosSP[n] = new Logro { Nombre = n, Codigo = NuevoCodigo(), Premio = n.StartsWith("SP_DIAS_") ? 10 * (n[^1] - '0') : 50 };
		Usuarios.Add(u);
		return u;
	}

	// El usuario por id, con la energía recargada y el día al corriente; null si no existe.
	public Usuario Busca(int id)
	{
		if (id < 1 || id > Usuarios.Count) return null;
		var u = Usuarios[id - 1];
		Recarga(u);
		AlDia(u);
		return u;
	}

	// Un bloque cada 600 s mientras haya menos de 5, como Core.Update.
	static void Recarga(Usuario u)
	{
		if (u.Energia >= 5) return;
		long lotes = (Ahora - u.UltimaRecarga) / SegundosPorEnergia;
		if (lotes <= 0) return;
		u.Energia = (int)Math.Min(5, u.Energia + lotes);
		u.UltimaRecarga += lotes * SegundosPorEnergia;
	}

	// Primer acceso del día: racha de días seguidos y los tres logros diarios de Crazy Race.
	void AlDia(Usuario u)
	{
		DateTime hoy = DateTime.Now.Date;
		if (u.UltimoDia == hoy) return;
		u.Racha = u.UltimoDia == hoy.AddDays(-1) ? u.Racha + 1 : 1;
		u.UltimoDia = hoy;
		for (int d = 1; d <= 5; d++)
		{
			var l = u.LogrosSP["SP_DIAS_CONSECUTIVOS_" + d];
			bool toca = d == Math.Min(u.Racha, 5);
			l.Estado = toca ? "conseguido" : "pendiente";
			l.Progreso = toca ? 1 : 0;
			if (toca) l.Codigo = NuevoCodigo();
		}
		var azar = new Random(hoy.DayOfYear * 7919 + hoy.Year + u.Id);
		u.LogrosDiarios = NombresCR.OrderBy(_ => azar.Next()).Take(3)
			.Select(n => new Logro { Nombre = n, Codigo = NuevoCodigo(), Premio = 250 }).ToList();
	}

	public Logro PorCodigo(Usuario u, string codigo) =>
		u.LogrosSP.Values.Concat(u.LogrosDiarios).FirstOrDefault(l => l.Codigo == codigo);

	public object Datos(Usuario u) => new
	{
		error = false,
		usuario = new
		{
			nombre = u.Nombre, email = u.Email, mayor_edad = u.MayorEdad, avatar = u.Avatar, xp = u.Xp, monedas = u.Monedas, puntos = u.Puntos,
			packs_energia_1 = u.Packs1, packs_energia_5 = u.Packs5, energia = u.Energia, energia_ultima_recarga = u.UltimaRecarga,
			vehiculos = new Dictionary<string, object>
			{
				["cr"] = u.Vehiculos.Select(v => new { id = v.Id, codigo = v.Codigo, desbloqueado = v.Desbloqueado,
					velocidad = v.Velocidad, aceleracion = v.Aceleracion, manejo = v.Manejo, peso = v.Peso }).ToList()
			},
			logros_diarios = new Dictionary<string, object> { ["cr"] = u.LogrosDiarios.Select(l => l.Json()).ToList() },
			logros_sp = u.LogrosSP.Values.Select(l => l.Json()).ToList()
		}
	};
}
