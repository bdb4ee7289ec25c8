// The client's own Online entry points, run on the engine stand-in against the server stand-in started in
// the test (ServidorPrueba): each gets its success status on good input and its refusal where it has one.
using System;
using System.Collections.Generic;
using System.Linq;
using CyvaRex.SportsParty;
using S = CyvaRex.SportsParty.Online;

namespace SportsParty.Tests;

/// <summary>
/// Calls the Online client methods directly; each takes a completion callback that s.Espera waits
/// for and returns. A test reads that status together with the message, id or counters Online and
/// UsuarioLocal.Usuario keep in static fields. The constructor calls s.Prepara and forces online
/// mode before every test, since that user state is shared. Helpers create accounts, start games
/// and finish a Crazy Race with a chosen result. TrasElTiempoLimite holds the server's gate closed
/// so a call times out. Each test follows its entry point through success and at least one refusal,
/// then checks the loaded user data with Datos.
/// </summary>
[Collection("ServidorSP")]
public class OnlineTests
{
	readonly ServidorPrueba s;

	public OnlineTests(ServidorPrueba servidor)
	{
		s = servidor;
		s.Prepara();
		UsuarioLocal.Usuario.ModoOffline = false;
	}

	/// <summary>
	/// 't' plus 9 hex characters of a new Guid: 10 characters, fresh enough to avoid the server's
	/// duplicate-name refusal.
	/// </summary>
	static string NombreNuevo() => "t" + Guid.NewGuid().ToString("N").Substring(0, 9);

	int Registra(string nombre, string clave)
	{
		// Success also sets UsuarioLocal.Usuario.IdUsuario, returned as the new account's id.
		Assert.Equal(S.RegistraUsuarioStatus.CORRECTO, s.Espera<S.RegistraUsuarioStatus>(fin => Online.RegistraUsuario(nombre, clave, fin)));
		return UsuarioLocal.Usuario.IdUsuario;
	}

	void Datos(int id) => Assert.Equal(S.UsuarioDatosStatus.CORRECTO, s.Espera<S.UsuarioDatosStatus>(fin => Online.UsuarioDatos(id, fin)));

	// Un invitado como lo crea PantallaEntrada: nombre "anonimo_…" de 64 caracteres y su contraseña de 8.
	(int id, string nombre, string clave) RegistraInvitado()
	{
		// With 64 characters in all, "anonimo_" (8) + first hash + "_" (1) + 15 leaves 40 for the
		// first hash.
		string nombre = "anonimo_" + Seguridad.HasheaCadena(Guid.NewGuid().ToString()) + "_" + Seguridad.HasheaCadena(Guid.NewGuid().ToString()).Substring(1, 15);
		// Index 49 falls just after "anonimo_", the 40-character hash and "_", so the password is
		// hashed from the second random part and can be rebuilt from the name.
		string clave = Seguridad.HasheaCadena(nombre.Substring(49)).Substring(1, 8);
		int id = Registra(nombre, clave);
		// Marks the local user as an anonymous guest not logged in, the state RegistraInvitado is
		// called from.
		UsuarioLocal.Usuario.EsAnonimo = true;
		UsuarioLocal.Usuario.Logueado = false;
		return (id, nombre, clave);
	}

	string IniciaPartida(int id)
	{
		Assert.Equal(S.IniciaPartidaStatus.CORRECTO, s.Espera<S.IniciaPartidaStatus>(fin => Online.IniciaPartida(id, fin)));
		// The new game id is read from Online's static field, not from the callback.
		return S.IniciarPartidaIdPartida;
	}

	// Una carrera ganada en Crazy Race con monedas, un pack pequeño y los logros dados.
	static ResultadoPartida Carrera(int monedas, params LogroDefinicion.Cual[] logros)
	{
		// Sets the global active game to cr with no cars and the cr mode to Modo.CR_LLEGAR_A_META
		// before the result is built.
		Core.JuegoActivo = new Core.DefinicionJuego { idJuego = "cr", coches = new Coche[0] };
		UsuarioLocal.Usuario.ModoJuego["cr"] = Modo.CR_LLEGAR_A_META;
		return new ResultadoPartida
		{
			monedasRecogidas = monedas, cyvarexPequenosRecogidos = 1, logrosDesbloqueados = logros,
			camposAdicionales = new Dictionary<ResultadoPartida.CampoAdicional, int> { [ResultadoPartida.CampoAdicional.CR_POSICION_LLEGADA] = 1 }
		};
	}

