/*
 * Wraps each call to the game's HTTP API in a static entry point that forwards to the single
 * Online component registered in Awake. Callers start a request and get the outcome through a
 * callback. Each operation keeps its own callback, status and two coroutine handles. The internal
 * method stores the callback, marks the status OBTENIENDO, stops any earlier run and starts a
 * request coroutine and a timeout coroutine side by side. Whichever finishes first while the
 * status is still OBTENIENDO resets it and reports, so the callback fires once per run. Replies
 * are parsed with MiniJSON and copied into UsuarioLocal.Usuario, Core or public static fields.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

namespace CyvaRex.SportsParty{
	/// <summary>
	/// Must sit on a GameObject that has awoken before any entry point is used. Different
	/// operations run independently of each other. Calling the same operation again while it is
	/// pending replaces its stored callback and stops its coroutines, so the earlier caller never
	/// hears back.
	/// </summary>
	public class Online : MonoBehaviour {

		// ESTATUS
		public enum APIStatusStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, ONLINE, OFFLINE }
		/// <summary>
		/// These status enums share one meaning. OBTENIENDO marks a request in flight, and NINGUNO
		/// is set again just before a callback fires. Where an enum has INCORRECTO, that value
		/// reports a reply whose error flag was set, and ERROR is kept for transport or parse
		/// failures. The other enums report both cases as ERROR.
		/// </summary>
		public enum RegistraUsuarioStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO, INCORRECTO }
		public enum RegistraInvitadoStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO, INCORRECTO }
		public enum LoginUsuarioStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO, INCORRECTO }
		public enum UsuarioDatosStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum AvatarUsuarioStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum EmailUsuarioStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum CambiaPasswordStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum RenombraUsuarioStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum AnadeEnergiaStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum IniciaPartidaStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum FinPartidaStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		/// <summary>
		/// Names the vehicle feature to upgrade, and Mejora sends its lowercased name, so VELOCIDAD
		/// goes out as velocidad. Its order matches slots 1 to 5 of the per-vehicle arrays built in
		/// UsuarioDatos, which hold the id in slot 0.
		/// </summary>
		public enum MejoraCual { DESBLOQUEADO, VELOCIDAD, ACELERACION, MANEJO, PESO }
		public enum MejoraStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum RankingStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum RedimirStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum LogroStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum ValorarStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }
		public enum RecuperarPasswordStatus { NINGUNO, OBTENIENDO, ERROR, TIMEOUT, CORRECTO }

		// Instancia
		private static Online instancia;
		/// <summary>
		/// Registers this component as the target of every static entry point. If several Online
		/// components awaken, the last one wins. Until one has awoken, every entry point does
		/// nothing and never calls back.
		/// </summary>
		private void Awake(){
			instancia = GetComponent<Online>();
		}

		// APIStatus
		private System.Action<APIStatusStatus> callbackAPIStatus;
		/// <summary>
		/// Holds OBTENIENDO only while a request is in flight. Both coroutines test it before
		/// reporting, and that test is what limits each run to a single callback.
		/// </summary>
		private APIStatusStatus statusAPIStatus;
		/// <summary>
		/// The handles are kept so that a new call can stop the previous request and timeout before
		/// starting new ones. Once one coroutine has reported, the other is left running and does
		/// nothing when it finishes.
		/// </summary>
		private Coroutine coroutineGetAPIStatusAsync;
		private Coroutine coroutineGetAPIStatusTimeout;
		// APIStatus (PUNTO ENTRADA)
		public static void APIStatus(System.Action<APIStatusStatus> callback){
			// With no instance the call is dropped, and the callback passed in is never invoked.
			if(instancia != null){
				instancia.GetAPIStatus(callback);
			}
		}
		// APIStatus (INTERNO)
		private void GetAPIStatus(System.Action<APIStatusStatus> callback){
			// The callback is stored before the coroutines start, so a result from the new run
			// always goes to the newest caller.
			callbackAPIStatus = callback;
			statusAPIStatus = APIStatusStatus.OBTENIENDO;

			// Stopping the old pair means a stale reply or a stale timeout from an earlier call
			// can no longer report against the status just set to OBTENIENDO.
			if(coroutineGetAPIStatusAsync != null) StopCoroutine(coroutineGetAPIStatusAsync);
			if(coroutineGetAPIStatusTimeout != null) StopCoroutine(coroutineGetAPIStatusTimeout);

			// Request and timeout run in parallel. Suppose Config.timeoutSPapi is 10 and the reply
			// lands after the wait ends: the timeout has already reported TIMEOUT and reset the
			// status, so the reply is ignored.
			coroutineGetAPIStatusAsync = StartCoroutine(GetAPIStatusAsync());
			coroutineGetAPIStatusTimeout = StartCoroutine(GetAPIStatusTimeout());
		}
		// APIStatus (CORRUTINA)
		private IEnumerator GetAPIStatusAsync(){
			// A plain GET on the status endpoint. The body is expected to be a JSON object with a
			// status field.
			WWW peticionStatus = new WWW(Config.uriSPapi + "/status/");
			yield return peticionStatus;
			// A null or empty error string means the transport succeeded, and only then is the
			// body parsed.
			if(string.IsNullOrEmpty(peticionStatus.error)){
				// Checked after the yield because the timeout may have reported while the request
				// was in flight. In that case the late reply is dropped silently.
				if(statusAPIStatus == APIStatusStatus.OBTENIENDO){
					// The status is reset before parsing. Even if the try block throws, the
					// operation is left idle, and the timeout coroutine then skips its own report.
					statusAPIStatus = APIStatusStatus.NINGUNO;
					try {
						// MiniJSON returns a JSON object as Dictionary<string,object>. A body that
						// is not an object fails this cast and lands in the catch as ERROR.
						Dictionary<string,object> statusAPIStatusObject = (Dictionary<string,object>) Json.Deserialize(peticionStatus.text);
						// Only the exact string online counts as ONLINE. Any other value,
						// including Online or offline, is reported as OFFLINE. A missing status
						// key throws and becomes ERROR.
						if(statusAPIStatusObject["status"].ToString() == "online"){
							if(callbackAPIStatus != null) callbackAPIStatus(APIStatusStatus.ONLINE);
						}else{
							if(callbackAPIStatus != null) callbackAPIStatus(APIStatusStatus.OFFLINE);
						}
					}catch(Exception){
						if(callbackAPIStatus != null) callbackAPIStatus(APIStatusStatus.ERROR);
					}
				}
			}else{
				// A transport failure reports ERROR rather than OFFLINE, so a caller can tell an
				// unreachable server from one that answered.
				if(statusAPIStatus == APIStatusStatus.OBTENIENDO){
					statusAPIStatus = APIStatusStatus.NINGUNO;
					if(callbackAPIStatus != null) callbackAPIStatus(APIStatusStatus.ERROR);
				}
			}
		}
		// APIStatus (TIMEOUT)
		private IEnumerator GetAPIStatusTimeout(){
			// Waits Config.timeoutSPapi through Core.WaitForSecondsReales. It then reports only if
			// no reply has been handled in the meantime.
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusAPIStatus == APIStatusStatus.OBTENIENDO){
				statusAPIStatus = APIStatusStatus.NINGUNO;
				if(callbackAPIStatus != null) callbackAPIStatus(APIStatusStatus.TIMEOUT);
			}
		}

		// RegistraUsuario
		private System.Action<RegistraUsuarioStatus> callbackRegistraUsuario;
		private RegistraUsuarioStatus statusRegistraUsuario;
		/// <summary>
		/// Filled only when the server flags an error, and never cleared. It therefore holds
		/// meaningful text only after an INCORRECTO callback.
		/// </summary>
		public static string RegistraUsuarioMensaje;
		private Coroutine coroutineGetRegistraUsuarioAsync;
		private Coroutine coroutineGetRegistraUsuarioTimeout;
		// RegistraUsuario (PUNTO ENTRADA)
		public static void RegistraUsuario(string usuario, string password, System.Action<RegistraUsuarioStatus> callback){
			if(instancia != null){
				instancia.GetRegistraUsuario(usuario, password, callback);
			}
		}
		// RegistraUsuario (INTERNO)
		private void GetRegistraUsuario(string usuario, string password, System.Action<RegistraUsuarioStatus> callback){
			// The sequence matches GetAPIStatus step for step. Only the request built in the
			// coroutine differs.
			callbackRegistraUsuario = callback;
			statusRegistraUsuario = RegistraUsuarioStatus.OBTENIENDO;

			if(coroutineGetRegistraUsuarioAsync != null) StopCoroutine(coroutineGetRegistraUsuarioAsync);
			if(coroutineGetRegistraUsuarioTimeout != null) StopCoroutine(coroutineGetRegistraUsuarioTimeout);

			// The arguments travel as an object array and are turned back into strings with
			// ToString inside the coroutine.
			coroutineGetRegistraUsuarioAsync = StartCoroutine(GetRegistraUsuarioAsync(new object[]{ usuario, password }));
			coroutineGetRegistraUsuarioTimeout = StartCoroutine(GetRegistraUsuarioTimeout());
		}
		// RegistraUsuario (CORRUTINA)
		private IEnumerator GetRegistraUsuarioAsync(object[] parametros){
			string usuario = parametros[0].ToString();
			string password = parametros[1].ToString();
			// Because a form is supplied, WWW sends a POST. The name and password go out as given.
			WWWForm peticionRegistraParametros = new WWWForm();
			peticionRegistraParametros.AddField("nombre", usuario);
			peticionRegistraParametros.AddField("password", password);
			// acepta_bases is always posted as 1. No caller value reaches this field.
			peticionRegistraParametros.AddField("acepta_bases", 1);
			WWW peticionRegistra = new WWW(Config.uriSPapi + "/sp/usuarios/nuevo", peticionRegistraParametros);
			yield return peticionRegistra;
			if(string.IsNullOrEmpty(peticionRegistra.error)){
				if(statusRegistraUsuario == RegistraUsuarioStatus.OBTENIENDO){
					statusRegistraUsuario = RegistraUsuarioStatus.NINGUNO;
					try {
						Dictionary<string,object> statusRegistraUsuarioObject = (Dictionary<string,object>) Json.Deserialize(peticionRegistra.text);
						// The error field must be a JSON boolean. A string or number there fails
						// the cast and is reported as ERROR.
						if((bool) statusRegistraUsuarioObject["error"]){
							// err_msg is copied before the callback so the handler can read it. A
							// reply flagged as an error but lacking err_msg throws, and then
							// reports ERROR instead of INCORRECTO.
							RegistraUsuarioMensaje = statusRegistraUsuarioObject["err_msg"].ToString ();
							if(callbackRegistraUsuario != null) callbackRegistraUsuario(RegistraUsuarioStatus.INCORRECTO);
						}else{
							// On success the reply carries a usuario object. Its id becomes the
							// local user id, and the password is stored locally exactly as it was
							// sent.
							Dictionary<string,object> statusRegistraUsuarioObjectUsuario = (Dictionary<string,object>) statusRegistraUsuarioObject["usuario"];
							// int.Parse on the ToString form accepts the long that MiniJSON
							// returns for integers, so 42 becomes 42. A fractional or non-numeric
							// id throws and is reported as ERROR.
							UsuarioLocal.Usuario.IdUsuario = int.Parse(statusRegistraUsuarioObjectUsuario["id"].ToString());
							UsuarioLocal.Usuario.PasswordUsuario = password;
							if(callbackRegistraUsuario != null) callbackRegistraUsuario(RegistraUsuarioStatus.CORRECTO);
						}
					}catch(Exception){
						if(callbackRegistraUsuario != null) callbackRegistraUsuario(RegistraUsuarioStatus.ERROR);
					}
				}
			}else{
				if(statusRegistraUsuario == RegistraUsuarioStatus.OBTENIENDO){

					statusRegistraUsuario = RegistraUsuarioStatus.NINGUNO;
					if(callbackRegistraUsuario != null) callbackRegistraUsuario(RegistraUsuarioStatus.ERROR);
				}
			}
		}
		// RegistraUsuario (TIMEOUT)
		private IEnumerator GetRegistraUsuarioTimeout(){
			// Same timeout rule as for the status check: TIMEOUT is reported only while
			// registration is still pending.
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusRegistraUsuario == RegistraUsuarioStatus.OBTENIENDO){
				statusRegistraUsuario = RegistraUsuarioStatus.NINGUNO;
				if(callbackRegistraUsuario != null) callbackRegistraUsuario(RegistraUsuarioStatus.TIMEOUT);
			}
		}

		// RegistraInvitado
		private System.Action<RegistraInvitadoStatus> callbackRegistraInvitado;
		private RegistraInvitadoStatus statusRegistraInvitado;
		/// <summary>
		/// Written only for replies flagged as errors, and kept until the next such reply.
		/// </summary>
		public static string RegistraInvitadoMensaje;
		private Coroutine coroutineGetRegistraInvitadoAsync;
		private Coroutine coroutineGetRegistraInvitadoTimeout;
		// RegistraInvitado (PUNTO ENTRADA)
		public static void RegistraInvitado(int idUsuario, string usuario, string passwordAntiguo, string passwordNuevo, System.Action<RegistraInvitadoStatus> callback){
			if(instancia != null){
				instancia.GetRegistraInvitado(idUsuario, usuario, passwordAntiguo, passwordNuevo, callback);
			}
		}
		// RegistraInvitado (INTERNO)
		private void GetRegistraInvitado(int idUsuario, string usuario, string passwordAntiguo, string passwordNuevo, System.Action<RegistraInvitadoStatus> callback){
			// Same start sequence as the other operations, with four arguments packed for the
			// coroutine.
			callbackRegistraInvitado = callback;
			statusRegistraInvitado = RegistraInvitadoStatus.OBTENIENDO;

			if(coroutineGetRegistraInvitadoAsync != null) StopCoroutine(coroutineGetRegistraInvitadoAsync);
			if(coroutineGetRegistraInvitadoTimeout != null) StopCoroutine(coroutineGetRegistraInvitadoTimeout);

			// The int id is boxed into the array and comes back as its decimal string, so id 57 is
			// appended to the URL as /registrar/57.
			coroutineGetRegistraInvitadoAsync = StartCoroutine(GetRegistraInvitadoAsync(new object[]{ idUsuario,usuario, passwordAntiguo, passwordNuevo }));
			coroutineGetRegistraInvitadoTimeout = StartCoroutine(GetRegistraInvitadoTimeout());
		}
		// RegistraInvitado (CORRUTINA)
		private IEnumerator GetRegistraInvitadoAsync(object[] parametros){
			string idUsuario = parametros[0].ToString();
			string usuario = parametros[1].ToString();
			string passwordOld = parametros[2].ToString();
			string passwordNuevo = parametros[3].ToString();
			WWWForm peticionRegistraParametros = new WWWForm();
			peticionRegistraParametros.AddField("nombre", usuario);
			// The old and new password values are posted unchanged under oldhash and newhash,
			// together with the chosen name.
			peticionRegistraParametros.AddField("oldhash", passwordOld);
			peticionRegistraParametros.AddField("newhash", passwordNuevo);
			WWW peticionRegistra = new WWW(Config.uriSPapi + "/sp/usuarios/registrar/" + idUsuario, peticionRegistraParametros);
			yield return peticionRegistra;
			if(string.IsNullOrEmpty(peticionRegistra.error)){
				if(statusRegistraInvitado == RegistraInvitadoStatus.OBTENIENDO){
					statusRegistraInvitado = RegistraInvitadoStatus.NINGUNO;
					try {
						Dictionary<string,object> statusRegistraInvitadoObject = (Dictionary<string,object>) Json.Deserialize(peticionRegistra.text);
						// A flagged reply reports INCORRECTO and leaves the locally stored
						// password unchanged.
						if((bool) statusRegistraInvitadoObject["error"]){
							RegistraInvitadoMensaje = statusRegistraInvitadoObject["err_msg"].ToString ();
							if(callbackRegistraInvitado != null) callbackRegistraInvitado(RegistraInvitadoStatus.INCORRECTO);
						}else{
							// Only the password is updated locally, and the user id stays as it
							// was.
							UsuarioLocal.Usuario.PasswordUsuario = passwordNuevo;
							if(callbackRegistraInvitado != null) callbackRegistraInvitado(RegistraInvitadoStatus.CORRECTO);
						}
					}catch(Exception){
						if(callbackRegistraInvitado != null) callbackRegistraInvitado(RegistraInvitadoStatus.ERROR);
					}
				}
			}else{
				if(statusRegistraInvitado == RegistraInvitadoStatus.OBTENIENDO){

					statusRegistraInvitado = RegistraInvitadoStatus.NINGUNO;
					if(callbackRegistraInvitado != null) callbackRegistraInvitado(RegistraInvitadoStatus.ERROR);
				}
			}
		}
		// RegistraInvitado (TIMEOUT)
		private IEnumerator GetRegistraInvitadoTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusRegistraInvitado == RegistraInvitadoStatus.OBTENIENDO){
				statusRegistraInvitado = RegistraInvitadoStatus.NINGUNO;
				if(callbackRegistraInvitado != null) callbackRegistraInvitado(RegistraInvitadoStatus.TIMEOUT);
			}
		}

		// LoginUsuario
		private System.Action<LoginUsuarioStatus> callbackLoginUsuario;
		private LoginUsuarioStatus statusLoginUsuario;
		/// <summary>
		/// Set from err_msg when a login is rejected, and read after an INCORRECTO callback.
		/// </summary>
		public static string LoginUsuarioMensaje;
		private Coroutine coroutineGetLoginUsuarioAsync;
		private Coroutine coroutineGetLoginUsuarioTimeout;
		// LoginUsuario (PUNTO ENTRADA)
		public static void LoginUsuario(string usuario, string password, System.Action<LoginUsuarioStatus> callback){
			if(instancia != null){
				instancia.GetLoginUsuario(usuario, password, callback);
			}
		}
		// LoginUsuario (INTERNO)
		private void GetLoginUsuario(string usuario, string password, System.Action<LoginUsuarioStatus> callback){
			callbackLoginUsuario = callback;
			statusLoginUsuario = LoginUsuarioStatus.OBTENIENDO;

			if(coroutineGetLoginUsuarioAsync != null) StopCoroutine(coroutineGetLoginUsuarioAsync);
			if(coroutineGetLoginUsuarioTimeout != null) StopCoroutine(coroutineGetLoginUsuarioTimeout);

			// Name and password are packed in that order and unpacked by index inside the
			// coroutine.
			coroutineGetLoginUsuarioAsync = StartCoroutine(GetLoginUsuarioAsync(new object[]{ usuario, password }));
			coroutineGetLoginUsuarioTimeout = StartCoroutine(GetLoginUsuarioTimeout());
		}
		// LoginUsuario (CORRUTINA)
		private IEnumerator GetLoginUsuarioAsync(object[] parametros){
			string usuario = parametros[0].ToString();
			string password = parametros[1].ToString();
			WWWForm peticionLoginParametros = new WWWForm();
			peticionLoginParametros.AddField("nombre", usuario);
			peticionLoginParametros.AddField("password", password);
			// Posts nombre and password to the login endpoint. A rejected login is reported
			// through the reply's error flag, not through the transport error.
			WWW peticionLogin = new WWW(Config.uriSPapi + "/sp/usuarios/login", peticionLoginParametros);
			yield return peticionLogin;
			if(string.IsNullOrEmpty(peticionLogin.error)){
				if(statusLoginUsuario == LoginUsuarioStatus.OBTENIENDO){
					statusLoginUsuario = LoginUsuarioStatus.NINGUNO;
					try {
						Dictionary<string,object> loginUsuarioObject = (Dictionary<string,object>) Json.Deserialize(peticionLogin.text);

						if((bool) loginUsuarioObject["error"]){
							LoginUsuarioMensaje = loginUsuarioObject["err_msg"].ToString();
							if(callbackLoginUsuario != null) callbackLoginUsuario(LoginUsuarioStatus.INCORRECTO);
						}else{
							// The id is read from a login object under id_usuario, whereas
							// registration reads it from usuario.id.
							Dictionary<string,object> statusLoginUsuarioObjectLogin = (Dictionary<string,object>) loginUsuarioObject["login"];
							UsuarioLocal.Usuario.IdUsuario = int.Parse(statusLoginUsuarioObjectLogin["id_usuario"].ToString());
							// The password is kept locally as typed, so later calls can send it
							// again.
							UsuarioLocal.Usuario.PasswordUsuario = password;
							if(callbackLoginUsuario != null) callbackLoginUsuario(LoginUsuarioStatus.CORRECTO);
						}
					}catch(Exception){
						if(callbackLoginUsuario != null) callbackLoginUsuario(LoginUsuarioStatus.ERROR);
					}
				}
			}else{
				if(statusLoginUsuario == LoginUsuarioStatus.OBTENIENDO){

					statusLoginUsuario = LoginUsuarioStatus.NINGUNO;
					if(callbackLoginUsuario != null) callbackLoginUsuario(LoginUsuarioStatus.ERROR);
				}
			}
		}
		// LoginUsuario (TIMEOUT)
		private IEnumerator GetLoginUsuarioTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusLoginUsuario == LoginUsuarioStatus.OBTENIENDO){
				statusLoginUsuario = LoginUsuarioStatus.NINGUNO;
				if(callbackLoginUsuario != null) callbackLoginUsuario(LoginUsuarioStatus.TIMEOUT);
			}
		}

		// UsuarioDatos
		private System.Action<UsuarioDatosStatus> callbackUsuarioDatos;
		private UsuarioDatosStatus statusUsuarioDatos;
		private Coroutine coroutineGetUsuarioDatosAsync;
		private Coroutine coroutineGetUsuarioDatosTimeout;
		// UsuarioDatos (PUNTO ENTRADA)
		public static void UsuarioDatos(int idUsuario, System.Action<UsuarioDatosStatus> callback){
			if(instancia != null){
				instancia.GetUsuarioDatos(idUsuario, callback);
			}
		}
		// UsuarioDatos (INTERNO)
		private void GetUsuarioDatos(int idUsuario, System.Action<UsuarioDatosStatus> callback){
			// The request takes only the user id, and every result is written into
			// UsuarioLocal.Usuario.
			callbackUsuarioDatos = callback;
			statusUsuarioDatos = UsuarioDatosStatus.OBTENIENDO;

			if(coroutineGetUsuarioDatosAsync != null) StopCoroutine(coroutineGetUsuarioDatosAsync);
			if(coroutineGetUsuarioDatosTimeout != null) StopCoroutine(coroutineGetUsuarioDatosTimeout);

			coroutineGetUsuarioDatosAsync = StartCoroutine(GetUsuarioDatosAsync(idUsuario));
			coroutineGetUsuarioDatosTimeout = StartCoroutine(GetUsuarioDatosTimeout());
		}
		// UsuarioDatos (CORRUTINA)
		private IEnumerator GetUsuarioDatosAsync(int idUsuario){
			// A GET on /sp/usuarios/ followed by the id. No form is sent.
			WWW peticionDatos = new WWW(Config.uriSPapi + "/sp/usuarios/" + idUsuario);
			yield return peticionDatos;
			if(string.IsNullOrEmpty(peticionDatos.error)){
				if(statusUsuarioDatos == UsuarioDatosStatus.OBTENIENDO){
					statusUsuarioDatos = UsuarioDatosStatus.NINGUNO;
					try {
						Dictionary<string,object> usuarioDatosObject = (Dictionary<string,object>) Json.Deserialize(peticionDatos.text);
						// The error flag is compared as text, so a JSON true and a string true
						// both count. A missing key throws and also ends as ERROR.
						if(usuarioDatosObject["error"].ToString().ToLower().Equals("true")){
							if(callbackUsuarioDatos != null) callbackUsuarioDatos(UsuarioDatosStatus.ERROR);
						}else{
							Dictionary<string,object> usuarioDatosObjectUsuario = (Dictionary<string,object>) usuarioDatosObject["usuario"];
							// Fields are copied into UsuarioLocal.Usuario one at a time, in this
							// order. If a later field fails to parse, the earlier ones stay
							// updated while the callback reports ERROR.
							UsuarioLocal.Usuario.NombreUsuario = usuarioDatosObjectUsuario["nombre"].ToString();
							// A JSON null email is stored as an empty string instead of throwing
							// on ToString.
							UsuarioLocal.Usuario.Email = usuarioDatosObjectUsuario["email"] == null ? string.Empty : usuarioDatosObjectUsuario["email"].ToString();
							// Only a value of exactly 1 sets MayorEdad. 0 or any other integer
							// clears it, and a non-numeric value throws.
							UsuarioLocal.Usuario.MayorEdad = int.Parse(usuarioDatosObjectUsuario["mayor_edad"].ToString()) == 1;
							// The avatar arrives as seven pipe-separated integers, and each is
							// stored one higher. For example, 0|2|1|0|0|3|1 becomes
							// {1,3,2,1,1,4,2}. Fewer than seven parts throws and reports ERROR,
							// and extra parts are ignored.
							int[] avatar = new int[7];
							string[] avatarPartes = usuarioDatosObjectUsuario["avatar"].ToString().Split('|');
							avatar[0] = int.Parse(avatarPartes[0]) + 1;
							avatar[1] = int.Parse(avatarPartes[1]) + 1;
							avatar[2] = int.Parse(avatarPartes[2]) + 1;
							avatar[3] = int.Parse(avatarPartes[3]) + 1;
							avatar[4] = int.Parse(avatarPartes[4]) + 1;
							avatar[5] = int.Parse(avatarPartes[5]) + 1;
							avatar[6] = int.Parse(avatarPartes[6]) + 1;
							// The array is assigned whole, and only after all seven parts have
							// parsed.
							UsuarioLocal.Usuario.CaracteristicasAvatar = avatar;
							UsuarioLocal.Usuario.XP = int.Parse(usuarioDatosObjectUsuario["xp"].ToString());
							UsuarioLocal.Usuario.Monedas = int.Parse(usuarioDatosObjectUsuario["monedas"].ToString());
							UsuarioLocal.Usuario.Puntos = int.Parse(usuarioDatosObjectUsuario["puntos"].ToString());
							// packs_energia_1 fills PacksPequenos and packs_energia_5 fills
							// PacksGrandes. These are the same two names FinPartida posts back.
							UsuarioLocal.Usuario.PacksPequenos = int.Parse(usuarioDatosObjectUsuario["packs_energia_1"].ToString());
							UsuarioLocal.Usuario.PacksGrandes = int.Parse(usuarioDatosObjectUsuario["packs_energia_5"].ToString());
							// energia and energia_ultima_recarga are stored as raw integers in
							// LastBloqueEnergiaCual and LastBloqueEnergiaCuando.
							UsuarioLocal.Usuario.LastBloqueEnergiaCual = int.Parse(usuarioDatosObjectUsuario["energia"].ToString());
							UsuarioLocal.Usuario.LastBloqueEnergiaCuando = int.Parse(usuarioDatosObjectUsuario["energia_ultima_recarga"].ToString());

							// An empty vehicle set comes back from MiniJSON as List<object> and is
							// skipped. A populated set is an object keyed by game id, and only
							// that shape is walked.
							if(usuarioDatosObjectUsuario["vehiculos"].GetType().Equals(typeof(List<object>))){
								// Para el caso de la lista vacía
							}else{
								// Vehiculos
								foreach(KeyValuePair<string, object> desbloqueosJuego in (Dictionary<string,object>) usuarioDatosObjectUsuario["vehiculos"]){ // (juego)
									// Game ids are lowercased before being handed to
									// UsuarioLocal.Usuario.Desbloqueos, together with that game's
									// map of cars.
									string desbloqueosJuegoIdJuego = desbloqueosJuego.Key.ToLower();
									var desbloqueosJuegoDesbloqueo = new Dictionary<string, int[]>();
									foreach(var desbloqueosJuegoCoche in (List<object>) desbloqueosJuego.Value){ // (coches)
										// Car codes are lowercased too. Two codes that match after
										// lowercasing make Add throw, and the whole load then
										// reports ERROR.
										string desbloqueosTempIdCoche = ((string) ((Dictionary<string,object>) desbloqueosJuegoCoche)["codigo"]).ToLower ();
										// Each car becomes six ints: id, unlocked as 1 or 0, then
										// velocidad, aceleracion, manejo and peso. For example, id
										// 3, unlocked, with stats 2,1,0,4 gives {3,1,2,1,0,4}.
										int[] desbloqueosTempDesbloqueos = new int[6];
										desbloqueosTempDesbloqueos[0] = Convert.ToInt32 (((Dictionary<string,object>) desbloqueosJuegoCoche) ["id"]);
										desbloqueosTempDesbloqueos[1] = ((bool) ((Dictionary<string,object>) desbloqueosJuegoCoche) ["desbloqueado"]) ? 1 : 0;
										desbloqueosTempDesbloqueos[2] = Convert.ToInt32 (((Dictionary<string,object>) desbloqueosJuegoCoche) ["velocidad"]);
										desbloqueosTempDesbloqueos[3] = Convert.ToInt32 (((Dictionary<string,object>) desbloqueosJuegoCoche) ["aceleracion"]);
										desbloqueosTempDesbloqueos[4] = Convert.ToInt32 (((Dictionary<string,object>) desbloqueosJuegoCoche) ["manejo"]);
										desbloqueosTempDesbloqueos[5] = Convert.ToInt32 (((Dictionary<string,object>) desbloqueosJuegoCoche) ["peso"]);
										desbloqueosJuegoDesbloqueo.Add(desbloqueosTempIdCoche, desbloqueosTempDesbloqueos);
									}
									// Called once per game, after every car of that game has been
									// parsed.
									UsuarioLocal.Usuario.Desbloqueos(desbloqueosJuegoIdJuego, desbloqueosJuegoDesbloqueo);
								}
							}
							
							// Logros Diarios de juegos
							Dictionary<string, Dictionary<LogroDefinicion.Cual, LogroDefinicion>> logrosDiariosApi = new Dictionary<string, Dictionary<LogroDefinicion.Cual, LogroDefinicion>>();
							// Daily achievements are rebuilt from scratch with lowercased game
							// keys. Two keys that collide after lowercasing, or a repeated
							// achievement within one game, make Add throw and the load reports
							// ERROR.
							foreach(KeyValuePair<string, object> logrosDiarios in (Dictionary<string,object>) usuarioDatosObjectUsuario["logros_diarios"]){ // (juego)
								string logrosDiariosIdJuego = logrosDiarios.Key.ToLower();
								Dictionary<LogroDefinicion.Cual, LogroDefinicion> logrosDiariosLogros = new Dictionary<LogroDefinicion.Cual, LogroDefinicion>();
								
								foreach(Dictionary<string,object> logrosDiariosLogrosLogro in (List<object>) logrosDiarios.Value){ // (logros)
									// The achievement name is matched to LogroDefinicion.Cual
									// ignoring case, so en_racha and EN_RACHA both resolve. A name
									// that is not in the enum throws.
									LogroDefinicion.Cual logroTemp = (LogroDefinicion.Cual) Enum.Parse (typeof(LogroDefinicion.Cual), logrosDiariosLogrosLogro["logro"].ToString (), true);
									string estadoString = logrosDiariosLogrosLogro["estado"].ToString().ToLower();
									int estadoInt = 0;
									// Server states map to ints: pendiente and en_progreso to 0,
									// conseguido to 1 and redimido to 99. Any other string keeps
									// the default 0.
									switch(estadoString){
									case "pendiente": estadoInt = 0; break;
									case "en_progreso": estadoInt = 0; break;
									case "conseguido": estadoInt = 1; break;
									case "redimido": estadoInt = 99; break;
									}
									LogroDefinicion definicion = new LogroDefinicion();
									definicion.codigo = logrosDiariosLogrosLogro["codigo"].ToString ();
									definicion.estado = estadoInt;
									// Convert.ToInt32 accepts the long or double that MiniJSON
									// produces. A double is rounded to the nearest even integer,
									// so 2.5 becomes 2.
									definicion.progreso = Convert.ToInt32(logrosDiariosLogrosLogro["progreso"]);
									logrosDiariosLogros.Add(logroTemp, definicion);
								}
								logrosDiariosApi.Add(logrosDiariosIdJuego, logrosDiariosLogros);
							}
							// Assigned only after every game has parsed, so a failure inside the
							// loop leaves the previous LogrosDiarios in place.
							UsuarioLocal.Usuario.LogrosDiarios = logrosDiariosApi;
							
							// Logros SportsParty
							Dictionary<LogroDefinicion.Cual, LogroDefinicion> logrosSportsPartyApi = new Dictionary<LogroDefinicion.Cual, LogroDefinicion>();
							// Achievements outside the per-game lists use the same parsing. A
							// repeated name is skipped instead of throwing, so the first entry for
							// each name wins.
							foreach(Dictionary<string,object> logrosSportsPartyApiLogro in (List<object>) usuarioDatosObjectUsuario["logros_sp"]){
								LogroDefinicion.Cual cualTemp = (LogroDefinicion.Cual) Enum.Parse (typeof(LogroDefinicion.Cual), logrosSportsPartyApiLogro["logro"].ToString (), true);
								if(!logrosSportsPartyApi.ContainsKey(cualTemp)){
									logrosSportsPartyApi.Add(cualTemp, new LogroDefinicion());
									string estadoString = logrosSportsPartyApiLogro["estado"].ToString().ToLower();
									int estadoInt = 0;
									switch(estadoString){
									case "pendiente": estadoInt = 0; break;
									case "en_progreso": estadoInt = 0; break;
									case "conseguido": estadoInt = 1; break;
									case "redimido": estadoInt = 99; break;
									}
									logrosSportsPartyApi[cualTemp].codigo = logrosSportsPartyApiLogro["codigo"].ToString ();
									logrosSportsPartyApi[cualTemp].estado = estadoInt;
									logrosSportsPartyApi[cualTemp].progreso = Convert.ToInt32(logrosSportsPartyApiLogro["progreso"]);
								}
							}
							// Like the daily list, this replaces LogrosSportsParty wholesale, and
							// only once every entry has parsed.
							UsuarioLocal.Usuario.LogrosSportsParty = logrosSportsPartyApi;

							// Datos correctos
							if(callbackUsuarioDatos != null) callbackUsuarioDatos(UsuarioDatosStatus.CORRECTO);
						}
					}catch(Exception){
						if(callbackUsuarioDatos != null) callbackUsuarioDatos(UsuarioDatosStatus.ERROR);
					}
				}
			}else{
				if(statusUsuarioDatos == UsuarioDatosStatus.OBTENIENDO){
					statusUsuarioDatos = UsuarioDatosStatus.NINGUNO;
					if(callbackUsuarioDatos != null) callbackUsuarioDatos(UsuarioDatosStatus.ERROR);
				}
			}
		}
		// UsuarioDatos (TIMEOUT)
		private IEnumerator GetUsuarioDatosTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusUsuarioDatos == UsuarioDatosStatus.OBTENIENDO){
				statusUsuarioDatos = UsuarioDatosStatus.NINGUNO;
				if(callbackUsuarioDatos != null) callbackUsuarioDatos(UsuarioDatosStatus.TIMEOUT);
			}
		}

		// AvatarUsuario
		private System.Action<AvatarUsuarioStatus> callbackAvatarUsuario;
		private AvatarUsuarioStatus statusAvatarUsuario;
		private Coroutine coroutineGetAvatarUsuarioAsync;
		private Coroutine coroutineGetAvatarUsuarioTimeout;
		// AvatarUsuario (PUNTO ENTRADA)
		public static void AvatarUsuario(int idUsuario, string avatarUsuario, System.Action<AvatarUsuarioStatus> callback){
			if(instancia != null){
				instancia.GetAvatarUsuario(idUsuario, avatarUsuario, callback);
			}
		}
		// AvatarUsuario (INTERNO)
		private void GetAvatarUsuario(int idUsuario, string avatarUsuario, System.Action<AvatarUsuarioStatus> callback){
			// Stores the callback and restarts the avatar request and its timeout, dropping any
			// earlier pending avatar call.
			callbackAvatarUsuario = callback;
			statusAvatarUsuario = AvatarUsuarioStatus.OBTENIENDO;

			if(coroutineGetAvatarUsuarioAsync != null) StopCoroutine(coroutineGetAvatarUsuarioAsync);
			if(coroutineGetAvatarUsuarioTimeout != null) StopCoroutine(coroutineGetAvatarUsuarioTimeout);

			coroutineGetAvatarUsuarioAsync = StartCoroutine(GetAvatarUsuarioAsync(idUsuario, avatarUsuario));
			coroutineGetAvatarUsuarioTimeout = StartCoroutine(GetAvatarUsuarioTimeout());
		}
		// AvatarUsuario (CORRUTINA)
		private IEnumerator GetAvatarUsuarioAsync(int idUsuario, string avatarUsuario){
			WWWForm peticionAvatarParametros = new WWWForm();
			// Sent exactly as given. When UsuarioDatos reads the avatar back, it adds one to each
			// of the seven pipe-separated parts, so a part sent as 2 is stored locally as 3.
			peticionAvatarParametros.AddField("avatar", avatarUsuario);
			WWW peticionAvatar = new WWW(Config.uriSPapi + "/sp/usuarios/nuevo-avatar/" + idUsuario, peticionAvatarParametros);
			yield return peticionAvatar;
			if(string.IsNullOrEmpty(peticionAvatar.error)){
				if(statusAvatarUsuario == AvatarUsuarioStatus.OBTENIENDO){
					statusAvatarUsuario = AvatarUsuarioStatus.NINGUNO;
					try {
						Dictionary<string,object> AvatarUsuarioObject = (Dictionary<string,object>) Json.Deserialize(peticionAvatar.text);
						// Only the error flag is read. Nothing is copied into UsuarioLocal on
						// success, and a flagged reply reports ERROR with no message.
						if((bool) AvatarUsuarioObject["error"]){
							if(callbackAvatarUsuario != null) callbackAvatarUsuario(AvatarUsuarioStatus.ERROR);
						}else{
							if(callbackAvatarUsuario != null) callbackAvatarUsuario(AvatarUsuarioStatus.CORRECTO);
						}
					}catch(Exception){
						if(callbackAvatarUsuario != null) callbackAvatarUsuario(AvatarUsuarioStatus.ERROR);
					}
				}
			}else{
				if(statusAvatarUsuario == AvatarUsuarioStatus.OBTENIENDO){
					statusAvatarUsuario = AvatarUsuarioStatus.NINGUNO;
					if(callbackAvatarUsuario != null) callbackAvatarUsuario(AvatarUsuarioStatus.ERROR);
				}
			}
		}
		// AvatarUsuario (TIMEOUT)
		private IEnumerator GetAvatarUsuarioTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusAvatarUsuario == AvatarUsuarioStatus.OBTENIENDO){
				statusAvatarUsuario = AvatarUsuarioStatus.NINGUNO;
				if(callbackAvatarUsuario != null) callbackAvatarUsuario(AvatarUsuarioStatus.TIMEOUT);
			}
		}

		// EmailUsuario
		private System.Action<EmailUsuarioStatus> callbackEmailUsuario;
		private EmailUsuarioStatus statusEmailUsuario;
		/// <summary>
		/// Filled from err_msg when the server rejects the email, and not cleared afterwards.
		/// </summary>
		public static string EmailUsuarioMensaje;
		private Coroutine coroutineGetEmailUsuarioAsync;
		private Coroutine coroutineGetEmailUsuarioTimeout;
		// EmailUsuario (PUNTO ENTRADA)
		public static void EmailUsuario(int idUsuario, string emailUsuario, bool mayorEdad, System.Action<EmailUsuarioStatus> callback){
			if(instancia != null){
				instancia.GetEmailUsuario(idUsuario, emailUsuario, mayorEdad, callback);
			}
		}
		// EmailUsuario (INTERNO)
		private void GetEmailUsuario(int idUsuario, string emailUsuario, bool mayorEdad, System.Action<EmailUsuarioStatus> callback){
			callbackEmailUsuario = callback;
			statusEmailUsuario = EmailUsuarioStatus.OBTENIENDO;

			if(coroutineGetEmailUsuarioAsync != null) StopCoroutine(coroutineGetEmailUsuarioAsync);
			if(coroutineGetEmailUsuarioTimeout != null) StopCoroutine(coroutineGetEmailUsuarioTimeout);

			// The email and the adult flag are passed straight through to the coroutine.
			coroutineGetEmailUsuarioAsync = StartCoroutine(GetEmailUsuarioAsync(idUsuario, emailUsuario, mayorEdad));
			coroutineGetEmailUsuarioTimeout = StartCoroutine(GetEmailUsuarioTimeout());
		}
		// EmailUsuario (CORRUTINA)
		private IEnumerator GetEmailUsuarioAsync(int idUsuario, string emailUsuario, bool mayorEdad){
			WWWForm peticionEmailParametros = new WWWForm();
			peticionEmailParametros.AddField("email", emailUsuario);
			// bool.ToString sends True or False with a capital letter, not 1 or 0.
			peticionEmailParametros.AddField("mayor_edad", mayorEdad.ToString());
			WWW peticionEmail = new WWW(Config.uriSPapi + "/sp/usuarios/nuevo-email/" + idUsuario, peticionEmailParametros);
			yield return peticionEmail;
			if(string.IsNullOrEmpty(peticionEmail.error)){
				// Correcto
				// Check para los logros de incorporar email
				Core.esperandoMailParaMonedasCod = string.Empty;
				Core.esperandoMailParaMonedasRecompensa = 0;

				// OBTENIENDO -> NINGUNO
				if(statusEmailUsuario == EmailUsuarioStatus.OBTENIENDO){
					statusEmailUsuario = EmailUsuarioStatus.NINGUNO;
					try {
						Dictionary<string,object> emailUsuarioObject = (Dictionary<string,object>) Json.Deserialize(peticionEmail.text);
						// A flagged reply reports ERROR, and the reward fields stay cleared from
						// the step above.
						if((bool) emailUsuarioObject["error"]){
							EmailUsuarioMensaje = emailUsuarioObject["err_msg"].ToString();
							if(callbackEmailUsuario != null) callbackEmailUsuario(EmailUsuarioStatus.ERROR);
						}else{

							// When the reply carries a logros object, its codigo and premio are
							// kept in Core. Without one, both fields stay empty and zero.
							if(emailUsuarioObject.ContainsKey("logros")){
								Dictionary<string,object> emailUsuarioObjectLogros = (Dictionary<string,object>) emailUsuarioObject["logros"];
								Core.esperandoMailParaMonedasCod = emailUsuarioObjectLogros["codigo"].ToString ();
								// premio goes through Convert.ToInt32, so the long or double from
								// MiniJSON becomes an int.
								Core.esperandoMailParaMonedasRecompensa = Convert.ToInt32(emailUsuarioObjectLogros["premio"]);
							}

							// Éxito
							if(callbackEmailUsuario != null) callbackEmailUsuario(EmailUsuarioStatus.CORRECTO);
						}
					}catch(Exception){
						if(callbackEmailUsuario != null) callbackEmailUsuario(EmailUsuarioStatus.ERROR);
					}
				}
			}else{
				// Incorrecto
				if(statusEmailUsuario == EmailUsuarioStatus.OBTENIENDO){
					statusEmailUsuario = EmailUsuarioStatus.NINGUNO;
					if(callbackEmailUsuario != null) callbackEmailUsuario(EmailUsuarioStatus.ERROR);
				}
			}
		}
		// EmailUsuario (TIMEOUT)
		private IEnumerator GetEmailUsuarioTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusEmailUsuario == EmailUsuarioStatus.OBTENIENDO){
				statusEmailUsuario = EmailUsuarioStatus.NINGUNO;
				if(callbackEmailUsuario != null) callbackEmailUsuario(EmailUsuarioStatus.TIMEOUT);
			}
		}

		// CambiaPassword
		private System.Action<CambiaPasswordStatus> callbackCambiaPassword;
		private CambiaPasswordStatus statusCambiaPassword;
		/// <summary>
		/// Written from err_msg on a rejected change, and read after an ERROR callback.
		/// </summary>
		public static string CambiaPasswordMensaje;
		private Coroutine coroutineCambiaPasswordAsync;
		private Coroutine coroutineCambiaPasswordTimeout;
		// CambiaPassword (PUNTO ENTRADA)
		public static void CambiaPassword(int idUsuario, string passwordAntiguo, string passwordNuevo, Action<CambiaPasswordStatus> callback){
			if(instancia != null){
				instancia.GetCambiaPassword(idUsuario, passwordAntiguo, passwordNuevo, callback);
			}
		}
		// CambiaPassword (INTERNO)
		private void GetCambiaPassword(int idUsuario, string passwordAntiguo, string passwordNuevo, Action<CambiaPasswordStatus> callback){
			callbackCambiaPassword = callback;
			statusCambiaPassword = CambiaPasswordStatus.OBTENIENDO;
			// Unlike the operations above, there are no blank lines here, but the steps and their
			// order are the same.
			if(coroutineCambiaPasswordAsync != null) StopCoroutine(coroutineCambiaPasswordAsync);
			if(coroutineCambiaPasswordTimeout != null) StopCoroutine(coroutineCambiaPasswordTimeout);
			coroutineCambiaPasswordAsync = StartCoroutine(GetCambiaPasswordAsync(idUsuario, passwordAntiguo, passwordNuevo));
			coroutineCambiaPasswordTimeout = StartCoroutine(GetCambiaPasswordTimeout());
		}
		// CambiaPassword (CORRUTINA)
		private IEnumerator GetCambiaPasswordAsync(int idUsuario, string passwordAntiguo, string passwordNuevo){
			WWWForm peticionCambiaPasswordParametros = new WWWForm();
			// Both values go out unchanged as oldhash and newhash. The new one is stored locally
			// only after the server accepts it.
			peticionCambiaPasswordParametros.AddField("oldhash", passwordAntiguo);
			peticionCambiaPasswordParametros.AddField("newhash", passwordNuevo);
			WWW peticionCambiaPassword = new WWW(Config.uriSPapi + "/sp/usuarios/nuevo-password/" + idUsuario, peticionCambiaPasswordParametros);
			yield return peticionCambiaPassword;
			if(string.IsNullOrEmpty(peticionCambiaPassword.error)){
				if(statusCambiaPassword == CambiaPasswordStatus.OBTENIENDO){
					statusCambiaPassword = CambiaPasswordStatus.NINGUNO;
					try {
						Dictionary<string,object> cambiaPasswordObject = (Dictionary<string,object>) Json.Deserialize(peticionCambiaPassword.text);
						// A flagged reply leaves UsuarioLocal.Usuario.PasswordUsuario at its old
						// value.
						if((bool) cambiaPasswordObject["error"]){
							CambiaPasswordMensaje = cambiaPasswordObject["err_msg"].ToString();
							if(callbackCambiaPassword != null) callbackCambiaPassword(CambiaPasswordStatus.ERROR);
						}else{
							UsuarioLocal.Usuario.PasswordUsuario = passwordNuevo;
							if(callbackCambiaPassword != null) callbackCambiaPassword(CambiaPasswordStatus.CORRECTO);
						}
					}catch(Exception){
						if(callbackCambiaPassword != null) callbackCambiaPassword(CambiaPasswordStatus.ERROR);
					}
				}
			}else{
				if(statusCambiaPassword == CambiaPasswordStatus.OBTENIENDO){
					statusCambiaPassword = CambiaPasswordStatus.NINGUNO;
					if(callbackCambiaPassword != null) callbackCambiaPassword(CambiaPasswordStatus.ERROR);
				}
			}
		}
		// CambiaPassword (TIMEOUT)
		private IEnumerator GetCambiaPasswordTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusCambiaPassword == CambiaPasswordStatus.OBTENIENDO){
				statusCambiaPassword = CambiaPasswordStatus.NINGUNO;
				if(callbackCambiaPassword != null) callbackCambiaPassword(CambiaPasswordStatus.TIMEOUT);
			}
		}

		// RenombraUsuario
		private System.Action<RenombraUsuarioStatus> callbackRenombraUsuario;
		/// <summary>
		/// This operation has no message field. Every failure reaches the caller only as ERROR or
		/// TIMEOUT.
		/// </summary>
		private RenombraUsuarioStatus statusRenombraUsuario;
		private Coroutine coroutineRenombraUsuarioAsync;
		private Coroutine coroutineRenombraUsuarioTimeout;
		// RenombraUsuario (PUNTO ENTRADA)
		public static void RenombraUsuario(int idUsuario, string nombreUsuario, System.Action<RenombraUsuarioStatus> callback){
			if(instancia != null){
				instancia.GetRenombraUsuario(idUsuario, nombreUsuario, callback);
			}
		}
		// RenombraUsuario (INTERNO)
		private void GetRenombraUsuario(int idUsuario, string nombreUsuario, System.Action<RenombraUsuarioStatus> callback){
			callbackRenombraUsuario = callback;
			statusRenombraUsuario = RenombraUsuarioStatus.OBTENIENDO;

			if(coroutineRenombraUsuarioAsync != null) StopCoroutine(coroutineRenombraUsuarioAsync);
			if(coroutineRenombraUsuarioTimeout != null) StopCoroutine(coroutineRenombraUsuarioTimeout);

			coroutineRenombraUsuarioAsync = StartCoroutine(GetRenombraUsuarioAsync(idUsuario, nombreUsuario));
			coroutineRenombraUsuarioTimeout = StartCoroutine(GetRenombraUsuarioTimeout());
		}
		// RenombraUsuario (CORRUTINA)
		private IEnumerator GetRenombraUsuarioAsync(int idUsuario, string nombreUsuario){
			WWWForm peticionRenombrarParametros = new WWWForm();
			peticionRenombrarParametros.AddField("nombre", nombreUsuario);
			// Posts the new name under nombre to the renombrar endpoint, with the id in the URL.
			WWW peticionRenombrar = new WWW(Config.uriSPapi + "/sp/usuarios/renombrar/" + idUsuario, peticionRenombrarParametros);
			yield return peticionRenombrar;
			if(string.IsNullOrEmpty(peticionRenombrar.error)){
				if(statusRenombraUsuario == RenombraUsuarioStatus.OBTENIENDO){
					statusRenombraUsuario = RenombraUsuarioStatus.NINGUNO;
					try {
						Dictionary<string,object> RenombraUsuarioObject = (Dictionary<string,object>) Json.Deserialize(peticionRenombrar.text);
						// Compared as lowercased text, as in UsuarioDatos, so a JSON true and a
						// string true both mean failure.
						if(RenombraUsuarioObject["error"].ToString().ToLower() == "true"){
							if(callbackRenombraUsuario != null) callbackRenombraUsuario(RenombraUsuarioStatus.ERROR);
						}else{
							// The new name is not written into UsuarioLocal.Usuario.NombreUsuario
							// here.
							if(callbackRenombraUsuario != null) callbackRenombraUsuario(RenombraUsuarioStatus.CORRECTO);
						}
					}catch(Exception){
						if(callbackRenombraUsuario != null) callbackRenombraUsuario(RenombraUsuarioStatus.ERROR);
					}
				}
			}else{
				if(statusRenombraUsuario == RenombraUsuarioStatus.OBTENIENDO){
					statusRenombraUsuario = RenombraUsuarioStatus.NINGUNO;
					if(callbackRenombraUsuario != null) callbackRenombraUsuario(RenombraUsuarioStatus.ERROR);
				}
			}
		}
		// RenombraUsuario (TIMEOUT)
		private IEnumerator GetRenombraUsuarioTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusRenombraUsuario == RenombraUsuarioStatus.OBTENIENDO){
				statusRenombraUsuario = RenombraUsuarioStatus.NINGUNO;
				if(callbackRenombraUsuario != null) callbackRenombraUsuario(RenombraUsuarioStatus.TIMEOUT);
			}
		}

		// AnadeEnergia
		private System.Action<AnadeEnergiaStatus> callbackAnadeEnergia;
		private AnadeEnergiaStatus statusAnadeEnergia;
		/// <summary>
		/// Set from err_msg when the server refuses the pack. Failures at transport level leave it
		/// untouched.
		/// </summary>
		public static string AnadeEnergiaMensaje;
		private Coroutine coroutineGetAnadeEnergiaAsync;
		private Coroutine coroutineGetAnadeEnergiaTimeout;
		// AnadeEnergia (PUNTO ENTRADA)
		public static void AnadeEnergia(int idUsuario, int energia, System.Action<AnadeEnergiaStatus> callback){
			if(instancia != null){
				instancia.GetAnadeEnergia(idUsuario, energia, callback);
			}
		}
		// AnadeEnergia (INTERNO)
		private void GetAnadeEnergia(int idUsuario, int energia, System.Action<AnadeEnergiaStatus> callback){
			callbackAnadeEnergia = callback;
			statusAnadeEnergia = AnadeEnergiaStatus.OBTENIENDO;

			if(coroutineGetAnadeEnergiaAsync != null) StopCoroutine(coroutineGetAnadeEnergiaAsync);
			if(coroutineGetAnadeEnergiaTimeout != null) StopCoroutine(coroutineGetAnadeEnergiaTimeout);

			// Both the user id and the energy argument are passed straight to the request
			// coroutine.
			coroutineGetAnadeEnergiaAsync = StartCoroutine(GetAnadeEnergiaAsync (idUsuario, energia));
			coroutineGetAnadeEnergiaTimeout = StartCoroutine (GetAnadeEnergiaTimeout ());
		}
		// AnadeEnergia (CORRUTINA)
		private IEnumerator GetAnadeEnergiaAsync(int idUsuario, int energia){
			WWWForm peticionEnergiaParametros = new WWWForm();
			// The energia argument is posted as the pack field to usar-pack-energia.
			peticionEnergiaParametros.AddField("pack", energia);
			WWW peticionEnergia = new WWW(Config.uriSPapi + "/sp/usuarios/usar-pack-energia/" + idUsuario, peticionEnergiaParametros);
			yield return peticionEnergia;
			if(string.IsNullOrEmpty(peticionEnergia.error)){
				if(statusAnadeEnergia == AnadeEnergiaStatus.OBTENIENDO){
					statusAnadeEnergia = AnadeEnergiaStatus.NINGUNO;
					try {
						Dictionary<string,object> AnadeEnergiaObject = (Dictionary<string,object>) Json.Deserialize(peticionEnergia.text);
						if((bool) AnadeEnergiaObject["error"]){
							AnadeEnergiaMensaje = AnadeEnergiaObject["err_msg"].ToString();
							if(callbackAnadeEnergia != null) callbackAnadeEnergia(AnadeEnergiaStatus.ERROR);
						}else{
							if(callbackAnadeEnergia != null) callbackAnadeEnergia(AnadeEnergiaStatus.CORRECTO);
						}
					}catch(Exception){
						if(callbackAnadeEnergia != null) callbackAnadeEnergia(AnadeEnergiaStatus.ERROR);
					}
				}
			}else{
				if(statusAnadeEnergia == AnadeEnergiaStatus.OBTENIENDO){
					statusAnadeEnergia = AnadeEnergiaStatus.NINGUNO;
					if(callbackAnadeEnergia != null) callbackAnadeEnergia(AnadeEnergiaStatus.ERROR);
				}
			}
		}
		// AnadeEnergia (TIMEOUT)
		private IEnumerator GetAnadeEnergiaTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusAnadeEnergia == AnadeEnergiaStatus.OBTENIENDO){
				statusAnadeEnergia = AnadeEnergiaStatus.NINGUNO;
				if(callbackAnadeEnergia != null) callbackAnadeEnergia(AnadeEnergiaStatus.TIMEOUT);
			}
		}

		// IniciaPartida
		private System.Action<IniciaPartidaStatus> callbackIniciaPartida;
		private IniciaPartidaStatus statusIniciaPartida;
		public static string IniciaPartidaMensaje;
		/// <summary>
		/// These three fields are filled only on a successful start and are never reset on failure.
		/// After an ERROR they still hold the previous game's values.
		/// </summary>
		public static int IniciarPartidaUltimaEnergia;
		public static int IniciarPartidaUltimaCuando;
		public static string IniciarPartidaIdPartida;
		private Coroutine coroutineGetIniciaPartidaAsync;
		private Coroutine coroutineGetIniciaPartidaTimeout;
		// IniciaPartida (PUNTO ENTRADA)
		public static void IniciaPartida(int idUsuario, System.Action<IniciaPartidaStatus> callback){
			if(instancia != null){
				instancia.GetIniciaPartida(idUsuario, callback);
			}
		}
		// IniciaPartida (INTERNO)
		private void GetIniciaPartida(int idUsuario, System.Action<IniciaPartidaStatus> callback){
			callbackIniciaPartida = callback;
			statusIniciaPartida = IniciaPartidaStatus.OBTENIENDO;

			if(coroutineGetIniciaPartidaAsync != null) StopCoroutine(coroutineGetIniciaPartidaAsync);
			if(coroutineGetIniciaPartidaTimeout != null) StopCoroutine(coroutineGetIniciaPartidaTimeout);

			coroutineGetIniciaPartidaAsync = StartCoroutine(GetIniciaPartidaAsync(idUsuario));
			coroutineGetIniciaPartidaTimeout = StartCoroutine(GetIniciaPartidaTimeout());
		}
		// IniciaPartida (CORRUTINA)
		private IEnumerator GetIniciaPartidaAsync(int idUsuario){
			// A GET with the id in the URL. The reply carries an info object holding usuario and
			// partida.
			WWW peticionPartida = new WWW(Config.uriSPapi + "/sp/usuarios/iniciar-partida/" + idUsuario);
			yield return peticionPartida;
			if(string.IsNullOrEmpty(peticionPartida.error)){
				if(statusIniciaPartida == IniciaPartidaStatus.OBTENIENDO){
					statusIniciaPartida = IniciaPartidaStatus.NINGUNO;
					try {
						Dictionary<string,object> IniciaPartidaObject = (Dictionary<string,object>) Json.Deserialize(peticionPartida.text);
						if((bool) IniciaPartidaObject["error"]){
							IniciaPartidaMensaje = IniciaPartidaObject["err_msg"].ToString();
							if(callbackIniciaPartida != null) callbackIniciaPartida(IniciaPartidaStatus.ERROR);
						}else{
							// Obtenemos la info del inicio
							Dictionary<string,object> IniciaPartidaDatosObject = (Dictionary<string, object>) IniciaPartidaObject["info"];
							Dictionary<string,object> IniciaPartidaDatosUsuarioObject = (Dictionary<string, object>) IniciaPartidaDatosObject["usuario"];
							// Energy and its recharge value go into these static fields rather
							// than into UsuarioLocal, and callers read them after CORRECTO.
							IniciarPartidaUltimaEnergia = Convert.ToInt32(IniciaPartidaDatosUsuarioObject["energia"]);
							IniciarPartidaUltimaCuando = Convert.ToInt32(IniciaPartidaDatosUsuarioObject["energia_ultima_recarga"]);

							// Obtenemos la clave de la partida
							Dictionary<string,object> IniciaPartidaDatosPartidaObject = (Dictionary<string, object>) IniciaPartidaDatosObject["partida"];
							// The game id must be a JSON string, because a numeric id fails this
							// cast and reports ERROR. FinPartida later posts its idPartida
							// argument in the partida field.
							IniciarPartidaIdPartida = (string) IniciaPartidaDatosPartidaObject["id_partida"];

							// Sigue todo OK
							if(callbackIniciaPartida != null) callbackIniciaPartida(IniciaPartidaStatus.CORRECTO);
						}
					}catch(Exception){
						if(callbackIniciaPartida != null) callbackIniciaPartida(IniciaPartidaStatus.ERROR);
					}
				}
			}else{
				if(statusIniciaPartida == IniciaPartidaStatus.OBTENIENDO){
					statusIniciaPartida = IniciaPartidaStatus.NINGUNO;
					if(callbackIniciaPartida != null) callbackIniciaPartida(IniciaPartidaStatus.ERROR);
				}
			}
		}
		// IniciaPartida (TIMEOUT)
		private IEnumerator GetIniciaPartidaTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusIniciaPartida == IniciaPartidaStatus.OBTENIENDO){
				statusIniciaPartida = IniciaPartidaStatus.NINGUNO;
				if(callbackIniciaPartida != null) callbackIniciaPartida(IniciaPartidaStatus.TIMEOUT);
			}
		}

		// FinPartida
		private System.Action<FinPartidaStatus> callbackFinPartida;
		private FinPartidaStatus statusFinPartida;
		public static string FinPartidaMensaje;
		private Coroutine coroutineGetFinPartidaAsync;
		private Coroutine coroutineGetFinPartidaTimeout;
		// FinPartida (PUNTO ENTRADA)
		public static void FinPartida(int idUsuario, string idPartida, ResultadoPartida resultado, System.Action<FinPartidaStatus> callback){
			if(instancia != null){
				instancia.GetFinPartida(idUsuario, idPartida, resultado, callback);
			}
		}
		// FinPartida (INTERNO)
		public void GetFinPartida(int idUsuario, string idPartida, ResultadoPartida resultado, System.Action<FinPartidaStatus> callback){
			// The same start sequence as the other operations. This internal method is public, so
			// it can also be called directly on an instance.
			callbackFinPartida = callback;
			statusFinPartida = FinPartidaStatus.OBTENIENDO;
			
			if(coroutineGetFinPartidaAsync != null) StopCoroutine(coroutineGetFinPartidaAsync);
			if(coroutineGetFinPartidaTimeout != null) StopCoroutine(coroutineGetFinPartidaTimeout);
			
			coroutineGetFinPartidaAsync = StartCoroutine(GetFinPartidaAsync(idUsuario, idPartida, resultado));
			coroutineGetFinPartidaTimeout = StartCoroutine(GetFinPartidaTimeout());
		}
		// FinPartida (CORRUTINA)
		private IEnumerator GetFinPartidaAsync(int idUsuario, string idPartida, ResultadoPartida resultado){
			// Always true on entry, because GetFinPartida has just set OBTENIENDO. From this
			// operation on, the status is re-checked right after the yield rather than inside each
			// branch.
			if(statusFinPartida == FinPartidaStatus.OBTENIENDO){
				WWWForm peticionFinPartidaDatos = new WWWForm();
				peticionFinPartidaDatos.AddField("partida", idPartida);
				// items lists, pipe-separated, the result fields posted below.
				peticionFinPartidaDatos.AddField("items", "monedas|puntos|logros|packs_energia_1|packs_energia_5");
				peticionFinPartidaDatos.AddField("monedas", resultado.monedasRecogidas);
				int puntos = 0;
				// CalculadorPuntos returns points per group, and only their sum is sent. For
				// example, {120, 30, 50} posts 200, and an empty array posts 0.
				int[] puntosPartida = CalculadorPuntos.CalculaPuntos(resultado);
				foreach(int puntosGrupo in puntosPartida){
					puntos += puntosGrupo;
				}
				peticionFinPartidaDatos.AddField("puntos", puntos);

				string cadenaLogros = string.Empty;
				// comenzado puts a pipe between names but not before the first, so [A, B] becomes
				// A|B. With no achievements, an empty string is posted.
				bool comenzado = false;
				foreach(LogroDefinicion.Cual logro in resultado.logrosDesbloqueados){
					if(comenzado) cadenaLogros += "|";
					cadenaLogros += logro.ToString();
					comenzado = true;
				}
				peticionFinPartidaDatos.AddField("logros", cadenaLogros);

				// The small and large pack counts picked up during play map to packs_energia_1 and
				// packs_energia_5.
				peticionFinPartidaDatos.AddField("packs_energia_1", resultado.cyvarexPequenosRecogidos);
				peticionFinPartidaDatos.AddField("packs_energia_5", resultado.cyvarexGrandesRecogidos);
				WWW peticionFinPartida = new WWW(Config.uriSPapi + "/sp/usuarios/finalizar-partida/" + idUsuario, peticionFinPartidaDatos);
				yield return peticionFinPartida;
				// If the timeout reported while the request was in flight, the late reply is
				// dropped here and the status is left alone.
				if(statusFinPartida != FinPartidaStatus.OBTENIENDO) yield break;
				// Reset before parsing, so the timeout coroutine that is still pending will not
				// report as well.
				statusFinPartida = FinPartidaStatus.NINGUNO;

				if(string.IsNullOrEmpty(peticionFinPartida.error)){
					Dictionary<string,object> FinPartidaObject = (Dictionary<string,object>) Json.Deserialize(peticionFinPartida.text);
					if((bool) FinPartidaObject["error"]){
						FinPartidaMensaje = FinPartidaObject["err_msg"].ToString();
						if(callbackFinPartida != null) callbackFinPartida(FinPartidaStatus.ERROR);
					}else{
						// Each returned achievement updates the matching entry in the active
						// game's daily list built by UsuarioDatos, and entries not already there
						// are ignored. UsuarioDatos stored game keys lowercased, so
						// Core.JuegoActivo.idJuego has to match that form.
						foreach(Dictionary<string, object> finPartidaLogro in (List<object>) FinPartidaObject["logros_partida"]){
							Dictionary<LogroDefinicion.Cual, LogroDefinicion> logrosJuego = UsuarioLocal.Usuario.LogrosDiarios[Core.JuegoActivo.idJuego];
							LogroDefinicion.Cual logroTemp = (LogroDefinicion.Cual) Enum.Parse (typeof(LogroDefinicion.Cual), finPartidaLogro["logro"].ToString (), true);
							if(logrosJuego.ContainsKey(logroTemp)){ // Si la key existe, actualiza el estado
								// Uses the same state mapping as UsuarioDatos, with conseguido as
								// 1, redimido as 99 and everything else as 0.
								string estadoString = finPartidaLogro["estado"].ToString().ToLower();
								int estadoInt = 0;
								switch(estadoString){
								case "pendiente": estadoInt = 0; break;
								case "en_progreso": estadoInt = 0; break;
								case "conseguido": estadoInt = 1; break;
								case "redimido": estadoInt = 99; break;
								}
								logrosJuego[logroTemp].estado = estadoInt;
								logrosJuego[logroTemp].codigo = finPartidaLogro["codigo"].ToString ();
								logrosJuego[logroTemp].progreso = Convert.ToInt32(finPartidaLogro["progreso"]);
							}
						}
						
						if(callbackFinPartida != null) callbackFinPartida(FinPartidaStatus.CORRECTO);
					}
				}else{
					// Transport failure gets a fixed message, so FinPartidaMensaje always holds
					// text after an ERROR on this path.
					FinPartidaMensaje = "La conexión no esta disponible";
					if(callbackFinPartida != null) callbackFinPartida(FinPartidaStatus.ERROR);
				}
			}
		}
		// FinPartida (TIMEOUT)
		private IEnumerator GetFinPartidaTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusFinPartida == FinPartidaStatus.OBTENIENDO){
				statusFinPartida = FinPartidaStatus.NINGUNO;
				if(callbackFinPartida != null) callbackFinPartida(FinPartidaStatus.TIMEOUT);
			}
		}

		// Mejora
		private System.Action<MejoraStatus> callbackMejora;
		private MejoraStatus statusMejora;
		/// <summary>
		/// Filled from err_msg or with the fixed connection message whenever an upgrade reports
		/// ERROR.
		/// </summary>
		public static string MejoraMensaje;
		private Coroutine coroutineGetMejoraAsync;
		private Coroutine coroutineGetMejoraTimeout;
		// Mejora (PUNTO ENTRADA)
		public static void Mejora(int idVehiculo, MejoraCual mejoraCual, int precio, System.Action<MejoraStatus> callback){
			if(instancia != null){
				instancia.GetMejora(idVehiculo, mejoraCual, precio, callback);
			}
		}
		// Mejora (INTERNO)
		public void GetMejora(int idVehiculo, MejoraCual mejoraCual, int precio, System.Action<MejoraStatus> callback){
			callbackMejora = callback;
			statusMejora = MejoraStatus.OBTENIENDO;
			
			if(coroutineGetMejoraAsync != null) StopCoroutine(coroutineGetMejoraAsync);
			if(coroutineGetMejoraTimeout != null) StopCoroutine(coroutineGetMejoraTimeout);
			
			coroutineGetMejoraAsync = StartCoroutine(GetMejoraAsync(idVehiculo, mejoraCual, precio));
			coroutineGetMejoraTimeout = StartCoroutine(GetMejoraTimeout());
		}
		// Mejora (CORRUTINA)
		private IEnumerator GetMejoraAsync(int idVehiculo, MejoraCual mejoraCual, int precio){
			if(statusMejora == MejoraStatus.OBTENIENDO){
				WWWForm peticionMejoraDatos = new WWWForm();
				// The feature goes out as the lowercased enum name, and the price as given, to
				// /sp/vehiculos/mejorar/ followed by the vehicle id.
				peticionMejoraDatos.AddField("caracteristica", mejoraCual.ToString().ToLower());
				peticionMejoraDatos.AddField("precio", precio);
				WWW peticionMejora = new WWW(Config.uriSPapi + "/sp/vehiculos/mejorar/" + idVehiculo, peticionMejoraDatos);
				yield return peticionMejora;
				// A reply that arrives after the timeout has reported is dropped without a second
				// callback.
				if(statusMejora != MejoraStatus.OBTENIENDO) yield break;
				statusMejora = MejoraStatus.NINGUNO;
				if(string.IsNullOrEmpty(peticionMejora.error)){
					Dictionary<string,object> MejoraObject = (Dictionary<string,object>) Json.Deserialize(peticionMejora.text);
					if((bool) MejoraObject["error"]){
						MejoraMensaje = MejoraObject["err_msg"].ToString();
						if(callbackMejora != null) callbackMejora(MejoraStatus.ERROR);
					}else{
						// Success is reported without touching the vehicle arrays that
						// UsuarioDatos stored.
						if(callbackMejora != null) callbackMejora(MejoraStatus.CORRECTO);
					}
				}else{
					MejoraMensaje = "La conexión no esta disponible";
					if(callbackMejora != null) callbackMejora(MejoraStatus.ERROR);
				}
			}
		}
		// Mejora (TIMEOUT)
		private IEnumerator GetMejoraTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusMejora == MejoraStatus.OBTENIENDO){
				statusMejora = MejoraStatus.NINGUNO;
				if(callbackMejora != null) callbackMejora(MejoraStatus.TIMEOUT);
			}
		}

		// Ranking
		private System.Action<RankingStatus, Dictionary<string,int>> callbackRanking;
		/// <summary>
		/// This callback also carries a dictionary, which is filled only on CORRECTO.
		/// </summary>
		private RankingStatus statusRanking;
		private Coroutine coroutineGetRankingAsync;
		private Coroutine coroutineGetRankingTimeout;
		// Ranking (PUNTO ENTRADA)
		public static void Ranking(string idJuego, System.Action<RankingStatus, Dictionary<string,int>> callback){
			if(instancia != null){
				instancia.GetRanking(idJuego, callback);
			}
		}
		// Ranking (INTERNO)
		public void GetRanking(string idJuego, System.Action<RankingStatus, Dictionary<string,int>> callback){
			callbackRanking = callback;
			statusRanking = RankingStatus.OBTENIENDO;
			
			if(coroutineGetRankingAsync != null) StopCoroutine(coroutineGetRankingAsync);
			if(coroutineGetRankingTimeout != null) StopCoroutine(coroutineGetRankingTimeout);
			
			coroutineGetRankingAsync = StartCoroutine(GetRankingAsync(idJuego));
			coroutineGetRankingTimeout = StartCoroutine(GetRankingTimeout());
		}
		// Ranking (CORRUTINA)
		private IEnumerator GetRankingAsync(string idJuego){
			if(statusRanking == RankingStatus.OBTENIENDO){
				// A GET on /sp/puntos/juego/ followed by the game id as given, with no user id
				// involved.
				WWW peticionRanking = new WWW(Config.uriSPapi + "/sp/puntos/juego/" + idJuego);
				yield return peticionRanking;
				if(statusRanking != RankingStatus.OBTENIENDO) yield break;
				statusRanking = RankingStatus.NINGUNO;
				if(string.IsNullOrEmpty(peticionRanking.error)){
					Dictionary<string,object> RankingObject = (Dictionary<string,object>) Json.Deserialize(peticionRanking.text);
					if((bool) RankingObject["error"]){
						// Failures, including the timeout, pass a null dictionary as the second
						// argument.
						if(callbackRanking != null) callbackRanking(RankingStatus.ERROR, null);
					}else{
						List<object> rankingObjectNombres = (List<object>) RankingObject["ranking"];
						Dictionary<string, int> listaNombresRanking = new Dictionary<string, int>();
						// Each entry maps a player name to its points. An entry with nombre X and
						// puntos 1200 becomes the pair X to 1200.
						foreach(Dictionary<string,object> rankingObjectNombre in rankingObjectNombres){
							listaNombresRanking.Add((string) rankingObjectNombre["nombre"], System.Convert.ToInt32(rankingObjectNombre["puntos"]));
						}
						
						if(callbackRanking != null) callbackRanking(RankingStatus.CORRECTO, listaNombresRanking);
					}
				}else{
					if(callbackRanking != null) callbackRanking(RankingStatus.ERROR, null);
				}
			}
		}
		// Ranking (TIMEOUT)
		private IEnumerator GetRankingTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusRanking == RankingStatus.OBTENIENDO){
				statusRanking = RankingStatus.NINGUNO;
				if(callbackRanking != null) callbackRanking(RankingStatus.TIMEOUT, null);
			}
		}

		// Redimir
		private System.Action<RedimirStatus, int> callbackRedimir;
		private RedimirStatus statusRedimir;
		/// <summary>
		/// Set from err_msg, from the fixed connection message, or from the fixed message used when
		/// a code is not redeemed.
		/// </summary>
		public static string RedimirMensaje;
		private Coroutine coroutineGetRedimirAsync;
		private Coroutine coroutineGetRedimirTimeout;
		// Redimir (PUNTO ENTRADA)
		public static void Redimir(int idUsuario, string codigo, System.Action<RedimirStatus, int> callback){
			if(instancia != null){
				instancia.GetRedimir(idUsuario, codigo, callback);
			}
		}
		// Redimir (INTERNO)
		public void GetRedimir(int idUsuario, string codigo, System.Action<RedimirStatus, int> callback){
			callbackRedimir = callback;
			statusRedimir = RedimirStatus.OBTENIENDO;
			
			if(coroutineGetRedimirAsync != null) StopCoroutine(coroutineGetRedimirAsync);
			if(coroutineGetRedimirTimeout != null) StopCoroutine(coroutineGetRedimirTimeout);
			
			coroutineGetRedimirAsync = StartCoroutine(GetRedimirAsync(idUsuario, codigo));
			coroutineGetRedimirTimeout = StartCoroutine(GetRedimirTimeout());
		}
		// Redimir (CORRUTINA)
		private IEnumerator GetRedimirAsync(int idUsuario, string codigo){
			if(statusRedimir == RedimirStatus.OBTENIENDO){
				WWWForm peticionRedimirDatos = new WWWForm();
				// Posts the single code given under codigos.
				peticionRedimirDatos.AddField("codigos", codigo);
				WWW peticionRedimir = new WWW(Config.uriSPapi + "/sp/usuarios/redimir-logros/" + idUsuario, peticionRedimirDatos);
				yield return peticionRedimir;
				// As in the other operations of this group, a late reply is discarded once the
				// timeout has reset the status.
				if(statusRedimir != RedimirStatus.OBTENIENDO) yield break;
				statusRedimir = RedimirStatus.NINGUNO;
				if(string.IsNullOrEmpty(peticionRedimir.error)){
					Dictionary<string,object> RedimirObject = (Dictionary<string,object>) Json.Deserialize(peticionRedimir.text);
					if((bool) RedimirObject["error"]){
						RedimirMensaje = RedimirObject["err_msg"].ToString();
						if(callbackRedimir != null) callbackRedimir(RedimirStatus.ERROR, 0);
					}else{
						List<object> logrosRedimidos = (List<object>) RedimirObject["logros_redimidos"];
						foreach(Dictionary<string,object> logrosRedimidosLogro in logrosRedimidos){
							// An entry counts only if its codigo equals the requested code exactly
							// and redimido is true. Its premio is then passed as the reward, for
							// example a premio of 50 gives CORRECTO with 50.
							if(logrosRedimidosLogro["codigo"].ToString().Equals(codigo) && (bool) logrosRedimidosLogro["redimido"]){
								int recompensa = System.Convert.ToInt32(logrosRedimidosLogro["premio"]);
								if(callbackRedimir != null) callbackRedimir(RedimirStatus.CORRECTO, recompensa);
							}else{
								RedimirMensaje = "No se pudo redimir el logro";
								if(callbackRedimir != null) callbackRedimir(RedimirStatus.ERROR, 0);
							}
						}
					}
				}else{
					// On transport failure the reward argument is always 0.
					RedimirMensaje = "La conexión no esta disponible";
					if(callbackRedimir != null) callbackRedimir(RedimirStatus.ERROR, 0);
				}
			}
		}
		// Redimir (TIMEOUT)
		private IEnumerator GetRedimirTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusRedimir == RedimirStatus.OBTENIENDO){
				statusRedimir = RedimirStatus.NINGUNO;
				// A timeout also passes a reward of 0, so callers can rely on the int only after
				// CORRECTO.
				if(callbackRedimir != null) callbackRedimir(RedimirStatus.TIMEOUT, 0);
			}
		}

		// Logro
		private System.Action<LogroStatus, string, int> callbackLogro;
		private LogroStatus statusLogro;
		/// <summary>
		/// Written for server rejections, for an empty or unsuccessful unlock, and for transport
		/// failures.
		/// </summary>
		public static string LogroMensaje;
		private Coroutine coroutineGetLogroAsync;
		private Coroutine coroutineGetLogroTimeout;
		// Logro (PUNTO ENTRADA)
		public static void Logro(int idUsuario, LogroDefinicion.Cual logro, bool redimir, System.Action<LogroStatus, string, int> callback){
			if(instancia != null){
				instancia.GetLogro(idUsuario, logro, redimir, callback);
			}
		}
		// Logro (INTERNO)
		public void GetLogro(int idUsuario, LogroDefinicion.Cual logro, bool redimir, System.Action<LogroStatus, string, int> callback){
			callbackLogro = callback;
			statusLogro = LogroStatus.OBTENIENDO;
			
			if(coroutineGetLogroAsync != null) StopCoroutine(coroutineGetLogroAsync);
			if(coroutineGetLogroTimeout != null) StopCoroutine(coroutineGetLogroTimeout);
			
			// The redimir flag is passed through to decide whether a newly unlocked code is
			// redeemed straight away.
			coroutineGetLogroAsync = StartCoroutine(GetLogroAsync(idUsuario, logro, redimir));
			coroutineGetLogroTimeout = StartCoroutine(GetLogroTimeout());
		}
		// Logro (CORRUTINA)
		private IEnumerator GetLogroAsync(int idUsuario, LogroDefinicion.Cual logro, bool redimir){
			if(statusLogro == LogroStatus.OBTENIENDO){
				WWWForm peticionLogroDatos = new WWWForm();
				// The achievement's enum name is posted as the logros field to desbloq-logros.
				peticionLogroDatos.AddField("logros", logro.ToString());
				WWW peticionLogro = new WWW(Config.uriSPapi + "/sp/usuarios/desbloq-logros/" + idUsuario, peticionLogroDatos);
				yield return peticionLogro;
				if(statusLogro != LogroStatus.OBTENIENDO) yield break;
				statusLogro = LogroStatus.NINGUNO;
				if(string.IsNullOrEmpty(peticionLogro.error)){
					Dictionary<string,object> LogroObject = (Dictionary<string,object>) Json.Deserialize(peticionLogro.text);
					if((bool) LogroObject["error"]){
						LogroMensaje = LogroObject["err_msg"].ToString();
						if(callbackLogro != null) callbackLogro (LogroStatus.ERROR, string.Empty, 0);
					}else{
						List<object> logrosConseguidos = (List<object>) LogroObject["logros_conseguidos"];
						// An empty logros_conseguidos list means nothing was unlocked, and it is
						// reported as ERROR with a message.
						if(logrosConseguidos.Count > 0){
							foreach(Dictionary<string,object> logrosConseguidosLogro in logrosConseguidos){
								// Only entries whose state is exactly conseguido count. Unlike the
								// lowercased mapping used elsewhere, this comparison is
								// case-sensitive.
								if(logrosConseguidosLogro["estado"].ToString().Equals("conseguido")){
									if(redimir){

										// The code is handed to Redimir and its outcome
										// translated: CORRECTO keeps the reward, while ERROR or
										// TIMEOUT from Redimir becomes LogroStatus.ERROR. Logro's
										// status is already NINGUNO, so only Redimir's timeout
										// governs this step, and a Redimir started elsewhere
										// meanwhile is replaced.
										Redimir(idUsuario, logrosConseguidosLogro["codigo"].ToString(), (RedimirStatus resultadoRedimir, int recompensaRedimir) => { 
											if(callbackLogro != null){
												callbackLogro((resultadoRedimir == RedimirStatus.CORRECTO) ? LogroStatus.CORRECTO : LogroStatus.ERROR, logrosConseguidosLogro["codigo"].ToString(), recompensaRedimir);
											}
										});
									}else{
										// Without redemption, the unlocked code is passed back
										// with a reward of 0.
										if(callbackLogro != null) callbackLogro (LogroStatus.CORRECTO, logrosConseguidosLogro["codigo"].ToString(), 0);
									}
								}else{
									LogroMensaje = "No se pudo desbloquear el logro";
									if(callbackLogro != null) callbackLogro (LogroStatus.ERROR, string.Empty, 0);
								}
							}
						}else{
							LogroMensaje = "No se pudo desbloquear el logro";
							if(callbackLogro != null) callbackLogro (LogroStatus.ERROR, string.Empty, 0);
						}
					}
				}else{
					LogroMensaje = "La conexión no esta disponible";
					if(callbackLogro != null) callbackLogro (LogroStatus.ERROR, string.Empty, 0);
				}
			}
		}
		// Logro (TIMEOUT)
		private IEnumerator GetLogroTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusLogro == LogroStatus.OBTENIENDO){
				statusLogro = LogroStatus.NINGUNO;
				// A timeout passes an empty code and a reward of 0.
				if(callbackLogro != null) callbackLogro(LogroStatus.TIMEOUT, string.Empty, 0);
			}
		}

		// Valorar
		private System.Action<ValorarStatus> callbackValorar;
		private ValorarStatus statusValorar;
		/// <summary>
		/// Filled from err_msg or with the fixed connection message when a rating fails.
		/// </summary>
		public static string ValorarMensaje;
		private Coroutine coroutineGetValorarAsync;
		private Coroutine coroutineGetValorarTimeout;
		// Valorar (PUNTO ENTRADA)
		public static void Valorar(int idUsuario, string idJuego, bool leGusta, bool quiereAyudar, string comentario, System.Action<ValorarStatus> callback){
			if(instancia != null){
				instancia.GetValorar(idUsuario, idJuego, leGusta, quiereAyudar, comentario, callback);
			}
		}
		// Valorar (INTERNO)
		public void GetValorar(int idUsuario, string idJuego, bool leGusta, bool quiereAyudar, string comentario, System.Action<ValorarStatus> callback){
			callbackValorar = callback;
			statusValorar = ValorarStatus.OBTENIENDO;
			
			if(coroutineGetValorarAsync != null) StopCoroutine(coroutineGetValorarAsync);
			if(coroutineGetValorarTimeout != null) StopCoroutine(coroutineGetValorarTimeout);
			
			coroutineGetValorarAsync = StartCoroutine(GetValorarAsync(idUsuario, idJuego, leGusta, quiereAyudar, comentario));
			coroutineGetValorarTimeout = StartCoroutine(GetValorarTimeout());
		}
		// Valorar (CORRUTINA)
		private IEnumerator GetValorarAsync(int idUsuario, string idJuego, bool leGusta, bool quiereAyudar, string comentario){
			if(statusValorar == ValorarStatus.OBTENIENDO){
				WWWForm peticionValorarDatos = new WWWForm();
				// id_usuario travels in the form rather than in the URL.
				peticionValorarDatos.AddField("id_usuario", idUsuario);
				peticionValorarDatos.AddField("id_juego", idJuego);
				// Both flags are sent as 1 or 0, and the comment text is sent as given.
				peticionValorarDatos.AddField("le_gusta", leGusta ? 1 : 0);
				peticionValorarDatos.AddField("quiere_ayudar", quiereAyudar ? 1 : 0);
				peticionValorarDatos.AddField("comentario", comentario);
				WWW peticionValorar = new WWW(Config.uriSPapi + "/sp/valoraciones/nueva", peticionValorarDatos);
				yield return peticionValorar;
				// A reply arriving after the timeout has fired is discarded here.
				if(statusValorar != ValorarStatus.OBTENIENDO) yield break;
				statusValorar = ValorarStatus.NINGUNO;
				if(string.IsNullOrEmpty(peticionValorar.error)){
					Dictionary<string,object> ValorarObject = (Dictionary<string,object>) Json.Deserialize(peticionValorar.text);
					if((bool) ValorarObject["error"]){
						ValorarMensaje = ValorarObject["err_msg"].ToString();
						if(callbackValorar != null) callbackValorar(ValorarStatus.ERROR);
					}else{
						if(callbackValorar != null) callbackValorar(ValorarStatus.CORRECTO);
					}
				}else{
					ValorarMensaje = "La conexión no esta disponible";
					if(callbackValorar != null) callbackValorar(ValorarStatus.ERROR);
				}
			}
		}
		// Valorar (TIMEOUT)
		private IEnumerator GetValorarTimeout(){
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusValorar == ValorarStatus.OBTENIENDO){
				statusValorar = ValorarStatus.NINGUNO;
				if(callbackValorar != null) callbackValorar(ValorarStatus.TIMEOUT);
			}
		}

		// RecuperarPassword
		private Action<RecuperarPasswordStatus> callbackRecuperarPassword;
		private RecuperarPasswordStatus statusRecuperarPassword;
		/// <summary>
		/// Set from err_msg only. A transport failure reports ERROR without changing it.
		/// </summary>
		public static string RecuperarPasswordMensaje;
		private Coroutine coroutineRecuperarPasswordAsync;
		private Coroutine coroutineRecuperarPasswordTimeout;
		// RecuperarPassword (PUNTO ENTRADA)
		public static void RecuperarPassword(string emailUsuario, System.Action<RecuperarPasswordStatus> callback){
			if(instancia != null){
				instancia.GetRecuperarPassword(emailUsuario, callback);
			}
		}
		// RecuperarPassword (INTERNO)
		private void GetRecuperarPassword(string emailUsuario, System.Action<RecuperarPasswordStatus> callback){
			callbackRecuperarPassword = callback;
			statusRecuperarPassword = RecuperarPasswordStatus.OBTENIENDO;
			// Stops the previous recovery request and its timeout, like the other operations,
			// before starting a new pair.
			if(coroutineRecuperarPasswordAsync != null) StopCoroutine(coroutineRecuperarPasswordAsync);
			if(coroutineRecuperarPasswordTimeout != null) StopCoroutine(coroutineRecuperarPasswordTimeout);
			coroutineRecuperarPasswordAsync = StartCoroutine(GetRecuperarPasswordAsync(emailUsuario));
			coroutineRecuperarPasswordTimeout = StartCoroutine(GetRecuperarPasswordTimeout());
		}
		// RecuperarPassword (CORRUTINA)
		private IEnumerator GetRecuperarPasswordAsync(string emailUsuario){
			WWWForm peticionRecuperarPasswordParametros = new WWWForm();
			peticionRecuperarPasswordParametros.AddField("email", emailUsuario);
			// A fixed 0 fills the id segment of the URL, and only the email is posted.
			WWW peticionRecuperarPassword = new WWW(Config.uriSPapi + "/sp/usuarios/recuperar-password/0", peticionRecuperarPasswordParametros);
			yield return peticionRecuperarPassword;
			if(string.IsNullOrEmpty(peticionRecuperarPassword.error)){
				if(statusRecuperarPassword == RecuperarPasswordStatus.OBTENIENDO){
					statusRecuperarPassword = RecuperarPasswordStatus.NINGUNO;
					try {
						Dictionary<string,object> recuperarPasswordObject = (Dictionary<string,object>) Json.Deserialize(peticionRecuperarPassword.text);
						// A flagged reply reports ERROR with the server's message. Success carries
						// no data back.
						if((bool) recuperarPasswordObject["error"]){
							RecuperarPasswordMensaje = recuperarPasswordObject["err_msg"].ToString();
							if(callbackRecuperarPassword != null) callbackRecuperarPassword(RecuperarPasswordStatus.ERROR);
						}else{
							if(callbackRecuperarPassword != null) callbackRecuperarPassword(RecuperarPasswordStatus.CORRECTO);
						}
					}catch(Exception){
						if(callbackRecuperarPassword != null) callbackRecuperarPassword(RecuperarPasswordStatus.ERROR);
					}
				}
			}else{
				if(statusRecuperarPassword == RecuperarPasswordStatus.OBTENIENDO){
					statusRecuperarPassword = RecuperarPasswordStatus.NINGUNO;
					if(callbackRecuperarPassword != null) callbackRecuperarPassword(RecuperarPasswordStatus.ERROR);
				}
			}
		}
		// RecuperarPassword (TIMEOUT)
		private IEnumerator GetRecuperarPasswordTimeout(){
			// The last timeout follows the same rule, reporting TIMEOUT only while the recovery
			// request is still pending.
			yield return Core.WaitForSecondsReales(Config.timeoutSPapi);
			if(statusRecuperarPassword == RecuperarPasswordStatus.OBTENIENDO){
				statusRecuperarPassword = RecuperarPasswordStatus.NINGUNO;
				if(callbackRecuperarPassword != null) callbackRecuperarPassword(RecuperarPasswordStatus.TIMEOUT);
			}
		}
	}
}
