// The account jobs from the host's start (examples/Anfitrion and its menu scene), against the server stand-in
// started in the test (ServidorPrueba): one test per job, driven by the host's typed commands and read on its
// "pantalla" (the texts on screen).
using System;
using System.IO;
using static SportsParty.Tests.Pruebas;

namespace SportsParty.Tests;

/// <summary>
/// Every test starts the host with Anfitrion.Inicia, pointed at the shared ServidorPrueba URL and a
/// preferences file owned by this instance. It then types commands with O and waits for screen text
/// with Hasta, or reads the screen once with P(). The private helpers chain together: NuevoUsuario
/// and Invitado both go through EnLaEntrada first, and NuevoUsuario passes its panel path to
/// Registra to fill the form. The prefs file holds the host's saved player between starts, so a
/// test that copies it, or starts with null instead, controls whether the next start skips the
/// entry screen.
/// </summary>
[Collection("ServidorSP")]
public class CuentaTests : IDisposable
{
	readonly ServidorPrueba s;
	/// <summary>
	/// A new temp path for each class instance, and xUnit builds one instance per test, so a player
	/// saved by one test never reaches another; only the host writes the file.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), "cuenta-prefs-" + Guid.NewGuid().ToString("N"));

	public CuentaTests(ServidorPrueba servidor) => s = servidor;
	/// <summary>
	/// Removes the prefs file and the copy made in UnInvitadoSeHaceUnaCuenta; File.Delete does
	/// nothing for a missing file, so tests that never create either still clean up.
	/// </summary>
	public void Dispose() { File.Delete(prefs); File.Delete(prefs + ".guardado"); }

	/// <summary>
	/// Delegates to Pruebas.CreaCuenta with this class's server; the int it returns is used
	/// elsewhere as the account id.
	/// </summary>
	int CreaCuenta(string nombre, string email = null) => Pruebas.CreaCuenta(s, nombre, email);

	static void Registra(string panel, string nombre)
	{
		// Both password fields get the same Clave, then the conditions button is pressed before
		// submitting; the panel is a parameter because the new-user flow and the guest upgrade
		// both fill the form under Pantalla Entrada/Panel Nuevo.
		O("escribe " + panel + "/Contenedor/Nombre Usuario " + nombre, "escribe " + panel + "/Contenedor/Password " + Clave,
			"escribe " + panel + "/Contenedor/Password Repetir " + Clave, "pulsa " + panel + "/Contenedor/Boton Condiciones",
			"pulsa " + panel + "/Contenedor/Boton Registrar");
	}

	static void NuevoUsuario(string nombre)
	{
		EnLaEntrada();
		O("pulsa " + M + "Pantalla Entrada/Panel Nuevo/Boton", "espera 1");
		Registra(M + "Pantalla Entrada/Panel Nuevo", nombre);
	}

	static void Invitado()
	{
		EnLaEntrada();
		O("pulsa " + M + "Pantalla Entrada/Panel Invitado/Boton");
		// Waiting for the notice text before pressing its close button keeps the press from
		// landing before the notice exists.
		Hasta("REGISTRARSE TIENE VENTAJAS");
		O("espera 1", "pulsa " + M + "Aviso/Cuadro Aviso/Boton Cerrar");
		Hasta("Avatar Usuario/Ribbon/Nombre: Invitado");
	}

	[Fact]
	public void SinJugadorGuardadoArrancaEnLaEntrada()
	{
		Anfitrion.Inicia(s.Url, prefs);
		Hasta(M + "Pantalla Entrada/Panel Entrar/Boton/Texto: Ya tengo cuenta");
		// Checked right after the entry text appears, so a start that showed both the entry and
		// the island would fail.
		Assert.DoesNotContain("Avatar Usuario", P());
	}

	[Fact]
	public void RegistraUnUsuarioNuevoYRechazaUnNombreOcupado()
	{
		var n = Nombre();
		Anfitrion.Inicia(s.Url, prefs);
		NuevoUsuario(n);
		Hasta("SI INTRODUCES TU E-MAIL");                   // el editor del avatar, la primera vez
		// Saving the editor unchanged ends the first-time setup and lands on the island under the
		// new name.
		O("espera 1", "pulsa " + M + "Editor Datos Usuario/Boton Guardar");
		Hasta("Avatar Usuario/Ribbon/Nombre: " + n);

		// Restarting with no prefs file means the player saved above is not loaded, so the entry
		// screen appears again and the same name can be tried.
		Anfitrion.Inicia(s.Url, null);
		NuevoUsuario(n);
		Hasta("Aviso/Cuadro Aviso/Texto Aviso Con Titulo: El nombre de usuario ya existe");
	}

