/*
 * Holds the local player's profile in one process-wide instance: session flags, credentials,
 * avatar, experience, currencies, energy blocks, daily achievements and the chosen mode per game.
 * Most property setters write the new value to PlayerPrefs right away, while the getters return
 * only the in-memory fields. The ModoOffline flag routes currencies, energy, car choice and
 * unlocks to separate offline fields and "_off_" keys, so both sets are kept side by side. Static
 * validators check usernames, passwords and emails against Config limits, and the achievement
 * queries need LogrosDiarios assigned before they are called.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyvaRex.SportsParty
{
	public class UsuarioLocal
	{
		#region "Propiedades y atributos"

		// Delegados
		public delegate void AccionCambioAvatar ();

		// Singleton
		static readonly UsuarioLocal usuario = new UsuarioLocal ();
		/// <summary>
		/// Created by the static readonly initializer, so the private constructor runs once and
		/// every caller shares this instance.
		/// </summary>
		public static UsuarioLocal Usuario { get { return usuario; }}
	
		// Private
		bool modoOffline;					// Indica si el usuario entra en modo offline
		bool logueado;						// Indica si el usuario está logado correctamente en el servidor
		bool primeraVez;					// Indica si el usuario abrió por primera vez la app
		bool cartelaMostrada;				// Indica si la cartela se mostró
		bool cartelaMostrando;				// Indica si la cartela se está mostrando
		int idUsuario;						// Identificador del usuario en el servidor
		string passwordUsuario;				// Contraseña del usuario
		bool esAnonimo;						// Indica si el usuario es anónimo (se registró con login y password)
		string nombreUsuario;				// Nombre del usuario
		bool mayorEdad;						// Indica si el usuario dijo que es mayor de edad
		string email;						// Email del usuario
		int[] caracteristicasAvatar;		// Características del avatar del usuario para guardar como String
		
		// Nivel y experiencia
		int xp = 1;					// Experiencia

		// Logros
		Dictionary<LogroDefinicion.Cual, LogroDefinicion> logrosSportsParty;	// Lista con los logros de SportsParty
		/// <summary>
		/// Stays null until assigned through LogrosDiarios; the Logro queries index it directly, so
		/// an unassigned dictionary throws NullReferenceException and an unknown game id throws
		/// KeyNotFoundException.
		/// </summary>
		Dictionary<string, Dictionary<LogroDefinicion.Cual, LogroDefinicion>> logrosDiarios;		// Lista de todos los logros diarios activos, con key = juego (cr, hi, h3, pa)
		
		// Modos de juego
		Dictionary<string, Modo> modoJuego;	// Lista con los modos de juego seleccionados

		// Moneda - Cromos
		int puntos;							// Puntos a usar para los cromos
		int monedas;						// Monedas a usar en la cartela
		int packsPequenos;					// Packs de estadio a usar en la cartela 
		int packsGrandes;					// Cartelas a usar para rellenar
		int offlinePuntos;					// Puntos offline
		int offlineMonedas;					// Monedas offline
		int offlinePacksPequenos;			// Packs de estadio offline
		int offlinePacksGrandes;			// Cartelas offline

		// Energía
		int lastBloqueEnergiaCual = 1;		// Último bloque que se desbloqueó para que el jugador pueda jugar por primera vez (se guarda para animarlo en el HUD del menú correspondiente)
		/// <summary>
		/// Field initializers run when the singleton is built, so the online and offline timestamps
		/// both start at Core.UnixTime of that moment, and both block indices start at 1.
		/// </summary>
		int lastBloqueEnergiaCuando = Core.UnixTime;
		int offlineLastBloqueEnergiaCual = 1;
		int offlineLastBloqueEnergiaCuando = Core.UnixTime;
						
		#endregion
	
		#region "Constructora"

		private UsuarioLocal ()
		{			
			modoOffline = false;
			logueado = false;
			primeraVez = false;
			cartelaMostrada = false;
			cartelaMostrando = false;
			esAnonimo = false;
			mayorEdad = false;
	
			logrosSportsParty = null;
			logrosDiarios = null;

			modoJuego = new Dictionary<string, Modo> ();
			// Only "cr" gets a default mode; any other game id falls into the ModoSeleccionado
			// fallback until a mode is put in this dictionary.
			modoJuego.Add ("cr", Modo.CR_LLEGAR_A_META);

			cambioAvatar = null;
		}

		#endregion

		#region Eventos
		private event AccionCambioAvatar cambioAvatar;

		/// <summary>
		/// Exposes the private event as a plain delegate property: "OnCambioAvatar += h" reads,
		/// combines and writes back, while "=" replaces every existing subscriber. The
		/// CaracteristicasAvatar setter is what raises it.
		/// </summary>
		public AccionCambioAvatar OnCambioAvatar
		{
			get { return cambioAvatar; }
			set { this.cambioAvatar = value; }
		}
		#endregion
		
		#region "Validaciones de los formularios"

		// Errores en el nombre de usuario
		public enum ErrorNombreUsuario
		{
			NOMBRE_CORRECTO,			// No hay error, formato de nombre OK
			GENERICO,					// Error genérico
			DIFERENTES,					// Nombres Introducidos diferentes
			VACIO,						// Campo vacío
			LONGITUD_MINIMA,			// Longitud demasiado pequeña
			LONGITUD_MAXIMA,			// Longitud demasiado grande
			CARACTERES_INVALIDOS		// Caracteres inválidos incluidos
		}

		// Errores en la passwrod
		public enum ErrorPassword
		{
			PASSWORD_CORRECTO,			// No hay error, formato de password OK
			GENERICO,					// Error genérico
			DIFERENTES,					// Passwords Introducidos diferentes
			VACIO,						// Campo vacío
			LONGITUD_MINIMA,			// Longitud demasiado pequeña
			LONGITUD_MAXIMA,			// Longitud demasiado grande
			CARACTERES_INVALIDOS,		// Caracteres inválidos incluidos
			SENCILLA					// La contraseña es "123456" o "password"
		}
	
		// Nombre de usuario
		public static ErrorNombreUsuario ValidaNombreDeUsuario(string nombreUsuario)
		{
			// Longitud nombre usuario
			if (nombreUsuario.Length == 0) 
			{
				// Rules run in order: empty, too short, too long, then characters, so only the
				// first failing rule is reported. A null name throws NullReferenceException at
				// Length.
				return ErrorNombreUsuario.VACIO;
			}
			else if (nombreUsuario.Length < Config.nombreLongitudMinima) 
			{
				return ErrorNombreUsuario.LONGITUD_MINIMA;
			}
			else if (nombreUsuario.Length > Config.nombreLongitudMaxima) 
			{
				return ErrorNombreUsuario.LONGITUD_MAXIMA;
			}

			// Caracteres inválidos usuario
			int caracteresValidos = 0;
			// Counts the characters present in Config.nombreCaracteresValidos; any shortfall means
			// at least one is outside the set. If the set held only lowercase letters, "ana_1"
			// would count 3 of 5 and fail.
			for (int iCaracter = 0; iCaracter < nombreUsuario.Length; iCaracter++) 
			{				
				if (Config.nombreCaracteresValidos.IndexOf (nombreUsuario [iCaracter]) > -1) 
				{
					caracteresValidos++;
				}
			}
			if (caracteresValidos != nombreUsuario.Length) 
			{
				return ErrorNombreUsuario.CARACTERES_INVALIDOS;
			}

			// Todo correcto
			return ErrorNombreUsuario.NOMBRE_CORRECTO;
		}
		
		// Confirmar nombre de usuario
		public static ErrorNombreUsuario ValidaNombreDeUsuario(string nombreUsuario, string nombreUsuario2)
		{
			// Errores del nombre de usuario
			if (ValidaNombreDeUsuario(nombreUsuario) != ErrorNombreUsuario.NOMBRE_CORRECTO) 
			{
				// Validates the first name a second time only to return its code; the second name
				// is never validated by itself, only compared.
				return ValidaNombreDeUsuario(nombreUsuario);
			}

			// Nombres diferentes (leer el booleano caseSensitive que diferencia mayúsculas / minúsculas)
			if (Config.caseSensitive) 
			{
				if (nombreUsuario != nombreUsuario2) 
				{
					return ErrorNombreUsuario.DIFERENTES;
				}							
			}
			else 
			{
				// ToUpper uses the current culture; in this branch "Ana" and "ANA" are treated as
				// the same name.
				if (nombreUsuario.ToUpper () != nombreUsuario2.ToUpper ()) 
				{
					return ErrorNombreUsuario.DIFERENTES;
				}				
			}

			// Non-errores
			return ErrorNombreUsuario.NOMBRE_CORRECTO;
		}
		
		// Password puede ser usado para confirmar contraseña
		public static ErrorPassword ValidaPassword(string password)
		{
			// Longitud Password
			if (password.Length == 0) 
			{
				// Same order of checks as for usernames, against the password length limits in
				// Config.
				return ErrorPassword.VACIO;
			}
			else if (password.Length < Config.passwordLongitudMinima) 
			{
				return ErrorPassword.LONGITUD_MINIMA;
			}
			else if (password.Length > Config.passwordLongitudMaxima) 
			{
				return ErrorPassword.LONGITUD_MAXIMA;
			}

			// Caracteres inválidos Password
			int caracteresValidos = 0;
			for (int iCaracter = 0; iCaracter < password.Length; iCaracter++) 
			{				
				// Each character must appear in Config.passwordCaracteresValidos, counted the same
				// way as for usernames.
				if (Config.passwordCaracteresValidos.IndexOf (password [iCaracter]) > -1) 
				{
					caracteresValidos++;
				}
			}
			if (caracteresValidos != password.Length) 
			{
				return ErrorPassword.CARACTERES_INVALIDOS;
			}

			// Todo correcto
			return ErrorPassword.PASSWORD_CORRECTO;
		}

		// Confirmar password
		public static ErrorPassword ValidaPassword(string password1, string password2)
		{
			// Errores del password
			if (ValidaPassword(password1) != ErrorPassword.PASSWORD_CORRECTO) 
			{
				// Unlike usernames, this confirmation is always case-sensitive, whatever
				// Config.caseSensitive says.
				return ValidaPassword(password1);
			}

			// Passwords diferentes
			if (password1 != password2) 
			{
				return ErrorPassword.DIFERENTES;
			}

			// Todo correcto
			return ErrorPassword.PASSWORD_CORRECTO;
		}

		// Correo electrónico
		public static bool ValidaCorreo(string email)
		{
			if (email.IndexOf('@') == -1)
			{
				return false;
			}
			else if (email.IndexOf('.') == -1)
			{
				return false;
			}
			else if (email.IndexOf('@') != email.LastIndexOf('@'))
			{
				return false;
			}
			else if (email.IndexOf('@') > email.LastIndexOf('.'))
			{
				// Requires the last dot to come after the single '@': "a.b@c" fails because '@'
				// sits at index 3 and the last '.' at index 1.
				return false;
			}

			// Separar parte de antes de @ y después
			string[] emailPartes = email.Split(new char[] { '@' });
			if (emailPartes.Length != 2)
			{
				return false;
			}
			else if (emailPartes[0].Trim().Length < 1)
			{
				// Whitespace-only local parts are rejected too, since Trim runs before the length
				// test; "@b.co" fails here.
				return false;
			}

			// Comprobar tod oel emailPartes[1]
			string[] emailPartes2 = emailPartes[1].Split(new char[] { '.' });
			if (emailPartes2.Length < 2)
			{
				return false;
			}
			else if (emailPartes2[0].Trim().Length < 1)
			{
				return false;
			}
			else if (emailPartes2[1].Trim().Length < 2)
			{
				return false;
			}

			// No seguidos ".."
			if (email.IndexOf("..") != -1)
			{
				return false;
			}

			// El emial nunca empieza por "." ni por "@"
			if (email[0] == '.' || email[0] == '@')
			{
				return false;
			}

			return true;
		}

		#endregion
	
		#region "Propiedades"
		public Dictionary<LogroDefinicion.Cual, LogroDefinicion> LogrosSportsParty 
		{
			get {
				return this.logrosSportsParty;
			}
			set {
				this.logrosSportsParty = value;
			}
		}
		
		public Dictionary<string, Dictionary<LogroDefinicion.Cual, LogroDefinicion>> LogrosDiarios 
		{
			get {
				return this.logrosDiarios;
			}
			set {
				this.logrosDiarios = value;
			}
		}

		/// <summary>
		/// Assigning a new dictionary drops the default "cr" entry unless the new one includes it.
		/// </summary>
		public Dictionary<string, Modo> ModoJuego 
		{
			get {
				return this.modoJuego;
			}
			set {
				this.modoJuego = value;
			}
		}
		
		#endregion

		#region "Métodos"

		// Comprobar si el logro está conseguido (no redimido!)
		public bool LogroConseguido (LogroDefinicion.Cual logro)
		{
			// Overloads without a juego argument use Core.JuegoActivo.idJuego.
			return LogroConseguido (logro, Core.JuegoActivo.idJuego);
		}
		public bool LogroConseguido (LogroDefinicion.Cual logro, string juego) 
		{
			Dictionary<LogroDefinicion.Cual, LogroDefinicion> logros = logrosDiarios[juego];
			// These three queries read estado this way: below 1 is not yet achieved, 1 or more is
			// achieved, and 99 or more is redeemed. The maximum always comes from
			// Core.JuegoActivo, even when another juego is passed. A logro one step short already
			// counts: progreso 4 with progresoMaximo 5 gives 4 + 1 >= 5.
			if (logros.ContainsKey (logro))
			{
				// Comprobar que el progreso (+1) es mayor o igual que el progreso máximo y que el logro aún no está redimido o expirado
				if (logros [logro].estado < 1 && (logros [logro].progreso + 1) >= Core.JuegoActivo.DatosLogro (logro).progresoMaximo) 
				{
					return true;
				}
			}

			return false;
		}

		// Logro redimido?
		public bool LogroRedimido (LogroDefinicion.Cual logro)
		{
			return LogroRedimido (logro, Core.JuegoActivo.idJuego);
		}
		public bool LogroRedimido (LogroDefinicion.Cual logro, string juego) 
		{
			Dictionary<LogroDefinicion.Cual, LogroDefinicion> logros = logrosDiarios[juego];
			if (logros.ContainsKey (logro))
			{
				// A redeemed logro (estado 99 or more) also satisfies LogroYaConseguido, since 99
				// >= 1.
				if (logros [logro].estado >= 99) 
				{					
					return true;
				}
			}
			
			return false;
		}

		//  Logro ya conseguido (que el estado sea mayor o igual a 1)
		public bool LogroYaConseguido (LogroDefinicion.Cual logro)
		{
			return LogroYaConseguido (logro, Core.JuegoActivo.idJuego);
		}
		public bool LogroYaConseguido (LogroDefinicion.Cual logro, string juego)
		{
			Dictionary<LogroDefinicion.Cual, LogroDefinicion> logros = logrosDiarios[juego];
			if (logros.ContainsKey (logro))
			{
				// Unlike LogroConseguido, this ignores progress and looks only at estado.
				if (logros [logro].estado >= 1) 
				{					
					return true;
				}
			}

			return false;
		}

		// Modo de juego elegido
		public Modo ModoSeleccionado ()
		{
			return ModoSeleccionado (Core.JuegoActivo.idJuego);
		}
		public Modo ModoSeleccionado (string juego)
		{
			if (ModoJuego.ContainsKey (juego))
			{
				return ModoJuego [juego];
			}
			else
			{
				Debug.LogError ("No hay modo de juego seleccionado");
				// A missing game id logs an error and falls back to CR_OBSTACULOS_CONTRARELOJ
				// instead of throwing, so callers always get a Modo.
				return Modo.CR_OBSTACULOS_CONTRARELOJ;
			}
		}
		
		// Coche elegido
		public int CocheSeleccionado ()
		{
			return CocheSeleccionado (Core.JuegoActivo.idJuego);
		}
		public int CocheSeleccionado (string juego)
		{
			// Comprobar su el coche seleccionado ya se guardó (es la primera vez que escogemos coche)
			if (!modoOffline)
			{
				// The key is the game id plus a suffix, e.g. "cr_coche_seleccionado" online and
				// "cr_off_coche_seleccionado" offline, so each mode keeps its own choice, and a
				// missing key yields car 0.
				if (PlayerPrefs.HasKey (juego + "_coche_seleccionado")) 
				{
					return PlayerPrefs.GetInt (juego + "_coche_seleccionado");
				}
			}
			else
			{
				if (PlayerPrefs.HasKey (juego + "_off_coche_seleccionado")) 
				{
					return PlayerPrefs.GetInt (juego + "_off_coche_seleccionado");
				}
			}
			
			// En el caso de que no este seleccionado devolvemos el cocho con el id=0 (por defecto), nunca debería pasar
			return 0;
		}
		public void CocheSeleccionado (int seleccionado)
		{
			CocheSeleccionado (Core.JuegoActivo.idJuego, seleccionado);
		}
		public void CocheSeleccionado (string juego, int seleccionado)
		{
			// Coche seleccionado
			if (!modoOffline)
			{
				// Writes only to the key for the current mode; the other mode's choice is left
				// unchanged.
				PlayerPrefs.SetInt(juego + "_coche_seleccionado", seleccionado);
			}
			else
			{
				PlayerPrefs.SetInt(juego + "_off_coche_seleccionado", seleccionado);
			}		
		}		
		
		// Avatar características guardar como string
		public string AvatarCaracteristicasGuardar() 
		{
			// Joins the features with '|', each lowered by one: stored {1, 3, 2} becomes "0|2|1".
			// It reads through the singleton, which is this same object, and throws if
			// CaracteristicasAvatar was never set.
			string caracteristicas = string.Empty;
			bool primero = false;
			for (int i = 0; i < UsuarioLocal.Usuario.CaracteristicasAvatar.Length; i++) 
			{
				if (primero) 
				{
					caracteristicas += "|";
				}
				caracteristicas += (UsuarioLocal.Usuario.CaracteristicasAvatar[i] - 1).ToString();
				primero = true;
			}
			return caracteristicas;
		}
		
		public Dictionary<string, int[]> Desbloqueos(string idJuego) 
		{
			// Comprobar su el desbloqueo del coche ya se guardó (es la primera vez que escogemos crear el coche)
			string clave = idJuego + (modoOffline ? "_off_desbloqueos" : "_desbloqueos");
			// The key is the game id plus "_desbloqueos" or "_off_desbloqueos", matching what the
			// setter overload writes in the same mode.
			if (PlayerPrefs.HasKey (clave)) 
			{
				string desbloqueos = PlayerPrefs.GetString(clave);
				Dictionary<string, int[]> listadoDesbloqueos = new Dictionary<string, int[]>();
				
				// The stored format is entries split by '|', each "key,v0,v1,v2,v3,v4,v5".
				// "a,1,0,0,0,0,2|b,0,0,0,0,0,0" yields a → [1,0,0,0,0,2] and b → six zeros. Fewer
				// than seven fields throws IndexOutOfRangeException, a non-number throws
				// FormatException, and a repeated key throws ArgumentException.
				string[] desbloqueoPorTipo = desbloqueos.Split(new char[] {'|'}, System.StringSplitOptions.RemoveEmptyEntries);			
				foreach (string tipo in desbloqueoPorTipo) 
				{
					string[] datos = tipo.Split(',');	
					
					int[] valoresDesbloqueo = new int[6];
					valoresDesbloqueo[0] = int.Parse(datos[1]);
					valoresDesbloqueo[1] = int.Parse(datos[2]);
					valoresDesbloqueo[2] = int.Parse(datos[3]);
					valoresDesbloqueo[3] = int.Parse(datos[4]);
					valoresDesbloqueo[4] = int.Parse(datos[5]);
					valoresDesbloqueo[5] = int.Parse(datos[6]);
					listadoDesbloqueos.Add(datos[0], valoresDesbloqueo);
				}
				// An empty stored string gives an empty dictionary, while a missing key gives
				// null, so callers must handle both.
				return listadoDesbloqueos;
			}
						
			// Sin desbloqueos guardados
			return null;
		}
		public void Desbloqueos(string idJuego, Dictionary<string, int[]> desbloqueos)
		{
			// Builds the same format the getter parses. Each value array needs at least six
			// elements, and elements past index 5 are not saved. A null dictionary throws in the
			// loop.
			string desbloqueosGuardar = string.Empty;
			foreach (KeyValuePair<string, int[]> item in desbloqueos) 
			{
				if (desbloqueosGuardar != string.Empty) 
				{
					desbloqueosGuardar += "|";
				}
				desbloqueosGuardar += item.Key + "," + item.Value[0] + "," + item.Value[1] + "," + item.Value[2] + "," + item.Value[3] + "," + item.Value[4] + "," + item.Value[5];
			}
			
			if (!modoOffline)
			{
				PlayerPrefs.SetString(idJuego + "_desbloqueos", desbloqueosGuardar);
			}
			else
			{
				PlayerPrefs.SetString(idJuego + "_off_desbloqueos", desbloqueosGuardar);
			}		
		}

		#endregion
	
		#region "Campos privados accesibles"
		public bool ModoOffline {
			get {
				return this.modoOffline;
			}
			set {
				// Switching only changes which fields and keys later calls use; nothing is copied
				// between the online and offline sets.
				modoOffline = value;
			}
		}
		
		public bool Logueado {
			get {
				return this.logueado;
			}
			set {
				logueado = value;
			}
		}

		public bool PrimeraVez {
			get {
				return this.primeraVez;
			}
			set {
				primeraVez = value;
			}
		}

		public bool CartelaMostrada {
			get {
				return this.cartelaMostrada;
			}
			set {
				cartelaMostrada = value;
			}
		}

		public bool CartelaMostrando {
			get {
				return this.cartelaMostrando;
			}
			set {
				cartelaMostrando = value;
			}
		}

		public int IdUsuario {
			get {
				return this.idUsuario;
			}
			set {
				idUsuario = value;
				// From here on, setters save to PlayerPrefs under "sp_" keys. The getters never
				// read PlayerPrefs, so a field holds only what was last assigned through its
				// setter.
				PlayerPrefs.SetInt ("sp_usuario", idUsuario);
			}
		}

		public string PasswordUsuario {
			get {
				return this.passwordUsuario;
			}
			set {
				passwordUsuario = value;
				PlayerPrefs.SetString ("sp_password", passwordUsuario);
			}
		}

		public bool EsAnonimo {
			get {
				return this.esAnonimo;
			}
			set {
				esAnonimo = value;
				// Booleans are saved as 1 for true and 0 for false, here and in MayorEdad.
				PlayerPrefs.SetInt ("sp_anonimo", value ? 1 : 0);
			}
		}

		public string NombreUsuario {
			get {
				return this.nombreUsuario;
			}
			set {
				nombreUsuario = value;
				PlayerPrefs.SetString ("sp_nombre_usuario", nombreUsuario);
			}
		}

		public bool MayorEdad {
			get {
				return this.mayorEdad;
			}
			set {
				mayorEdad = value;
				PlayerPrefs.SetInt ("sp_mayor_edad", mayorEdad ? 1 : 0);
			}
		}

		public string Email {
			get {
				return this.email;
			}
			set {
				email = value;
				PlayerPrefs.SetString ("sp_email", email);
			}
		}

		public string Avatar {
			// Rebuilt from CaracteristicasAvatar on every read, with each value lowered by one.
			get { return AvatarCaracteristicasGuardar(); }
		}

		public int[] CaracteristicasAvatar {
			get {
				return this.caracteristicasAvatar;
			}
			set {
				// The array needs at least seven elements. With fewer, the field has already been
				// replaced and the earlier keys written when the indexing throws, and no event
				// fires. PlayerPrefs holds the raw values, not the lowered ones that Avatar
				// returns.
				caracteristicasAvatar = value;
				
				// Actualizar avatar en PlayerPrefs
				PlayerPrefs.SetInt ("sp_avatar_c1", caracteristicasAvatar [0]);		// Piel
				PlayerPrefs.SetInt ("sp_avatar_c2", caracteristicasAvatar [1]);		// Forma cabello
				PlayerPrefs.SetInt ("sp_avatar_c3", caracteristicasAvatar [2]);		// Color cabello
				PlayerPrefs.SetInt ("sp_avatar_c4", caracteristicasAvatar [3]);		// Accesorio cabello
				PlayerPrefs.SetInt ("sp_avatar_c5", caracteristicasAvatar [4]);		// Mirada
				PlayerPrefs.SetInt ("sp_avatar_c6", caracteristicasAvatar [5]);		// Boca
				PlayerPrefs.SetInt ("sp_avatar_c7", caracteristicasAvatar [6]);		// Color camiseta

				// Avisar de cambio avatar
				if (cambioAvatar != null) 
				{
					// Raised only after all seven keys are saved, so handlers see the new avatar
					// both in the field and in PlayerPrefs.
					cambioAvatar ();
				}
			}
		}
		
		public int XP {
			get {
				return this.xp;
			}
			set {
				this.xp = value;
				PlayerPrefs.SetInt ("sp_xp", xp);
			}
		}
	
		/// <summary>
		/// Currencies read and write the online or offline field according to ModoOffline at the
		/// moment of the call, each with its own key, e.g. "sp_monedas" or "sp_off_monedas".
		/// </summary>
		public int Monedas {
			get {
				if (!modoOffline)
				{
					return this.monedas;
				}
				else
				{
					return this.offlineMonedas;
				}
			}
			set {
				if (!modoOffline)
				{
					this.monedas = value;
					PlayerPrefs.SetInt("sp_monedas", monedas);
				}
				else
				{
					this.offlineMonedas = value;
					PlayerPrefs.SetInt("sp_off_monedas", offlineMonedas);
				}
			}
		}
		
		public int Puntos {
			get {
				if (!modoOffline)
				{
					return this.puntos;
				}
				else
				{
					return this.offlinePuntos;
				}
			}
			set {
				if (!modoOffline)
				{
					this.puntos = value;
					PlayerPrefs.SetInt("sp_puntos", puntos);
				}
				else
				{
					this.offlinePuntos = value;
					PlayerPrefs.SetInt("sp_off_puntos", offlinePuntos);
				}
			}
		}
		
		public int PacksPequenos {
			get {
				if (!modoOffline)
				{
					return this.packsPequenos;
				}
				else
				{
					return this.offlinePacksPequenos;
				}
			}
			set {
				if (!modoOffline)
				{
					this.packsPequenos = value;
					PlayerPrefs.SetInt("sp_packs_pequenos", packsPequenos);
				}
				else
				{
					this.offlinePacksPequenos = value;
					PlayerPrefs.SetInt("sp_off_packs_pequenos", offlinePacksPequenos);
				}
			}
		}
		
		public int PacksGrandes {
			get {
				if (!modoOffline)
				{
					return this.packsGrandes;
				}
				else
				{
					return this.offlinePacksGrandes;
				}
			}
			set {
				if (!modoOffline)
				{
					this.packsGrandes = value;
					PlayerPrefs.SetInt("sp_packs_grandes", packsGrandes);
				}
				else
				{
					this.offlinePacksGrandes = value;
					PlayerPrefs.SetInt("sp_off_packs_grandes", offlinePacksGrandes);
				}
			}
		}
		
		public int LastBloqueEnergiaCual {
			get {
				if (!modoOffline)
				{
					return this.lastBloqueEnergiaCual;
				}
				else
				{
					return this.offlineLastBloqueEnergiaCual;
				}
			}
			set {
				// Values outside 0 to 5 are ignored without error, leaving the stored block
				// unchanged; LastBloqueEnergiaCuando has no such range check.
				if (value >= 0 && value <= 5)
				{
					if (!modoOffline)
					{
						this.lastBloqueEnergiaCual = value;
						PlayerPrefs.SetInt("sp_last_bloque_cual", lastBloqueEnergiaCual);
					}
					else
					{
						this.offlineLastBloqueEnergiaCual = value;
						PlayerPrefs.SetInt("sp_off_last_bloque_cual", offlineLastBloqueEnergiaCual);
					}
				}
			}
		}
		
		public int LastBloqueEnergiaCuando {
			get {
				if (!modoOffline)
				{
					return this.lastBloqueEnergiaCuando;
				}
				else
				{
					return this.offlineLastBloqueEnergiaCuando;
				}
			}
			set {
				if (!modoOffline)
				{
					this.lastBloqueEnergiaCuando = value;
					PlayerPrefs.SetInt("sp_last_bloque_cuando", lastBloqueEnergiaCuando);
				}
				else
				{
					this.offlineLastBloqueEnergiaCuando = value;
					PlayerPrefs.SetInt("sp_off_last_bloque_cuando", offlineLastBloqueEnergiaCuando);
				}
			}
		}

		/// <summary>
		/// These write-only setters change the offline field alone, whatever ModoOffline says, with
		/// no PlayerPrefs write and no 0 to 5 check.
		/// </summary>
		public int OfflineLastBloqueEnergiaCual {
			set {
				this.offlineLastBloqueEnergiaCual = value;
			}
		}

		public int OfflineLastBloqueEnergiaCuando {
			set {
				this.offlineLastBloqueEnergiaCuando = value;
			}
		}

		/// <summary>
		/// Same pattern for the offline currencies: only the field changes, and nothing is written
		/// to PlayerPrefs.
		/// </summary>
		public int OfflinePuntos {
			set {
				offlinePuntos = value;
			}
		}
		public int OfflineMonedas {
			set {
				offlineMonedas = value;
			}
		}
		public int OfflinePacksGrandes {			
			set {
				offlinePacksGrandes = value;
			}
		}
		public int OfflinePacksPequenos {			
			set {
				offlinePacksPequenos = value;
			}
		}

		#endregion
	
	}
}