	S.FinPartidaStatus FinPartida(int id, string partida, int monedas, params LogroDefinicion.Cual[] logros) =>
		s.Espera<S.FinPartidaStatus>(fin => Online.FinPartida(id, partida, Carrera(monedas, logros), fin));

	// Lo que recibe quien llama cuando el tiempo límite vence antes de que el servidor responda: la petición
	// espera en la puerta cerrada hasta que llega el TIMEOUT, y la respuesta tardía entra después.
	List<T> TrasElTiempoLimite<T>(Action<Action<T>> llamada)
	{
		var recibido = new List<T>();
		// The real limit is kept to restore it later; a limit of 0 with the gate closed makes
		// TIMEOUT reach the caller first.
		float limite = Config.timeoutSPapi;
		int respondidas = s.Respondidas;
		Config.timeoutSPapi = 0;
		s.Puerta.Reset();
		try
		{
			llamada(recibido.Add);
			// The callback is awaited by pumping engine frames every 2 ms, for at most 10 s.
			for (var fin = DateTime.Now.AddSeconds(10); recibido.Count == 0 && DateTime.Now < fin; System.Threading.Thread.Sleep(2)) UnityEngine.Motor.Fotograma();
		}
		finally { Config.timeoutSPapi = limite; s.Puerta.Set(); }
		// Waits for the server to count one more response, meaning the held request has finished
		// there.
		for (var fin = DateTime.Now.AddSeconds(10); s.Respondidas == respondidas && DateTime.Now < fin; ) System.Threading.Thread.Sleep(2);
		// One more second of frames lets the late response reach the client; a second callback
		// would land in recibido, which callers expect to hold only TIMEOUT.
		for (var fin = DateTime.Now.AddSeconds(1); DateTime.Now < fin; System.Threading.Thread.Sleep(2)) UnityEngine.Motor.Fotograma();
		return recibido;
	}

	[Fact]
	public void APIStatus_responde_online()
	{
		Assert.Equal(S.APIStatusStatus.ONLINE, s.Espera<S.APIStatusStatus>(fin => Online.APIStatus(fin)));
	}