	[Fact]
	public void EntraConSuContrasenaYNoConOtra()
	{
		var n = Nombre();
		CreaCuenta(n);
		Anfitrion.Inicia(s.Url, prefs);
		// The wrong password goes first; after the notice is dismissed, the retry types into the
		// same Panel Entrar, which shows a failed attempt leaves the form usable.
		Entra(n, "otraclave");
		Hasta("Aviso/Cuadro Aviso/Texto Aviso Con Titulo: Usuario o contraseña incorrectos");
		O("pulsa " + M + "Aviso", "espera 1", "escribe Panel Entrar/Contenedor/Password " + Clave, "pulsa Panel Entrar/Contenedor/Boton Entrar");
		Hasta("Avatar Usuario/Ribbon/Nombre: " + n);
	}

	[Fact]
	public void JuegaComoInvitado()
	{
		Anfitrion.Inicia(s.Url, prefs);
		Invitado();
		Hasta("Avatar Usuario/Boton Registrar/Punto Bocadillo/Bocadillo/Texto: Regístrate aquí");
	}

	[Fact]
	public void UnInvitadoSeHaceUnaCuenta()
	{
		var n = Nombre();
		Anfitrion.Inicia(s.Url, prefs);
		Invitado();
		TrasLaRecompensaDelDia();
		O("pulsa " + M + "Avatar Usuario/Boton Registrar");
		Hasta("Boton Registrar/Texto: Registrarme");
		Registra(M + "Pantalla Entrada/Panel Nuevo", n);
		Hasta("Avatar Usuario/Ribbon/Nombre: " + n);
		// Copied while the new account is still saved, because logging out below removes
		// sp_usuario from the live file; the copy later proves the new account starts on its own.
		File.Copy(prefs, prefs + ".guardado");

		O("espera 2", "pulsa " + M + "Avatar Usuario/Boton Salir");        // ya es una cuenta: sale en la misma sesión
		Hasta("Ya tengo cuenta");
		Assert.DoesNotContain("sp_usuario", File.ReadAllText(prefs));

		Anfitrion.Inicia(s.Url, prefs + ".guardado");                      // la cuenta nueva entra sola
		Hasta("Avatar Usuario/Ribbon/Nombre: " + n);
	}

	[Fact]
	public void RecuperaLaContrasena()
	{
		var n = Nombre();
		CreaCuenta(n, n + "@ejemplo.test");
		Anfitrion.Inicia(s.Url, prefs);
		EnLaEntrada();
		// The address typed into the recover form is the one given to CreaCuenta, so the server
		// has an account for it.
		O("pulsa " + M + "Pantalla Entrada/Panel Entrar/Boton", "espera 1", "pulsa Panel Entrar/Contenedor/Enlace Recuperar", "espera 1",
			"escribe Recuperar Password/Cuadro Input/Direccion Correo " + n + "@ejemplo.test", "pulsa Recuperar Password/Cuadro Input/Boton Entrar");
		Hasta("Titulo Aviso: Recuperar contraseña");
		Assert.Contains("Te hemos enviado un mensaje a tu correo", P());
	}

	[Fact]
	public void CierraLaSesion()
	{
		var n = Nombre();
		CreaCuenta(n);
		// EntraEnLaIsla leaves the player saved in prefs (as ConUnJugadorGuardadoEntraSoloEnLaIsla
		// relies on), so the check below shows logout removed sp_usuario rather than it never
		// being there.
		EntraEnLaIsla(s, prefs, n);
		TrasLaRecompensaDelDia();
		O("pulsa " + M + "Avatar Usuario/Boton Salir");
		Hasta("Ya tengo cuenta");
		Assert.DoesNotContain("sp_usuario", File.ReadAllText(prefs));
	}

	[Fact]
	public void ConUnJugadorGuardadoEntraSoloEnLaIsla()
	{
		var n = Nombre();
		CreaCuenta(n);
		EntraEnLaIsla(s, prefs, n);

		Anfitrion.Inicia(s.Url, prefs);
		Hasta("Avatar Usuario/Ribbon/Nombre: " + n);
		Assert.DoesNotContain("Ya tengo cuenta", P());
	}

	[Fact]
	public void SinServidorEntraEnLaIslaSinConexion()
	{
		// Nothing answers at this URL, so the host falls back to offline mode, shows the Sin
		// conexión name and still reaches the island.
		Anfitrion.Inicia("http://127.0.0.1:9", prefs);
		Hasta("Avatar Usuario/Ribbon/Nombre: Sin conexión");
		Assert.DoesNotContain("Ya tengo cuenta", P());
	}
}
