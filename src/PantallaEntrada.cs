/*
 * Drives an entry screen with three sliding panels for registration, login and guest play, and
 * turns their button events into Online requests and outcome callbacks. Panel clicks move between
 * Estado values through CambiaEstado, which tweens the panels' vertical positions and commits
 * estado only in CambiaEstadoComplete; animando blocks most input while a click-started change
 * runs. Form submissions either fail local validation and show one error bubble at a
 * puntosBocadillo anchor, or send a salted hash of the password to Online and report through
 * Espera, callbackAccion or callbackError. Owners set the callbacks through the write-only
 * properties and drive visibility with Muestra and Oculta, while Awake caches the panels before
 * Start wires the handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CyvaRex.SportsParty {
  public class PantallaEntrada : MonoBehaviour {
    
    /// <summary>
    /// Outcome passed to callbackAccion once a login, a registration or a guest entry has completed
    /// on the server.
    /// </summary>
    public enum Accion
    {
      LOGUEADO,
      REGISTRADO,
      INVITADO
    }

    /// <summary>
    /// OCULTO is the first member and so the field default, which means a fresh screen starts
    /// hidden; REGISTRO_INVITADO shows only the registration panel, in guest mode, which makes its
    /// form call RegistraInvitado.
    /// </summary>
    public enum Estado
    {
      OCULTO,
      CERRADO,
      LOGIN,
      REGISTRO,
      REGISTRO_INVITADO
    }

    /// <summary>
    /// callbackMostrado and callbackOcultado hold the callers of Muestra and Oculta;
    /// callbackCambiado is what the running transition calls on completion, and each new
    /// CambiaEstado replaces it.
    /// </summary>
    private Action callbackMostrado, callbackOcultado, callbackCambiado;
    private Action<Accion> callbackAccion;
    private Action<string> callbackError;
    private Action callbackCerrar;
    private Action callbackRecuperar;

    /// <summary>
    /// Anchors for error bubbles: 0 and 1 are the registration name and password, 3 and 4 the login
    /// name and password, 5 the conditions toggle, so the array needs at least six entries.
    /// </summary>
    public PuntoBocadillo[] puntosBocadillo;
    private PantallaEntradaPanelDesplegable panelNuevoUsuario;
    private PantallaEntradaPanelDesplegable panelExistente;
    private PantallaEntradaPanelDesplegable panelInvitado;
    private RectTransform panelNuevoUsuarioRect;
    private RectTransform panelExistenteRect;
    private RectTransform panelInvitadoRect;

    /// <summary>
    /// At most one error bubble exists; it is destroyed before a new one is made and on every state
    /// change.
    /// </summary>
    private Bocadillo bocadilloActivo;

    /// <summary>
    /// estado is the committed layout and changes only when a transition finishes; estadoDestino is
    /// the one being moved towards.
    /// </summary>
    private Estado estado;
    private Estado estadoDestino;

    /// <summary>
    /// True only while the last requested destination was REGISTRO_INVITADO; it selects
    /// RegistraInvitado instead of RegistraUsuario when the registration form is sent.
    /// </summary>
    private bool registroInvitado;

    /// <summary>
    /// Set by the login and registration panel clicks and cleared when the transition commits;
    /// every handler except the focus sounds does nothing while it is true.
    /// </summary>
    private bool animando;
    /// <summary>
    /// Start y positions captured when a transition begins, and the y targets it moves to;
    /// CambiaEstadoUpdate interpolates between them.
    /// </summary>
    private float posicionNuevo, posicionEntrar, posicionInvitado;
    private float destinoNuevo, destinoEntrar, destinoInvitado;

    private void Awake()
    {
      // Find returns null when no child has that exact name, and the GetComponent call then
      // throws, so these names must match the hierarchy.
      panelNuevoUsuario = transform.Find("Panel Nuevo").GetComponent<PantallaEntradaPanelDesplegable>();
      panelExistente = transform.Find("Panel Entrar").GetComponent<PantallaEntradaPanelDesplegable>();
      panelInvitado = transform.Find("Panel Invitado").GetComponent<PantallaEntradaPanelDesplegable>();

      panelNuevoUsuarioRect = panelNuevoUsuario.GetComponent<RectTransform>();
      panelExistenteRect = panelExistente.GetComponent<RectTransform>();
      panelInvitadoRect = panelInvitado.GetComponent<RectTransform>();

      // estado is still OCULTO here, so this snaps the panels straight to the hidden layout
      // without a tween and takes the registration panel out of guest mode.
      CambiaEstado(estado, true);
    }

    private void Start()
    {
      // Handlers are attached in Start, once Awake has cached every panel reference.
      ConfiguraAcciones();
    }

    private void ConfiguraAcciones()
    {
      // Eventos botones para desplegar paneles
      panelNuevoUsuario.Click = () =>
      {
        // Both tests read estado, which CambiaEstado leaves unchanged until the tween completes,
        // so only one branch runs and the click toggles: CERRADO or LOGIN opens registration,
        // REGISTRO closes it.
        if (!animando)
        {
          SonidosMenu.Boton();
          animando = true;

          if (estado == Estado.CERRADO || estado == Estado.LOGIN)
          {
            CambiaEstado(Estado.REGISTRO);
          }
          if (estado == Estado.REGISTRO)
          {
            CambiaEstado(Estado.CERRADO);
          }
        }
      };

      // Only plays the sound and forwards to callbackCerrar; changing the layout is left to the
      // owner.
      panelNuevoUsuario.Cerrar = () =>
      {
        if (!animando)
        {
          SonidosMenu.Boton();

          if (callbackCerrar != null)
          {
            callbackCerrar();
          }
        }
      };

      // Same toggle as the registration panel: CERRADO or REGISTRO opens login and LOGIN closes
      // it, because estado keeps its old value until the tween ends.
      panelExistente.Click = () =>
      {
        if (!animando)
        {
          SonidosMenu.Boton();
          animando = true;

          if (estado == Estado.CERRADO || estado == Estado.REGISTRO)
          {
            CambiaEstado(Estado.LOGIN);
          }
          if (estado == Estado.LOGIN)
          {
            CambiaEstado(Estado.CERRADO);
          }
        }
      };

      panelInvitado.Click = () =>
      {
        if (!animando)
        {
          SonidosMenu.Boton();

          // Folds an open form first; animando is not set here, so the guest request runs
          // alongside that tween.
          if (estado == Estado.LOGIN || estado == Estado.REGISTRO)
          {
            CambiaEstado(Estado.CERRADO);
          }

          // An existing anonymous account is reused by fetching its data; otherwise a new
          // anonymous account is registered.
          if (UsuarioLocal.Usuario.IdUsuario != -1 && UsuarioLocal.Usuario.EsAnonimo)
          {

              Espera.MuestraEspera();

              Online.UsuarioDatos(UsuarioLocal.Usuario.IdUsuario, (estadoUsuario) =>
              {
                if (estadoUsuario == Online.UsuarioDatosStatus.CORRECTO)
                {
                  // Only a successful fetch raises INVITADO; a failure just reports false to
                  // Espera and nothing reaches callbackError.
                  Espera.CompletadoResultadoEspera = true;

                  // Clearing callbackError means later failures reach no handler until the owner
                  // sets CallbackError again.
                  callbackError = null;

                  if (callbackAccion != null)
                  {
                    callbackAccion(Accion.INVITADO);
                  }
                }
                else
                {
                  Espera.CompletadoResultadoEspera = false;
                }
              });

            }
            else
            {
              Espera.MuestraEspera();

              // 15 characters of a hash of a random number, from index 1; the account name is
              // "anonimo_" plus a hash of the Unix time, an underscore and this part, and the
              // password is 8 characters of the hash of the same part.
              string nombre = Seguridad.HasheaCadena(UnityEngine.Random.value.ToString()).Substring(1, 15);
              string timeStamp = (Seguridad.HasheaCadena(Core.UnixTime.ToString())) + "_" + nombre;
              string passwordCreada = Seguridad.HasheaCadena(nombre).Substring(1, 8);

              Online.RegistraUsuario("anonimo_" + (timeStamp), passwordCreada, (resultado) =>
              {
                // A failed registration only reports false to Espera; no error message is raised.
                if (resultado == Online.RegistraUsuarioStatus.CORRECTO)
                {
                  // Marks the local user anonymous before fetching its data, so a later guest
                  // click can take the reuse branch.
                  UsuarioLocal.Usuario.EsAnonimo = true;

                  Online.UsuarioDatos(UsuarioLocal.Usuario.IdUsuario, (estadoUsuario) =>
                  {
                    if (estadoUsuario == Online.UsuarioDatosStatus.CORRECTO)
                    {
                      // Seven random avatar features; integer Random.Range excludes its upper
                      // bound, so each value runs from 1 to the matching
                      // CaracteristicasDisponibles entry, e.g. 1 to 5 when the entry is 5, and
                      // that array needs at least seven entries.
                      int[] caracteristicasAvatar = new int[7];
                      for (int i = 0; i < caracteristicasAvatar.Length; i++)
                      {
                        caracteristicasAvatar[i] = UnityEngine.Random.Range(1, Core.CaracteristicasDisponibles[i] + 1);
                      }

                      UsuarioLocal.Usuario.CaracteristicasAvatar = caracteristicasAvatar;

                      Espera.CompletadoResultadoEspera = true;

                      callbackError = null;

                      if (callbackAccion != null)
                      {
                        callbackAccion(Accion.INVITADO);
                      }
                    }
                    else
                    {
                      Espera.CompletadoResultadoEspera = false;
                    }
                  });
                }
                else
                {
                  Espera.CompletadoResultadoEspera = false;
                }
              });           

            }

        }
      };

      // Eventos focus input
      panelNuevoUsuario.InputNombreUsuario.Seleccionado = () => SonidosMenu.FocusInput();
      panelNuevoUsuario.InputPassword.Seleccionado = () => SonidosMenu.FocusInput();
      panelNuevoUsuario.InputPasswordRepetido.Seleccionado = () => SonidosMenu.FocusInput();
      // The toggle's new state is ignored; only the click sound plays.
      panelNuevoUsuario.InputCondiciones.Click = (estado) => SonidosMenu.Boton();
      panelExistente.InputNombreUsuario.Seleccionado = () => SonidosMenu.FocusInput();
      panelExistente.InputPassword.Seleccionado = () => SonidosMenu.FocusInput();

      // Acciones formularios
      panelNuevoUsuario.Accion = () =>
      {
        if (!animando)
        {
          SonidosMenu.Boton();

          string usuario = panelNuevoUsuario.InputNombreUsuario.Texto;
          string password = panelNuevoUsuario.InputPassword.Texto;
          string passwordRepetida = panelNuevoUsuario.InputPasswordRepetido.Texto;
          bool condiciones = panelNuevoUsuario.InputCondiciones.Estado;

          // One combined test decides whether the form can be sent; the cascade below then reports
          // only the first failing rule, in the order name, password, match, conditions.
          if (usuario.Length < Config.nombreLongitudMinima || usuario.Length > Config.nombreLongitudMaxima
              || password.Length < Config.passwordLongitudMinima || password.Length > Config.passwordLongitudMaxima
              || passwordRepetida.Length < Config.passwordLongitudMinima || passwordRepetida.Length > Config.passwordLongitudMaxima
              || UsuarioLocal.ValidaNombreDeUsuario(usuario) != UsuarioLocal.ErrorNombreUsuario.NOMBRE_CORRECTO
              || UsuarioLocal.ValidaPassword(password) != UsuarioLocal.ErrorPassword.PASSWORD_CORRECTO
              || password != passwordRepetida || condiciones == false)
          {
            // Borramos el bocadillo activo
            if (bocadilloActivo != null)
            {
              // Destroying the old bubble before creating the next keeps at most one on screen.
              Destroy(bocadilloActivo.gameObject);
              bocadilloActivo = null;
            }

            // Mostramos un error
            if (usuario.Length == 0)
            {
              // An empty name gets its own message before the minimum length test.
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[0], "Debes introducir un nombre de usuario", Bocadillo.Tipo.ERROR);
            }
            else if (usuario.Length < Config.nombreLongitudMinima)
            {
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[0], "El nombre de usuario debe tener 4 caracteres como mínimo", Bocadillo.Tipo.ERROR);
            }
            else if (usuario.Length > Config.nombreLongitudMaxima)
            {
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[0], "El nombre de usuario debe tener un máximo de 12 caracteres", Bocadillo.Tipo.ERROR);
            }
            else if (UsuarioLocal.ValidaNombreDeUsuario(usuario) != UsuarioLocal.ErrorNombreUsuario.NOMBRE_CORRECTO)
            {
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[0], "El nombre de usuario no es valido", Bocadillo.Tipo.ERROR);
            }
            else if (password.Length == 0 || passwordRepetida.Length == 0)
            {
              // Both password fields are tested together, so the bubble points at
              // puntosBocadillo[1] whichever of them is wrong.
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[1], "Debes introducir una contraseña", Bocadillo.Tipo.ERROR);
            }
            else if (password.Length < Config.passwordLongitudMinima || passwordRepetida.Length < Config.passwordLongitudMinima)
            {
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[1], "La contraseña debe tener 6 caracteres como mínimo", Bocadillo.Tipo.ERROR);
            }
            else if (password.Length > Config.passwordLongitudMaxima || passwordRepetida.Length > Config.passwordLongitudMaxima)
            {
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[1], "La contraseña debe tener un máximo de 12 caracteres", Bocadillo.Tipo.ERROR);
            }
            else if (UsuarioLocal.ValidaPassword(password) != UsuarioLocal.ErrorPassword.PASSWORD_CORRECTO)
            {
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[1], "La contraseña no es valida", Bocadillo.Tipo.ERROR);
            }
            else if (password != passwordRepetida)
            {
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[1], "Las contraseñas no son iguales", Bocadillo.Tipo.ERROR);
            }
            else if (condiciones == false)
            {
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[5], "Debes aceptar las condiciones de privacidad", Bocadillo.Tipo.ERROR);
            }
            
            return;
          }

          // Damos paso a la espera
          Espera.MuestraEspera();

          // Comprobamos si es el registro de un invitado
          if (registroInvitado)
          {
            // The password sent for the guest account is rebuilt from the stored user name from
            // index 49 on, hashed and cut to 8 characters the same way passwordCreada is built in
            // the guest flow; Substring throws if the name is shorter than 49 characters.
            string passwordInvitado = Seguridad.HasheaCadena(UsuarioLocal.Usuario.NombreUsuario.Substring(49)).Substring(1, 8);

            // The chosen password goes through HasheaCadenaSalt before it is sent.
            Online.RegistraInvitado(UsuarioLocal.Usuario.IdUsuario, usuario, passwordInvitado, Seguridad.HasheaCadenaSalt(password), (estado) =>
            {
              // Espera gets the result at once, while the outcome shown to the user is deferred
              // into Espera.OnOcultaEspera.
              Espera.CompletadoResultadoEspera = (estado == Online.RegistraInvitadoStatus.CORRECTO);

              Espera.OnOcultaEspera = () =>
              {
                if (estado == Online.RegistraInvitadoStatus.INCORRECTO)
                {
                  if (callbackError != null)
                  {
                    callbackError(Online.RegistraInvitadoMensaje);
                  }
                }
                else if (estado == Online.RegistraInvitadoStatus.TIMEOUT)
                {
                  if (callbackError != null)
                  {
                    callbackError("Ocurrió un error al intentar conectar con nuestros servidores" + "\n\n" + "Vuelve a intentarlo en unos minutos");
                  }
                }
                else if (estado == Online.RegistraInvitadoStatus.CORRECTO)
                {
                  // Success turns the local user from anonymous into a logged-in named account
                  // before raising REGISTRADO.
                  UsuarioLocal.Usuario.EsAnonimo = false;
                  UsuarioLocal.Usuario.Logueado = true;

                  UsuarioLocal.Usuario.NombreUsuario = usuario;

                  callbackError = null;

                  if (callbackAccion != null)
                  {
                    callbackAccion(Accion.REGISTRADO);
                  }
                }
              };
            });
          }
          // Es un nuevo usuario
          else
          {
            // A brand-new account: RegistraUsuario receives the name and the salted hash of the
            // password.
            Online.RegistraUsuario(usuario, Seguridad.HasheaCadenaSalt(password), (estado) =>
            {
              Espera.CompletadoResultadoEspera = (estado == Online.RegistraUsuarioStatus.CORRECTO);

              Espera.OnOcultaEspera = () =>
              {
                if (estado == Online.RegistraUsuarioStatus.INCORRECTO)
                {
                  if (callbackError != null)
                  {
                    callbackError(Online.RegistraUsuarioMensaje);
                  }
                }
                else if (estado == Online.RegistraUsuarioStatus.TIMEOUT)
                {
                  if (callbackError != null)
                  {
                    callbackError("Ocurrió un error al intentar conectar con nuestros servidores" + "\n\n" + "Vuelve a intentarlo en unos minutos");
                  }
                }
                else if (estado == Online.RegistraUsuarioStatus.CORRECTO)
                {
                  // Inside OnOcultaEspera the new account's data are fetched and a random avatar
                  // assigned; a failed fetch shows the connection message instead of raising
                  // REGISTRADO.
                  Online.UsuarioDatos(UsuarioLocal.Usuario.IdUsuario, (estadoUsuario) => {
                    if (estadoUsuario == Online.UsuarioDatosStatus.CORRECTO)
                    {
                      int[] caracteristicasAvatar = new int[7];
                      for (int i = 0; i < caracteristicasAvatar.Length; i++)
                      {
                        caracteristicasAvatar[i] = UnityEngine.Random.Range(1, Core.CaracteristicasDisponibles[i] + 1);
                      }
      
                      UsuarioLocal.Usuario.CaracteristicasAvatar = caracteristicasAvatar;

                      callbackError = null;

                      if (callbackAccion != null)
                      {
                        callbackAccion(Accion.REGISTRADO);
                      }
                    }
                    else if (callbackError != null)
                    {
                      callbackError("Ocurrió un error al intentar conectar con nuestros servidores" + "\n\n" + "Vuelve a intentarlo en unos minutos");
                    }
                  });
                }
              };
            });
          }

        }
      };

      panelExistente.Accion = () =>
      {
        if (!animando)
        {
          SonidosMenu.Boton();

          string usuario = panelExistente.InputNombreUsuario.Texto;
          string password = panelExistente.InputPassword.Texto;

          if (usuario.Length < Config.nombreLongitudMinima || usuario.Length > Config.nombreLongitudMaxima
              || password.Length < Config.passwordLongitudMinima || password.Length > Config.passwordLongitudMaxima
              || UsuarioLocal.ValidaNombreDeUsuario(usuario) != UsuarioLocal.ErrorNombreUsuario.NOMBRE_CORRECTO
              || UsuarioLocal.ValidaPassword(password) != UsuarioLocal.ErrorPassword.PASSWORD_CORRECTO)
          {

            // Borramos el bocadillo activo
            if (bocadilloActivo != null)
            {
              Destroy(bocadilloActivo.gameObject);
              bocadilloActivo = null;
            }

            // Mostramos un error
            if (usuario.Length < Config.nombreLongitudMinima || usuario.Length > Config.nombreLongitudMaxima)
            {
              // Login errors point at puntosBocadillo[3] for the name and [4] for the password,
              // with wrong length and invalid content reported separately.
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[3], "Debes introducir tu nombre de usuario valido", Bocadillo.Tipo.ERROR);
            }
            else if (UsuarioLocal.ValidaNombreDeUsuario(usuario) != UsuarioLocal.ErrorNombreUsuario.NOMBRE_CORRECTO)
            {
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[3], "El nombre de usuario no es valido", Bocadillo.Tipo.ERROR);
            }
            else if (password.Length < Config.passwordLongitudMinima || password.Length > Config.passwordLongitudMaxima)
            {
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[4], "Debes introducir tu contraseña valida", Bocadillo.Tipo.ERROR);
            }
            else if (UsuarioLocal.ValidaPassword(password) != UsuarioLocal.ErrorPassword.PASSWORD_CORRECTO)
            {
              bocadilloActivo = Bocadillo.Crea(puntosBocadillo[4], "La contraseña no es valida", Bocadillo.Tipo.ERROR);
            }
            
            return;
          }

          // Damos paso a la espera
          Espera.MuestraEspera();

          // Realizamos llamada a web
          Online.LoginUsuario(usuario, Seguridad.HasheaCadenaSalt(password), (estado) =>
          {
            // ERROR and INCORRECTO both show the server's LoginUsuarioMensaje; TIMEOUT shows the
            // fixed connection message.
            if (estado == Online.LoginUsuarioStatus.ERROR || estado == Online.LoginUsuarioStatus.INCORRECTO)
            {
              Espera.CompletadoResultadoEspera = false;

              Espera.OnOcultaEspera = () =>
              {
                if (callbackError != null)
                {
                  callbackError(Online.LoginUsuarioMensaje);
                }
              };
            }
            else if (estado == Online.LoginUsuarioStatus.TIMEOUT)
            {
              Espera.CompletadoResultadoEspera = false;

              Espera.OnOcultaEspera = () =>
              {
                if (callbackError != null)
                {
                  callbackError("Ocurrió un error al intentar conectar con nuestros servidores" + "\n\n" + "Vuelve a intentarlo en unos minutos");
                }
              };
            }
            else if (estado == Online.LoginUsuarioStatus.CORRECTO)
            {
              // On success Espera is given its result only after UsuarioDatos answers, and
              // LOGUEADO is raised straight away rather than from OnOcultaEspera.
              Online.UsuarioDatos(UsuarioLocal.Usuario.IdUsuario, (estadoUsuario) => {
                if (estadoUsuario == Online.UsuarioDatosStatus.CORRECTO)
                {
                  Espera.CompletadoResultadoEspera = true;

                  callbackError = null;

                  if (callbackAccion != null)
                  {
                    callbackAccion(Accion.LOGUEADO);
                  }
                }
                else
                {
                  Espera.CompletadoResultadoEspera = false;

                  Espera.OnOcultaEspera = () =>
                  {
                    if (callbackError != null)
                    {
                      callbackError("Ocurrió un error al intentar conectar con nuestros servidores" + "\n\n" + "Vuelve a intentarlo en unos minutos");
                    }
                  };
                }
              });
            }
          });

        }
      };

      panelExistente.Recuperar = () =>
      {
        if (!animando)
        {
          // Only logs and forwards to callbackRecuperar; no request is made here.
          Debug.Log("Recuperar contraseña");

          if (callbackRecuperar != null)
          {
            callbackRecuperar();
          }
        }
      };

    }

    /// <summary>
    /// Same guest logic as the guest panel click but without Espera or callbackAccion: the result
    /// arrives as true or false through callback, and a null callback is skipped.
    /// </summary>
    public void Invitado(Action<bool> callback)
    {
      if (UsuarioLocal.Usuario.IdUsuario != -1 && UsuarioLocal.Usuario.EsAnonimo)
      {
        Online.UsuarioDatos(UsuarioLocal.Usuario.IdUsuario, (estadoUsuario) =>
        {
          if (estadoUsuario == Online.UsuarioDatosStatus.CORRECTO)
          {
            if (callback != null)
            {
              callback(true);
            }
          }
          else
          {
            if (callback != null)
            {
              callback(false);
            }
          }
        });
      }
      else
      {
        string nombre = Seguridad.HasheaCadena(UnityEngine.Random.value.ToString()).Substring(1, 15);
        string timeStamp = Seguridad.HasheaCadena(Core.UnixTime.ToString()) + "_" + nombre;
        string passwordCreada = Seguridad.HasheaCadena(nombre).Substring(1, 8);

        Online.RegistraUsuario("anonimo_" + (timeStamp), passwordCreada, (resultado) =>
        {
          if (resultado == Online.RegistraUsuarioStatus.CORRECTO)
          {
            UsuarioLocal.Usuario.EsAnonimo = true;

            Online.UsuarioDatos(UsuarioLocal.Usuario.IdUsuario, (estadoUsuario) =>
            {
              if (estadoUsuario == Online.UsuarioDatosStatus.CORRECTO)
              {
                int[] caracteristicasAvatar = new int[7];
                for (int i = 0; i < caracteristicasAvatar.Length; i++)
                {
                  caracteristicasAvatar[i] = UnityEngine.Random.Range(1, Core.CaracteristicasDisponibles[i] + 1);
                }

                UsuarioLocal.Usuario.CaracteristicasAvatar = caracteristicasAvatar;

                if (callback != null)
                {
                  callback(true);
                }
              }
              else
              {
                if (callback != null)
                {
                  callback(false);
                }
              }
            });
          }
          else
          {
            if (callback != null)
            {
              callback(false);
            }
          }
        });
      }
    }

    /// <summary>
    /// Shorthand for an animated change with a completion callback.
    /// </summary>
    private void CambiaEstado(Estado destino, Action callback)
    {
      CambiaEstado(destino, false, callback);
    }

    /// <summary>
    /// Clears the bubble, decides which panels exist, captures start positions, folds or unfolds
    /// panel contents and computes y targets, then applies them at once when directo is true or
    /// tweens them.
    /// </summary>
    private void CambiaEstado(Estado destino, bool directo = false, Action callback = null)
    {
      // Borramos el bocadillo activo
      if (bocadilloActivo != null)
      {
        Destroy(bocadilloActivo.gameObject);
        bocadilloActivo = null;
      }

      estadoDestino = destino;

      if (estadoDestino == Estado.REGISTRO_INVITADO)
      {
        panelExistente.gameObject.SetActive(false);
        panelInvitado.gameObject.SetActive(false);
        // Guest registration forces the registration panel open through Desplegado rather than
        // Muestra, with the login and guest panels disabled.
        panelNuevoUsuario.Desplegado = true;
        panelNuevoUsuario.ModoInvitado = true;
        registroInvitado = true;
      }
      else
      {
        panelExistente.gameObject.SetActive(true);
        panelInvitado.gameObject.SetActive(true);
        // Desplegado and ModoInvitado are reset only when starting from OCULTO; any other change
        // keeps the panel's current values.
        if (estado == Estado.OCULTO)
        {
          panelNuevoUsuario.Desplegado = false;
          panelNuevoUsuario.ModoInvitado = false;
        }
        registroInvitado = false;
      }

      // Replaces any pending completion callback from an earlier change.
      callbackCambiado = callback;

      // Starting from the panels' current y lets a change begun mid-tween continue from where the
      // panels are.
      posicionNuevo = panelNuevoUsuarioRect.anchoredPosition.y;
      posicionEntrar = panelExistenteRect.anchoredPosition.y;
      posicionInvitado = panelInvitadoRect.anchoredPosition.y;

      // Panels the destination does not use are folded and the one it needs is unfolded; panels
      // already in the right state are left alone.
      if (destino != Estado.LOGIN && panelExistente.Desplegado)
      {
        panelExistente.Oculta();
      }
      if (destino != Estado.REGISTRO && destino != Estado.REGISTRO_INVITADO && panelNuevoUsuario.Desplegado)
      {
        panelNuevoUsuario.Oculta();
      }

      if (destino == Estado.LOGIN && !panelExistente.Desplegado)
      {
        panelExistente.Muestra();
      }
      if (destino == Estado.REGISTRO && !panelNuevoUsuario.Desplegado)
      {
        panelNuevoUsuario.Muestra();
      }

      // Base targets for CERRADO and REGISTRO_INVITADO are new-user 90, login 0, guest -90;
      // REGISTRO gives 240, -150, -240, LOGIN gives 190, 100, -215, and OCULTO adds 600 to each
      // for 690, 600, 510.
      destinoNuevo = (80f + 10f);
      destinoEntrar = +(-80f + 80f);
      destinoInvitado = -90f;

      if (estadoDestino == Estado.REGISTRO)
      {
        destinoNuevo += +150f;
        destinoEntrar += -150f;
        destinoInvitado += -150;
      }
      else if (estadoDestino == Estado.LOGIN)
      {
        destinoNuevo += +100f;
        destinoEntrar += 80f + 20f;
        destinoInvitado += -125f;
      }
      else if (estadoDestino == Estado.OCULTO)
      {
        destinoNuevo += +600f;
        destinoEntrar += 600f;
        destinoInvitado += +600;
      }

      iTween.EaseType tween = Config.easeEntradaAnimacion;
      // Appearing from OCULTO uses a bounce ease and twice the configured duration.
      if (estado == Estado.OCULTO)
      {
        tween = iTween.EaseType.easeOutBounce;
      }
      float duracion = Config.tiempoEntradaAnimaciones;
      if (estado == Estado.OCULTO)
      {
        duracion = Config.tiempoEntradaAnimaciones * 2f;
      }

      if (directo)
      {
        // Instant path: applies the final positions and commits estado, but does not call
        // callbackCambiado.
        CambiaEstadoUpdate(1f);
        estado = estadoDestino;
        animando = false;
      }
      else
      {
        // iTween feeds eased values from 0 to 1 to CambiaEstadoUpdate and then calls
        // CambiaEstadoComplete, both found by name, so renaming them stops the animation;
        // ignoretimescale keeps it running when the time scale is zero.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", duracion,
            "ignoretimescale", true,
            "easetype", tween,
            "onupdate", "CambiaEstadoUpdate",
            "oncomplete", "CambiaEstadoComplete"));
      }
    }

    /// <summary>
    /// Moves each panel's y linearly from its captured start to its target and keeps x; e.g. from
    /// 90 to 240 at paso 0.5 gives 90 + 150 × 0.5 = 165.
    /// </summary>
    private void CambiaEstadoUpdate(float paso)
    {
      panelNuevoUsuarioRect.anchoredPosition = new Vector2(panelNuevoUsuarioRect.anchoredPosition.x, posicionNuevo + (destinoNuevo - posicionNuevo) * paso);
      panelExistenteRect.anchoredPosition = new Vector2(panelExistenteRect.anchoredPosition.x, posicionEntrar + (destinoEntrar - posicionEntrar) * paso);
      panelInvitadoRect.anchoredPosition = new Vector2(panelInvitadoRect.anchoredPosition.x, posicionInvitado + (destinoInvitado - posicionInvitado) * paso);
    }

    /// <summary>
    /// Commits the destination and re-enables input before running the completion callback, so the
    /// callback sees the new estado.
    /// </summary>
    private void CambiaEstadoComplete()
    {
      estado = estadoDestino;
      animando = false;

      if (callbackCambiado != null)
      {
        callbackCambiado();
      }
    }

    public void Muestra()
    {
      Muestra(null);
    }

    /// <summary>
    /// Clears both forms and the conditions toggle, then animates to CERRADO, or to
    /// REGISTRO_INVITADO when modoRegistro is true; callback is read from callbackMostrado when the
    /// tween ends, so a later call replaces it.
    /// </summary>
    public void Muestra(Action callback, bool modoRegistro = false)
    {
      panelExistente.InputNombreUsuario.Texto = string.Empty;
      panelExistente.InputPassword.Texto = string.Empty;

      panelNuevoUsuario.InputNombreUsuario.Texto = string.Empty;
      panelNuevoUsuario.InputPassword.Texto = string.Empty;
      panelNuevoUsuario.InputPasswordRepetido.Texto = string.Empty;
      panelNuevoUsuario.InputCondiciones.Estado = false;

      callbackMostrado = callback;

      if (modoRegistro)
      {
        CambiaEstado(Estado.REGISTRO_INVITADO, () =>
        {
          if (callbackMostrado != null)
          {
              callbackMostrado();
          }
        });
      }
      else
      {
        CambiaEstado(Estado.CERRADO, () =>
        {
          if (callbackMostrado != null)
          {
              callbackMostrado();
          }
        });
      }
    }

    public void Oculta()
    {
      Oculta(null);
    }

    /// <summary>
    /// Animates every panel to the OCULTO layout and runs callback, through callbackOcultado, when
    /// that finishes.
    /// </summary>
    public void Oculta(Action callback)
    {
      callbackOcultado = callback;

      CambiaEstado(Estado.OCULTO, () =>
      {
        if (callbackOcultado != null)
        {
          callbackOcultado();
        }
      });
    }

    /// <summary>
    /// Write-only setters for the owner; a null value makes the matching notification be skipped.
    /// </summary>
    public Action<Accion> CallbackAccion { set { callbackAccion = value; } }
    public Action<string> CallbackError { set { callbackError = value; } }
    public Action CallbackCerrar { set { callbackCerrar = value; } }
    public Action CallbackRecuperar { set { callbackRecuperar = value; } }
  }

}