	[Fact]
	public void Registro_login_y_datos_del_usuario()
	{
		string nombre = NombreNuevo(), clave = Seguridad.HasheaCadenaSalt("secreto1");
		int id = Registra(nombre, clave);
		Assert.True(id > 0);

		// The upper-cased name still counts as taken, so the server compares names without regard
		// to case.
		Assert.Equal(S.RegistraUsuarioStatus.INCORRECTO, s.Espera<S.RegistraUsuarioStatus>(fin => Online.RegistraUsuario(nombre.ToUpper(), clave, fin)));
		Assert.Equal("El nombre de usuario ya existe", Online.RegistraUsuarioMensaje);

		// Clearing the id shows that login sets it again.
		UsuarioLocal.Usuario.IdUsuario = -1;
		Assert.Equal(S.LoginUsuarioStatus.CORRECTO, s.Espera<S.LoginUsuarioStatus>(fin => Online.LoginUsuario(nombre, clave, fin)));
		Assert.Equal(id, UsuarioLocal.Usuario.IdUsuario);
		Assert.Equal(S.LoginUsuarioStatus.INCORRECTO, s.Espera<S.LoginUsuarioStatus>(fin => Online.LoginUsuario(nombre, Seguridad.HasheaCadenaSalt("otra"), fin)));
		Assert.Equal("Usuario o contraseña incorrectos", Online.LoginUsuarioMensaje);

		// Quien llama recibe los datos ya completos, logros incluidos.
		UsuarioLocal.Usuario.LogrosSportsParty = new Dictionary<LogroDefinicion.Cual, LogroDefinicion>();
		// The count is read inside the callback, so 10 proves the achievements were loaded before
		// the caller was told.
		Assert.Equal((S.UsuarioDatosStatus.CORRECTO, 10), s.Espera<(S.UsuarioDatosStatus, int)>(fin => Online.UsuarioDatos(id, r => fin((r, UsuarioLocal.Usuario.LogrosSportsParty.Count)))));
		Assert.Equal(nombre, UsuarioLocal.Usuario.NombreUsuario);
		// A new account starts with 5 energy blocks, three daily cr achievements,
		// SP_DIAS_CONSECUTIVOS_1 at state 1 and cr1 unlocked.
		Assert.Equal(5, UsuarioLocal.Usuario.LastBloqueEnergiaCual);
		Assert.Equal(10, UsuarioLocal.Usuario.LogrosSportsParty.Count);
		Assert.Equal(3, UsuarioLocal.Usuario.LogrosDiarios["cr"].Count);
		Assert.Equal(1, UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_1].estado);
		Assert.Equal(1, UsuarioLocal.Usuario.Desbloqueos("cr")["cr1"][1]);
		// An id 1000 above the new one is expected to have no account.
		Assert.Equal(S.UsuarioDatosStatus.ERROR, s.Espera<S.UsuarioDatosStatus>(fin => Online.UsuarioDatos(id + 1000, fin)));
	}

	[Fact]
	public void Invitado_pasa_a_usuario_registrado()
	{
		var (id, nombreInvitado, claveInvitado) = RegistraInvitado();
		Datos(id);
		Assert.Equal(nombreInvitado, UsuarioLocal.Usuario.NombreUsuario);

		string ocupado = NombreNuevo(), nombre = NombreNuevo(), clave = Seguridad.HasheaCadenaSalt("secreto2");
		Registra(ocupado, clave);
		// The upgrade takes the guest id, the new name, the guest password and the new password; a
		// taken name gets the same message as registration.
		Assert.Equal(S.RegistraInvitadoStatus.INCORRECTO, s.Espera<S.RegistraInvitadoStatus>(fin => Online.RegistraInvitado(id, ocupado, claveInvitado, clave, fin)));
		Assert.Equal("El nombre de usuario ya existe", Online.RegistraInvitadoMensaje);

		Assert.Equal(S.RegistraInvitadoStatus.CORRECTO, s.Espera<S.RegistraInvitadoStatus>(fin => Online.RegistraInvitado(id, nombre, claveInvitado, clave, fin)));
		Assert.Equal(S.LoginUsuarioStatus.CORRECTO, s.Espera<S.LoginUsuarioStatus>(fin => Online.LoginUsuario(nombre, clave, fin)));
		Assert.Equal(id, UsuarioLocal.Usuario.IdUsuario);
	}

	[Fact]
	public void Editar_perfil_avatar_email_y_contraseña()
	{
		string nombre = NombreNuevo(), ocupado = NombreNuevo(), clave = Seguridad.HasheaCadenaSalt("secreto3"), nueva = Seguridad.HasheaCadenaSalt("secreto4");
		Registra(ocupado, clave);
		int id = Registra(nombre, clave);

		Assert.Equal(S.AvatarUsuarioStatus.CORRECTO, s.Espera<S.AvatarUsuarioStatus>(fin => Online.AvatarUsuario(id, "3|0|5|2|1|4|0", fin)));

		// With the adult flag true, the e-mail leaves a code and its 50-coin reward in Core;
		// Redimir cashes it once, and a second try with the same code fails.
		Assert.Equal(S.EmailUsuarioStatus.CORRECTO, s.Espera<S.EmailUsuarioStatus>(fin => Online.EmailUsuario(id, nombre + "@correo.es", true, fin)));
		Assert.NotEqual(string.Empty, Core.esperandoMailParaMonedasCod);
		Assert.Equal(50, Core.esperandoMailParaMonedasRecompensa);
		Assert.Equal((S.RedimirStatus.CORRECTO, 50), s.Espera<(S.RedimirStatus, int)>(fin => Online.Redimir(id, Core.esperandoMailParaMonedasCod, (r, premio) => fin((r, premio)))));
		Assert.Equal(S.RedimirStatus.ERROR, s.Espera<(S.RedimirStatus, int)>(fin => Online.Redimir(id, Core.esperandoMailParaMonedasCod, (r, premio) => fin((r, premio)))).Item1);

		Assert.Equal(S.RenombraUsuarioStatus.ERROR, s.Espera<S.RenombraUsuarioStatus>(fin => Online.RenombraUsuario(id, ocupado, fin)));

		// Sending the new password as the current one is refused with a message; with the real
		// current password the change works and the new one logs in.
		Assert.Equal(S.CambiaPasswordStatus.ERROR, s.Espera<S.CambiaPasswordStatus>(fin => Online.CambiaPassword(id, nueva, nueva, fin)));
		Assert.Equal("La contraseña actual no es correcta", Online.CambiaPasswordMensaje);
		Assert.Equal(S.CambiaPasswordStatus.CORRECTO, s.Espera<S.CambiaPasswordStatus>(fin => Online.CambiaPassword(id, clave, nueva, fin)));
		Assert.Equal(S.LoginUsuarioStatus.CORRECTO, s.Espera<S.LoginUsuarioStatus>(fin => Online.LoginUsuario(nombre, nueva, fin)));

		Datos(id);
		// The avatar sent as 3|0|5|2|1|4|0 comes back with every value one higher.
		Assert.Equal(new[] { 4, 1, 6, 3, 2, 5, 1 }, UsuarioLocal.Usuario.CaracteristicasAvatar);
		Assert.Equal(nombre + "@correo.es", UsuarioLocal.Usuario.Email);
		Assert.True(UsuarioLocal.Usuario.MayorEdad);
		// The 50 coins from the redeemed e-mail code.
		Assert.Equal(50, UsuarioLocal.Usuario.Monedas);
	}

	[Fact]
	public void Recuperar_contraseña_por_email()
	{
		int id = Registra(NombreNuevo(), Seguridad.HasheaCadenaSalt("secreto5"));
		// The id and a fresh name keep this address from matching any other account.
		string email = UsuarioLocal.Usuario.IdUsuario + "." + NombreNuevo() + "@correo.es";
		Assert.Equal(S.EmailUsuarioStatus.CORRECTO, s.Espera<S.EmailUsuarioStatus>(fin => Online.EmailUsuario(id, email, false, fin)));

		Assert.Equal(S.RecuperarPasswordStatus.CORRECTO, s.Espera<S.RecuperarPasswordStatus>(fin => Online.RecuperarPassword(email, fin)));
		Assert.Equal(S.RecuperarPasswordStatus.ERROR, s.Espera<S.RecuperarPasswordStatus>(fin => Online.RecuperarPassword("nadie@correo.es", fin)));
		Assert.Equal("No existe ningún usuario con ese email", Online.RecuperarPasswordMensaje);
	}

	[Fact]
	public void Partida_energia_logros_diarios_y_ranking()
	{
		var (id, nombre, _) = RegistraInvitado();
		Datos(id);
		var logroDiario = UsuarioLocal.Usuario.LogrosDiarios["cr"].Keys.First();

		// Energy is full (5), so the refusal is the full-energy message even though the guest has
		// no packs, as the later refusal shows.
		Assert.Equal(S.AnadeEnergiaStatus.ERROR, s.Espera<S.AnadeEnergiaStatus>(fin => Online.AnadeEnergia(id, 1, fin)));
		Assert.Equal("Ya tienes todos tus bloques de energia cargados", Online.AnadeEnergiaMensaje);

		string partida = IniciaPartida(id);
		// Starting a game spends one block: 5 → 4.
		Assert.Equal(4, S.IniciarPartidaUltimaEnergia);
		Assert.Equal(S.AnadeEnergiaStatus.ERROR, s.Espera<S.AnadeEnergiaStatus>(fin => Online.AnadeEnergia(id, 1, fin)));
		Assert.Equal("No tienes packs de energía", Online.AnadeEnergiaMensaje);

		// A finish with the daily achievement sets its state to 1; the same game id is refused a
		// second time; and with the gate held the caller gets exactly one TIMEOUT.
		Assert.Equal(S.FinPartidaStatus.CORRECTO, FinPartida(id, partida, 3, logroDiario));
		Assert.Equal(1, UsuarioLocal.Usuario.LogrosDiarios["cr"][logroDiario].estado);
		Assert.Equal(S.FinPartidaStatus.ERROR, FinPartida(id, partida, 3));
		Assert.Equal(new[] { S.FinPartidaStatus.TIMEOUT }, TrasElTiempoLimite<S.FinPartidaStatus>(fin => Online.FinPartida(id, partida, Carrera(3), fin)));

		string codigo = UsuarioLocal.Usuario.LogrosDiarios["cr"][logroDiario].codigo;
		// The completed daily achievement's code is worth 250 coins.
		Assert.Equal((S.RedimirStatus.CORRECTO, 250), s.Espera<(S.RedimirStatus, int)>(fin => Online.Redimir(id, codigo, (r, premio) => fin((r, premio)))));

		// The finished race gave one small pack, which now refills 4 → 5.
		Assert.Equal(S.AnadeEnergiaStatus.CORRECTO, s.Espera<S.AnadeEnergiaStatus>(fin => Online.AnadeEnergia(id, 1, fin)));
		Datos(id);
		Assert.Equal(5, UsuarioLocal.Usuario.LastBloqueEnergiaCual);
		Assert.Equal(0, UsuarioLocal.Usuario.PacksPequenos);
		// 253 = 3 race coins + 250 redeemed; the 3200 points come from the single accepted finish.
		Assert.Equal(253, UsuarioLocal.Usuario.Monedas);
		Assert.Equal(3200, UsuarioLocal.Usuario.Puntos);

		// Five more games use up all 5 blocks, so a sixth start is refused.
		for (int i = 0; i < 5; i++) IniciaPartida(id);
		Assert.Equal(0, S.IniciarPartidaUltimaEnergia);
		Assert.Equal(S.IniciaPartidaStatus.ERROR, s.Espera<S.IniciaPartidaStatus>(fin => Online.IniciaPartida(id, fin)));
		Assert.Equal("No tienes energía suficiente", Online.IniciaPartidaMensaje);

		var (estado, ranking) = s.Espera<(S.RankingStatus, Dictionary<string, int>)>(fin => Online.Ranking("cr", (r, lista) => fin((r, lista))));
		Assert.Equal(S.RankingStatus.CORRECTO, estado);
		// The ranking maps player names to points, including this guest's 3200.
		Assert.Equal(3200, ranking[nombre]);
	}

	[Fact]
	public void Mejora_de_coche_con_y_sin_monedas()
	{
		var (id, _, _) = RegistraInvitado();
		Datos(id);
		// Index 0 of a car's unlock array is its server id, the target Mejora takes.
		int cr2 = UsuarioLocal.Usuario.Desbloqueos("cr")["cr2"][0];

		// A new guest cannot pay the 200-coin unlock.
		Assert.Equal(S.MejoraStatus.ERROR, s.Espera<S.MejoraStatus>(fin => Online.Mejora(cr2, S.MejoraCual.DESBLOQUEADO, 200, fin)));
		Assert.Equal("No tienes suficientes monedas", Online.MejoraMensaje);

		// A race with 250 coins pays exactly for the unlock (200) and one speed level (50),
		// leaving 0.
		Assert.Equal(S.FinPartidaStatus.CORRECTO, FinPartida(id, IniciaPartida(id), 250));
		Assert.Equal(S.MejoraStatus.CORRECTO, s.Espera<S.MejoraStatus>(fin => Online.Mejora(cr2, S.MejoraCual.DESBLOQUEADO, 200, fin)));
		Assert.Equal(S.MejoraStatus.CORRECTO, s.Espera<S.MejoraStatus>(fin => Online.Mejora(cr2, S.MejoraCual.VELOCIDAD, 50, fin)));

		Datos(id);
		Assert.Equal(0, UsuarioLocal.Usuario.Monedas);
		// After both upgrades the array reads id, unlocked 1, speed 1, and 0 for the rest.
		Assert.Equal(new[] { cr2, 1, 1, 0, 0, 0 }, UsuarioLocal.Usuario.Desbloqueos("cr")["cr2"]);
		Assert.Equal(new[] { S.MejoraStatus.TIMEOUT }, TrasElTiempoLimite<S.MejoraStatus>(fin => Online.Mejora(cr2, S.MejoraCual.VELOCIDAD, 50, fin)));
	}

	[Fact]
	public void Logros_sp_y_valoracion()
	{
		int id = Registra(NombreNuevo(), Seguridad.HasheaCadenaSalt("secreto6"));

		// Logro reports a status, a code and a reward; the video achievement is worth 50.
		var video = s.Espera<(S.LogroStatus, string, int)>(fin => Online.Logro(id, LogroDefinicion.Cual.SP_VER_VIDEO, true, (r, codigo, premio) => fin((r, codigo, premio))));
		Assert.Equal(S.LogroStatus.CORRECTO, video.Item1);
		Assert.Equal(50, video.Item3);

		var comparte = s.Espera<(S.LogroStatus, string, int)>(fin => Online.Logro(id, LogroDefinicion.Cual.SP_COMPARTIR_RRSS, false, (r, codigo, premio) => fin((r, codigo, premio))));
		Assert.Equal(S.LogroStatus.CORRECTO, comparte.Item1);
		// The share achievement's code redeems for 50, and asking for that achievement again is
		// refused.
		Assert.Equal((S.RedimirStatus.CORRECTO, 50), s.Espera<(S.RedimirStatus, int)>(fin => Online.Redimir(id, comparte.Item2, (r, premio) => fin((r, premio)))));
		Assert.Equal(S.LogroStatus.ERROR, s.Espera<(S.LogroStatus, string, int)>(fin => Online.Logro(id, LogroDefinicion.Cual.SP_COMPARTIR_RRSS, true, (r, codigo, premio) => fin((r, codigo, premio)))).Item1);

		Assert.Equal(S.ValorarStatus.CORRECTO, s.Espera<S.ValorarStatus>(fin => Online.Valorar(id, "sp", true, false, "", fin)));
		// An id with no account makes the rating fail.
		Assert.Equal(S.ValorarStatus.ERROR, s.Espera<S.ValorarStatus>(fin => Online.Valorar(id + 1000, "sp", true, false, "", fin)));
	}
}
