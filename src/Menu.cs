/*
 * Drives the front-end menu as a state machine in which PonModo moves between screens and
 * modoActual records which screen currently owns input. Awake caches every panel under the menu
 * canvas. Start builds the Android game table, wires the fixed panel callbacks and runs Inicia,
 * which asks the server for its status and checks the stored login to pick the first screen.
 * Transitions are animated and asynchronous, so each one sets the shared animando flag and
 * normally updates modoActual only in the show or hide completion callback. Matches, purchases,
 * avatar editing and daily rewards all run through PonModo branches that reassign panel callbacks
 * every time they open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CyvaRex.SportsParty
{
	public class Menu : MonoBehaviour
	{
		/// <summary>
		/// Screen states for this menu. A value is either a target passed to PonModo or a value of
		/// modoActual. NINGUNO, CARGANDO, JUGANDO, AJUSTA_COCHE, RECUPERAR_CONTRASENA and AVISO
		/// have no PonModo case and are only assigned to modoActual, so passing one of them to
		/// PonModo just logs a warning. This nested enum is named Modo, so inside this class the
		/// namespace-level Modo used for game variants has to be written with its full namespace.
		/// </summary>
		public enum Modo
		{
			NINGUNO,
			INICIANDO,
			PANTALLA_ENTRADA,
			PANTALLA_REGISTRO,
			ISLA_SPORTS_PARTY,
			ISLA_SPORTS_CLASSIC,
			FICHA_JUEGO,
			CARGANDO,
			JUGANDO,
			ANADIR_MONEDAS,
			ANADIR_ENERGIA,
			EDITAR_AVATAR,
			AJUSTA_COCHE,
			AJUSTES,
			RECUPERAR_CONTRASENA,
			AVISO,
			SALIR,
		};

		private Transform canvasMenu;
		
		private Espera espera;
		private Aviso aviso;
		private PantallaAjustes pantallaAjustes;
		private IslaSportsParty islaSportsParty;
		private IslaSportsClassic islaSportsClassic;
		private PantallaCarga pantallaCarga;
		private PantallaResultado pantallaResultado;
		private Banderola banderola;
		private CambioIslas cambioIslas;
		private FondoNegro fondoNegroGeneral;
		private PantallaEntrada pantallaEntrada;
		private BarrasSuperiores barrasSuperiores;
		private AnadirMonedas anadirMonedas;
		private AnadirEnergia anadirEnergia;
		private AvatarUsuario avatarUsuario;
		private EditorDatosUsuario editorDatosUsuario;
		private FichaJuego fichaJuego;
		private EditorCoche editorCoche;
		private PantallaValorar pantallaValorar;
		private RetoDiario retoDiario;
		private RecuperarPassword recuperarPassword;
		private PantallaComandos pantallaComandos;
		private PantallaSalir pantallaSalir;

		/// <summary>
		/// Screen that currently owns input. Transitions read it to choose a branch and normally
		/// set it only when their animation finishes. While an animation runs, it still holds the
		/// screen being left.
		/// </summary>
		private Modo modoActual  = Modo.NINGUNO;
		/// <summary>
		/// Screen saved when settings open. It is restored when settings close, either by their
		/// close button or by Escape in Update.
		/// </summary>
		private Modo ultimoModo  = Modo.NINGUNO;
		/// <summary>
		/// Island that the open game card came from. It is set only when a card opens from an
		/// island, and Escape in Update reads it to go back.
		/// </summary>
		private Modo modoIslaActual = Modo.NINGUNO;
		
		/// <summary>
		/// Transition lock, set while a show/hide animation or a server round trip is in progress.
		/// Nearly every handler checks it and does nothing while it is set, so a second tap cannot
		/// start an overlapping transition. Every path that sets it, including error notices, has
		/// to clear it again, or the menu stops responding to input.
		/// </summary>
		private bool animando = false;

		/// <summary>
		/// Caches the canvas children's components by their exact child names. Transform.Find
		/// returns null when no child has that name. Renaming or removing a child in the scene
		/// therefore makes the matching line throw when GetComponent is called.
		/// </summary>
		void Awake()
		{
			this.canvasMenu = this.transform.Find("Canvas Menu").transform;

			this.espera				= this.canvasMenu.Find("Espera").GetComponent<Espera>();
			this.aviso				= this.canvasMenu.Find("Aviso").GetComponent<Aviso>();
			this.pantallaAjustes	= this.canvasMenu.Find("Ajustes").GetComponent<PantallaAjustes>();
			this.pantallaResultado	= this.canvasMenu.Find("Pantalla Resultado").GetComponent<PantallaResultado>();
			this.islaSportsParty    = this.canvasMenu.Find("Isla Sports Party").GetComponent<IslaSportsParty>();
			this.islaSportsClassic	= this.canvasMenu.Find("Isla Sports Classic").GetComponent<IslaSportsClassic>();
			this.banderola			= this.canvasMenu.Find("Banderola").GetComponent<Banderola>();
			this.cambioIslas		= this.canvasMenu.Find("Cambio de Islas").GetComponent<CambioIslas>();
			this.fondoNegroGeneral	= this.canvasMenu.Find("Fondo Negro").GetComponent<FondoNegro>();
			this.pantallaEntrada	= this.canvasMenu.Find("Pantalla Entrada").GetComponent<PantallaEntrada>();
			this.barrasSuperiores	= this.canvasMenu.Find("Barras Superiores").GetComponent<BarrasSuperiores>();
			this.anadirMonedas		= this.canvasMenu.Find("Anadir Monedas").GetComponent<AnadirMonedas>();
			this.anadirEnergia		= this.canvasMenu.Find("Anadir Energia").GetComponent<AnadirEnergia>();
			this.avatarUsuario		= this.canvasMenu.Find("Avatar Usuario").GetComponent<AvatarUsuario>();
			this.editorDatosUsuario	= this.canvasMenu.Find("Editor Datos Usuario").GetComponent<EditorDatosUsuario>();
			this.fichaJuego			= this.canvasMenu.Find("Ficha Juego").GetComponent<FichaJuego>();
			this.editorCoche		= this.canvasMenu.Find("Editor Coche").GetComponent<EditorCoche>();
			this.pantallaCarga		= this.canvasMenu.Find("Pantalla Carga").GetComponent<PantallaCarga>();
			this.pantallaValorar	= this.canvasMenu.Find("Pantalla Valorar").GetComponent<PantallaValorar>();
			this.retoDiario 		= this.canvasMenu.Find("Reto Diario").GetComponent<RetoDiario>();
			this.recuperarPassword	= this.canvasMenu.Find("Recuperar Password").GetComponent<RecuperarPassword>();
			this.pantallaComandos	= this.canvasMenu.Find("Pantalla Comandos").GetComponent<PantallaComandos>();
			this.pantallaSalir		= this.canvasMenu.Find("Pantalla Salir").GetComponent<PantallaSalir>();

			// Starting from NINGUNO is what lets the first PonModo call from Inicia take the
			// startup branches that test for NINGUNO.
			this.modoActual = Modo.NINGUNO;

			this.animando = false;
		}
		
		/// <summary>
		/// Runs after every Awake, so all panel references already exist. It prepares the Android
		/// game table, wires the fixed callbacks and then enters the first screen. On WebGL, the
		/// entry waits for Core.AccesoDirecto to answer first.
		/// </summary>
		void Start()
		{
			// Passing true to GetComponentsInChildren also returns components on inactive
			// children, so games under a hidden island are included.
			DatosJuego[] misJuegos = islaSportsClassic.transform.GetComponentsInChildren<DatosJuego>(true);

			Dictionary<string,bool> nuevoJuegosDisponibles = new Dictionary<string, bool>();
			
			foreach(DatosJuego datosJuego in misJuegos)
			{
				// Only games flagged juegoMobile get an entry, keyed by their Android bundle id
				// and starting at false. Dictionary.Add throws if two such games share a bundle
				// id.
				if(datosJuego.juegoMobile)
				{
					nuevoJuegosDisponibles.Add(datosJuego.bundleIdAndroid,
					                           false);
				}
			}
			AndroidUtils.CompruebaJuegos();
            AndroidUtils.juegosDisponibles = nuevoJuegosDisponibles;
			AndroidUtils.CompruebaJuegos();
						
			ConfiguraPantallas();
			ConfiguraAcciones();

			// On WebGL, Inicia runs from the AccesoDirecto callback. Its bool argument is ignored,
			// so Inicia runs whatever the callback reports, but only once it fires.
			if(Config.plataforma == Config.Plataforma.WEB_GL)
			{
				Core.AccesoDirecto(delegate(bool presente)
				{
					this.Inicia();
				});
			}
			else
			{
				this.Inicia();
			}
		}
		
		/// <summary>
		/// Escape acts as the back key and is ignored while a transition runs. The three checks are
		/// separate ifs, not else-ifs. PonModo(AJUSTES) sets modoActual only in the settings
		/// Muestra callback, so the settings check below sees the new mode only after that callback
		/// has run.
		/// </summary>
		void Update()
		{
			if(Input.GetKeyDown(KeyCode.Escape) && !this.animando)
			{
				// Time.timeScale must be exactly 1, so Escape does not open settings while the
				// game has time slowed or stopped.
				if(this.modoActual == Modo.JUGANDO && Time.timeScale == 1.0f)
				{
					this.PonModo(Modo.AJUSTES);
				}

				// Closing the card returns to modoIslaActual, the island the card was opened from.
				// Example: a card opened from the classic island sets modoActual back to
				// ISLA_SPORTS_CLASSIC when its hide ends.
				if(this.modoActual == Modo.FICHA_JUEGO)
				{
					this.animando = true;

					SonidosMenu.PopupCerrar();

					this.fichaJuego.Oculta(delegate()
					{
						this.animando = false;

						this.modoActual = this.modoIslaActual;
					});
				}

				// Mirrors the settings close button that PonModo(AJUSTES) wires up. It restores
				// ultimoModo and, when a pause handler is registered, calls it with false.
				if(this.modoActual == Modo.AJUSTES)
				{
					this.animando = true;

					this.pantallaAjustes.Oculta(delegate()
					{
						this.modoActual = this.ultimoModo;

						this.animando = false;

						if(Core.OnPausa != null)
						{
							Core.OnPausa(false);
						}
					});
				}
			}
		}
		
		/// <summary>
		/// Debug overlay, drawn only when Config.debugEnabled is set. Each label is drawn twice:
		/// first in black one pixel right and down, then in colour on top, which gives the text a
		/// shadow. The buttons change PlayerPrefs and the user notices at once, with no
		/// confirmation.
		/// </summary>
		void OnGUI()
		{
			if(Config.debugEnabled)
			{
				GUI.color = Color.black;
				GUI.Label(new Rect(21,
				                   41,
				                   290,
				                   20),
				          "Modo : " + this.modoActual.ToString());
				
				GUI.color = Color.red;
				GUI.Label(new Rect(20,
				                   40,
				                   290,
				                   20),
				          "Modo : " + this.modoActual.ToString());

				GUI.color = Color.black;
				GUI.Label(new Rect(21,
				                   61,
				                   400,
				                   20),
				          "Plataforma : " + Config.plataforma.ToString());
				
				GUI.color = Color.green;
				GUI.Label(new Rect(20,
				                   60,
				                   400,
				                   20),
				          "Plataforma : " + Config.plataforma.ToString());

                GUI.color = Color.yellow;
                if(GUI.Button(new Rect(20,
                                       90,
                                       300,
                                       30),
                              "RESETEA DESBLOQUEOS COCHES CR"))
                {
                    // Overwrites the cr_desbloqueos preference with a fixed string. Its contents
                    // are not interpreted in this class.
                    PlayerPrefs.SetString("cr_desbloqueos", "cr1,0,1,0,0,0,0|cr2,0,0,0,0,0,0|cr3,0,0,0,0,0,0");
                }

                if(GUI.Button(new Rect(20,
                                       130,
                                       300,
                                       30),
                              "RESETEA PREFERENCIAS"))
                {
                    // Deletes every PlayerPrefs key, not only the ones this menu writes.
                    PlayerPrefs.DeleteAll();
                }

                if(GUI.Button(new Rect(20,
                                       170,
                                       300,
                                       30),
                              "RESETEA AVISOS"))
                {
                    AvisosUsuario.ResetAvisos();
                }

				GUI.color = Color.white;
				if(GUI.Button(new Rect(20,
				                       290,
				                       145,
				                       30),
				              "CTA SPORTS PARTY"))
				{
					// Calls the Sports Party island's CTA with the key sp.
					this.islaSportsParty.CTA("sp");
				}
			}
		}

		/// <summary>
		/// Only hides the loading screen. It is made visible again just before a game loads.
		/// </summary>
		private void ConfiguraPantallas()
		{
			pantallaCarga.Visible = false;
		}

		/// <summary>
		/// Wires the callbacks that stay fixed for the menu's lifetime. Callbacks that depend on
		/// the current screen are assigned inside PonModo instead. Each handler here only forwards
		/// to PonModo, which applies its own animando and modoActual checks.
		/// </summary>
		private void ConfiguraAcciones()
		{
			this.pantallaAjustes.OnClickBoton = delegate()
			{
				this.PonModo(Modo.AJUSTES);
			};

			// Each island button maps to the PonModo case for its island. That case acts only when
			// the other island is current.
			this.cambioIslas.ClickBoton = delegate(CambioIslas.Isla islaDestino)
			{
				SonidosMenu.Boton();

				if(islaDestino == CambioIslas.Isla.SPORTS_CLASSIC)
				{
					this.PonModo(Modo.ISLA_SPORTS_CLASSIC);
				}

				if(islaDestino == CambioIslas.Isla.SPORTS_PARTY)
				{
					this.PonModo(Modo.ISLA_SPORTS_PARTY);
				}
			};

			// The coin shop opens only online; offline, the top bar shows its own notice instead.
			// The energy button below opens in both cases, because ANADIR_ENERGIA has an offline
			// path.
			this.barrasSuperiores.OnBotonMonedas = delegate()
			{
				if(!UsuarioLocal.Usuario.ModoOffline)
				{
					this.PonModo(Modo.ANADIR_MONEDAS);
				}
				else
				{
					this.barrasSuperiores.AvisoOfflineMonedas();
				}
			};

			this.barrasSuperiores.OnBotonEnergia = delegate()
			{
				this.PonModo(Modo.ANADIR_ENERGIA);
			};

			// Arms the email-for-coins hook before opening the avatar editor.
			// esperandoMailParaMonedas tells the editor's save callback, built in
			// PonModo(EDITAR_AVATAR), to call Core.EmailRellenado with whether the user now has an
			// email. The hook redeems Core.esperandoMailParaMonedasCod only when three things
			// hold: that value is true, the code is non-empty and the reward is non-zero. It then
			// adds the redeemed coins and sets the email achievement's estado to 99.
			this.avatarUsuario.OnEditar = delegate()
			{
				Core.esperandoMailParaMonedas = true;
				
				Core.EmailRellenado = delegate(bool resultado)
				{
					if(resultado &&
					   Core.esperandoMailParaMonedasCod != string.Empty &&
					   Core.esperandoMailParaMonedasRecompensa != 0)
					{
						Online.Redimir(UsuarioLocal.Usuario.IdUsuario,
						               Core.esperandoMailParaMonedasCod,
						               delegate(Online.RedimirStatus resultadoMail,
						int recompensaMail)
						               {
							// A wait indicator is opened here, inside the redeem callback, and
							// closed with the outcome right below.
							Espera.MuestraEspera(true);
							
							if(resultadoMail == Online.RedimirStatus.CORRECTO)
							{
								UsuarioLocal.Usuario.Monedas = UsuarioLocal.Usuario.Monedas +
									recompensaMail;
								
								// 99 is the estado this class writes once a reward has been paid.
								// CompruebaAccesoDiario acts only on estado 1.
								UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_INTRODUCIR_EMAIL].estado = 99;
								
								Core.OnCambioMonedas();
								
								Espera.CompletadoResultadoEspera = true;
							}
							else
							{
								Espera.CompletadoResultadoEspera = false;
							}
						});
					}
				};
				
				this.PonModo(Modo.EDITAR_AVATAR);
			};

			this.avatarUsuario.OnRegistrar = delegate()
			{
				this.PonModo(Modo.PANTALLA_REGISTRO);
			};

			// Log out. A logged-in user also loses all PlayerPrefs, while a guest keeps them. Both
			// return to the entrance screen with the cartela flags reset; those flags gate the
			// video shown before a match. A user who is neither stays on the current screen, but
			// notices are reset for everyone.
			this.avatarUsuario.OnSalir = delegate()
			{
				if(UsuarioLocal.Usuario.Logueado)
				{
					PlayerPrefs.DeleteAll();

					UsuarioLocal.Usuario.CartelaMostrada = false;
					UsuarioLocal.Usuario.CartelaMostrando = false;

					this.PonModo(Modo.PANTALLA_ENTRADA);
				}
				if(UsuarioLocal.Usuario.EsAnonimo)
				{
					UsuarioLocal.Usuario.CartelaMostrada = false;
					UsuarioLocal.Usuario.CartelaMostrando = false;

					this.PonModo(Modo.PANTALLA_ENTRADA);
				}
				
				AvisosUsuario.ResetAvisos();
			};

			// A game flag on either island opens its card only while that island is current and
			// idle. Clicks during the island curtain animation are therefore ignored.
			this.islaSportsParty.ClickJuego = delegate(Core.DefinicionJuego defJuego)
			{
				if(this.modoActual == Modo.ISLA_SPORTS_PARTY && !this.animando)
				{
					AnalyticsUtil.GoogleHitEvento("Click Bandera",
					                              defJuego.nombreJuego);
					this.PonModo(Modo.FICHA_JUEGO, defJuego);
				}
			};

			this.islaSportsClassic.ClickJuego = delegate(Core.DefinicionJuego defJuego)
			{
				if(this.modoActual == Modo.ISLA_SPORTS_CLASSIC && !this.animando)
				{
					AnalyticsUtil.GoogleHitEvento("Click Bandera",
					                              defJuego.nombreJuego);
					
					this.PonModo(Modo.FICHA_JUEGO, defJuego);
				}
			};
		}

		/// <summary>
		/// Chooses the first screen. Online with stored credentials for a non-guest account, it
		/// logs in and loads the user's data: success leads to the Sports Party island, and any
		/// failure or missing credentials lead to the entrance screen. Unless Core.accesoDirecto is
		/// set, the chosen PonModo call is placed in Espera.OnOcultaEspera and runs when the wait
		/// indicator closes with the reported outcome.
		/// </summary>
		private void Inicia()
		{
			Espera.MuestraEspera(true);
			
			Online.APIStatus(delegate(Online.APIStatusStatus estado)
			{
				if(estado == Online.APIStatusStatus.ONLINE)
				{
					UsuarioLocal.Usuario.ModoOffline = false;
					
					// Stored credentials count only when all four hold: the id is not -1, the
					// account is not a guest, and both name and password are non-empty.
					if(UsuarioLocal.Usuario.IdUsuario != -1 && 
					   !UsuarioLocal.Usuario.EsAnonimo &&
					   UsuarioLocal.Usuario.NombreUsuario != string.Empty &&
					   UsuarioLocal.Usuario.PasswordUsuario != string.Empty)
					{
						Online.LoginUsuario(UsuarioLocal.Usuario.NombreUsuario,
						                    UsuarioLocal.Usuario.PasswordUsuario,
						                    delegate(Online.LoginUsuarioStatus resultadoAuth)
						                    {
							if(resultadoAuth == Online.LoginUsuarioStatus.CORRECTO)
							{
								Online.UsuarioDatos(UsuarioLocal.Usuario.IdUsuario,
								                    delegate(Online.UsuarioDatosStatus resultadoLogin)
								                    {
									if(resultadoLogin == Online.UsuarioDatosStatus.CORRECTO)
									{
										UsuarioLocal.Usuario.Logueado = true;

										if(!Core.accesoDirecto)
										{
											Espera.OnOcultaEspera = delegate()
											{
												this.PonModo(Modo.ISLA_SPORTS_PARTY);
											};
											
											Espera.CompletadoResultadoEspera = true;
										}
										else
										{
											Espera.OnOcultaEspera = delegate()
											{
												this.PonModo(Modo.ISLA_SPORTS_PARTY);
											};
											
											Espera.CompletadoResultadoEspera = true;
										}
									}
									else
									{
										if(!Core.accesoDirecto)
										{
											Espera.OnOcultaEspera = delegate()
											{
												this.PonModo(Modo.PANTALLA_ENTRADA);
											};
											
											Espera.CompletadoResultadoEspera = true;
										}
										else
										{
											// With accesoDirecto, the entrance screen opens at
											// once and no outcome is reported to the wait
											// indicator.
											this.PonModo(Modo.PANTALLA_ENTRADA);
										}
									}
								});
							}
							else
							{
								if(!Core.accesoDirecto)
								{
									Espera.OnOcultaEspera = delegate()
									{
										this.PonModo(Modo.PANTALLA_ENTRADA);
									};
									
									Espera.CompletadoResultadoEspera = true;
								}
								else
								{
									this.PonModo(Modo.PANTALLA_ENTRADA);
								}
							}
						});
					}
					else
					{
						if(!Core.accesoDirecto)
						{
							Espera.OnOcultaEspera = delegate()
							{
								this.PonModo(Modo.PANTALLA_ENTRADA);
							};
							
							Espera.CompletadoResultadoEspera = true;
						}
						else
						{
							this.PonModo(Modo.PANTALLA_ENTRADA);
						}
					}
				}
				else
				{
					// Any status other than ONLINE puts the user in offline mode as neither logged
					// in nor guest. The wait then closes as failed, and its hide callback chooses
					// the next screen. ERROR and OFFLINE go straight to the island. TIMEOUT first
					// shows a busy-server notice and goes to the island once that notice has
					// hidden. Any other status leaves the menu where it is.
					UsuarioLocal.Usuario.Logueado = false;
					UsuarioLocal.Usuario.PrimeraVez = false;
					UsuarioLocal.Usuario.ModoOffline = true;
					UsuarioLocal.Usuario.EsAnonimo = false;
					
					Espera.OnOcultaEspera = delegate()
					{
						if(estado == Online.APIStatusStatus.ERROR ||
						   estado == Online.APIStatusStatus.OFFLINE)
						{
							this.PonModo(Modo.ISLA_SPORTS_PARTY);
						}
						else if(estado == Online.APIStatusStatus.TIMEOUT)
						{
							this.aviso.Muestra(600,
							                   180,
							                   "Parece que nuestros servidores estan saturados ahora mismo.\n\nVuelve a probar en unos minutos...");
							this.aviso.OnClick = delegate()
							{
								this.aviso.Oculta(delegate()
								{
									this.PonModo(Modo.ISLA_SPORTS_PARTY);
								});
							};
						}
					};

					Espera.CompletadoResultadoEspera = false;
				}
			});
		}

		/// <summary>
		/// Activates or deactivates the twelve menu panels that must not stay live during a match.
		/// The settings, loading, result, notice, exit, commands and classic-island panels are left
		/// as they are. It is called with true once the card has hidden for a match, and with false
		/// when the menu returns from one.
		/// </summary>
		private void ModoJuego(bool modoJuego)
		{
			islaSportsParty.gameObject.SetActive(!modoJuego);
			cambioIslas.gameObject.SetActive(!modoJuego);
			banderola.gameObject.SetActive(!modoJuego);
			fichaJuego.gameObject.SetActive(!modoJuego);
			barrasSuperiores.gameObject.SetActive(!modoJuego);
			avatarUsuario.gameObject.SetActive(!modoJuego);
			fondoNegroGeneral.gameObject.SetActive(!modoJuego);
			editorCoche.gameObject.SetActive(!modoJuego);
			editorDatosUsuario.gameObject.SetActive(!modoJuego);
			pantallaEntrada.gameObject.SetActive(!modoJuego);
			anadirEnergia.gameObject.SetActive(!modoJuego);
			anadirMonedas.gameObject.SetActive(!modoJuego);
		}

		/// <summary>
		/// Pays at most one consecutive-day reward per call. Days 1 to 5 are tested in order, and
		/// the first achievement with estado 1 is redeemed by sending its codigo to Online.Redimir.
		/// On success the reward sequence plays and estado becomes 99. On failure estado stays 1,
		/// so the next call retries the same day. Example: with day 1 at 99 and days 2 and 3 at 1,
		/// only day 2 is redeemed, and the panel shows day 2.
		/// </summary>
		private void CompruebaAccesoDiario()
		{
			if(UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_1].estado == 1)
			{
				Online.Redimir(UsuarioLocal.Usuario.IdUsuario,
				               UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_1].codigo,
				               delegate(Online.RedimirStatus resultado,
				         int recompensa)
				               {
					if(resultado == Online.RedimirStatus.CORRECTO)
					{
						StartCoroutine(this.RecompensaAccesoDiario(1,
						                                      recompensa));
						
						UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_1].estado = 99;
					}
				});
			}
			else if(UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_2].estado == 1)
			{
				Online.Redimir(UsuarioLocal.Usuario.IdUsuario,
				               UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_2].codigo,
				               delegate(Online.RedimirStatus resultado,
				         int recompensa)
				               {
					if(resultado == Online.RedimirStatus.CORRECTO)
					{
						StartCoroutine(this.RecompensaAccesoDiario(2,
						                                      recompensa));
						
						UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_2].estado = 99;
					}
				});
			}
			else if(UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_3].estado == 1)
			{
				Online.Redimir(UsuarioLocal.Usuario.IdUsuario,
				               UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_3].codigo,
				               delegate(Online.RedimirStatus resultado,
				         int recompensa)
				               {
					if(resultado == Online.RedimirStatus.CORRECTO)
					{
						StartCoroutine(this.RecompensaAccesoDiario(3,
						                                      recompensa));
						
						UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_3].estado = 99;
					}
				});
			}
			else if(UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_4].estado == 1)
			{
				Online.Redimir(UsuarioLocal.Usuario.IdUsuario,
				               UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_4].codigo,
				               delegate(Online.RedimirStatus resultado,
				         int recompensa)
				               {
					if(resultado == Online.RedimirStatus.CORRECTO)
					{
						StartCoroutine(this.RecompensaAccesoDiario(4,
						                                      recompensa));
						
						UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_4].estado = 99;
					}
				});
			}
			else if(UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_5].estado == 1)
			{
				Online.Redimir(UsuarioLocal.Usuario.IdUsuario,
				               UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_5].codigo,
				               delegate(Online.RedimirStatus resultado,
				         int recompensa)
				               {
					if(resultado == Online.RedimirStatus.CORRECTO)
					{
						StartCoroutine(this.RecompensaAccesoDiario(5,
						                                      recompensa));
						
						UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_DIAS_CONSECUTIVOS_5].estado = 99;
					}
				});
			}
		}

		/// <summary>
		/// Coroutine for the daily reward panel. It holds animando for its whole run, so no other
		/// transition can start. Timeline: the panel shows at 0 s, the notice at 0.5 s, coins are
		/// added and broadcast at 2.0 s, and the panel hides at 4.5 s, all waited with
		/// Core.WaitForSecondsReales.
		/// </summary>
		private IEnumerator RecompensaAccesoDiario(int dia,
		                                           int recompensa)
		{
			animando = true;

			this.retoDiario.SetDia(dia);

			this.retoDiario.Muestra();

			yield return Core.WaitForSecondsReales(0.5f);

			this.retoDiario.MuestraAviso();

			yield return Core.WaitForSecondsReales(1.5f);

			// Coins are added here rather than when the server confirmed, so the counter changes
			// while the notice is on screen.
			UsuarioLocal.Usuario.Monedas = UsuarioLocal.Usuario.Monedas + recompensa;

			Core.OnCambioMonedas();

			yield return Core.WaitForSecondsReales(2.5f);

			this.retoDiario.Oculta();

			animando = false;
		}

		/// <summary>
		/// Overload with no game definition. Only the FICHA_JUEGO case reads definicion, and only
		/// on its two island branches.
		/// </summary>
		private void PonModo(Modo modoDestino)
		{
			this.PonModo(modoDestino,
			             null);
		}
		
		/// <summary>
		/// Central transition function. The case is chosen by the target mode, and inside it the
		/// branch is chosen by modoActual, so one target can mean several different transitions. A
		/// request whose source mode has no branch, or that arrives while animando is set, is
		/// dropped without effect. Each case reassigns the callbacks of the panels it opens,
		/// replacing earlier ones, and captures the mode to return to in a local variable.
		/// </summary>
		private void PonModo(Modo modoDestino,
		                     Core.DefinicionJuego definicion)
		{
			switch(modoDestino)
			{
			// Exit confirmation. The mode it was opened from is captured in a local, so Volver can
			// restore it.
			case Modo.SALIR:
				if(!this.animando)
				{
					this.animando = true;

					Modo ultimoModoSalir = this.modoActual;
					
					this.pantallaSalir.Muestra(delegate()
					{
						this.modoActual = Modo.SALIR;
						this.animando = false;
					});
					
					this.pantallaSalir.OnVolver = delegate()
					{
						if(!this.animando)
						{
							this.animando = true;
							
							this.pantallaSalir.Oculta(delegate()
							{
								this.modoActual = ultimoModoSalir;
								this.animando = false;
							});
						}
					};
					
					this.pantallaSalir.OnSalir = delegate()
					{
						if(!this.animando)
						{
							this.animando = true;
							
							// animando stays set after Application.Quit, so no further action can
							// start in the meantime.
							Application.Quit();
						}
					};
				}
				break;
			// Settings. The current mode is saved in ultimoModo, and the game is told to pause
			// through Core.OnPausa when a handler is registered.
			case Modo.AJUSTES:
				if(!this.animando)
				{
					this.animando = true;
					
					this.ultimoModo = this.modoActual;
					
					if(Core.OnPausa != null)
					{
						Core.OnPausa(true);
					}

					// The panel gets IN_GAME only while a match is being played and the result
					// screen is not showing; in every other case it gets OFF_GAME.
					this.pantallaAjustes.Muestra(delegate()
					{
						this.modoActual = Modo.AJUSTES;
						this.animando = false;
					},
					(this.modoActual == Modo.JUGANDO &&
					 !this.pantallaResultado.Visible ? PantallaAjustes.Modo.IN_GAME : PantallaAjustes.Modo.OFF_GAME));

					this.pantallaAjustes.OnClickCerrar = delegate()
					{
						if(!this.animando)
						{
							this.animando = true;

							this.pantallaAjustes.Oculta(delegate()
							{
								this.modoActual = this.ultimoModo;
								this.animando = false;

								if(Core.OnPausa != null)
								{
									Core.OnPausa(false);
								}
							});
						}
					};

					this.pantallaAjustes.OnClickSalir = delegate()
					{
						this.PonModo(Modo.SALIR);
					};

					// Leaving a match from settings. After settings hide, PonModo(FICHA_JUEGO)
					// runs with modoActual still AJUSTES. That takes the branch that unloads the
					// game and returns to the card.
					this.pantallaAjustes.OnClickVolver = delegate()
					{
						this.pantallaAjustes.Oculta(delegate()
						{
							this.PonModo(Modo.FICHA_JUEGO);
						});
					};

					// Commands popup shown over settings. Its close handler is attached only once
					// the popup has finished showing.
					this.pantallaAjustes.OnClickComandos = delegate()
					{
						if(!this.animando)
						{
							this.animando = true;

							SonidosMenu.PopupAbrir();

							this.pantallaComandos.Muestra(delegate()
							{
								this.animando = false;

								this.pantallaComandos.OnCerrar = delegate()
								{
									if(!this.animando)
									{
										SonidosMenu.PopupCerrar();
										
										this.animando = true;
										
										this.pantallaComandos.Oculta(delegate()
										{
											this.animando = false;
										});
									}
								};
							});
						}
					};
				}
				break;
			// Entrance screen. The first block rewires the entrance callbacks whenever no
			// animation is running. The three blocks after it are the actual transitions: from
			// startup (NINGUNO), from an island, and from the game card.
			case Modo.PANTALLA_ENTRADA:
				if(!this.animando)
				{
					this.pantallaEntrada.CallbackAccion = delegate(PantallaEntrada.Accion accion)
					{
						if(this.modoActual == Modo.PANTALLA_ENTRADA && !this.animando)
						{
							// Login and registration both count as logged in, a guest sets
							// EsAnonimo, and only registration sets PrimeraVez. Example: INVITADO
							// gives Logueado false, EsAnonimo true and PrimeraVez false.
							UsuarioLocal.Usuario.Logueado = (accion == PantallaEntrada.Accion.LOGUEADO ||
							                                      accion == PantallaEntrada.Accion.REGISTRADO);
							
							UsuarioLocal.Usuario.EsAnonimo = accion == PantallaEntrada.Accion.INVITADO;

							UsuarioLocal.Usuario.PrimeraVez = accion == PantallaEntrada.Accion.REGISTRADO;
							
							// New accounts go to the avatar editor with the email-for-coins hook
							// armed, the same hook as the avatar panel's OnEditar. Every other
							// action goes to the Sports Party island.
							if(accion == PantallaEntrada.Accion.REGISTRADO)
							{
								Core.esperandoMailParaMonedas = true;
								
								Core.EmailRellenado = delegate(bool resultado)
								{
									if(resultado &&
									   Core.esperandoMailParaMonedasCod != string.Empty &&
									   Core.esperandoMailParaMonedasRecompensa != 0)
									{
										Online.Redimir(UsuarioLocal.Usuario.IdUsuario,
										               Core.esperandoMailParaMonedasCod,
										               delegate(Online.RedimirStatus resultadoMail,
										int recompensaMail)
										               {
											Espera.MuestraEspera(true);
											
											if(resultadoMail == Online.RedimirStatus.CORRECTO)
											{
												UsuarioLocal.Usuario.Monedas = UsuarioLocal.Usuario.Monedas +
													recompensaMail;
												
												UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_INTRODUCIR_EMAIL].estado = 99;
												
												Core.OnCambioMonedas();
												
												Espera.CompletadoResultadoEspera = true;
											}
											else
											{
												Espera.CompletadoResultadoEspera = false;
											}
										});
									}
								};
								
								this.PonModo(Modo.EDITAR_AVATAR);
							}
							else
							{
								this.PonModo(Modo.ISLA_SPORTS_PARTY);
							}
						}
					};

					this.pantallaEntrada.CallbackError = delegate(string mensaje)
					{
						this.aviso.Muestra(500,
						                   200,
						                   mensaje,
						                   "¡Ups!");
						this.aviso.OnClick = delegate()
						{
							this.aviso.Oculta();
						};
					};

					// Password recovery popup. The mode in effect when the popup finished showing
					// is captured, and it is restored on close or after the success notice is
					// dismissed.
					this.pantallaEntrada.CallbackRecuperar = delegate()
					{
						this.recuperarPassword.Muestra(delegate()
						{
							Modo modoAntiguo = this.modoActual;

							this.modoActual = Modo.RECUPERAR_CONTRASENA;

							this.recuperarPassword.OnClickCerrar = delegate()
							{
								this.recuperarPassword.Oculta(delegate()
								{
									this.modoActual = modoAntiguo;
								});
							};

							this.recuperarPassword.OnClickRecuperar = delegate()
							{
								Espera.MuestraEspera(true);

								Online.RecuperarPassword(this.recuperarPassword.DireccionCorreo,
								                         delegate(Online.RecuperarPasswordStatus resultado)
								                         {
									// The outcome is reported first. The hide callback then either
									// closes the popup and shows a confirmation, or shows
									// Online.RecuperarPasswordMensaje and leaves the popup open.
									Espera.CompletadoResultadoEspera = resultado == Online.RecuperarPasswordStatus.CORRECTO;
									
									Espera.OnOcultaEspera = delegate()
									{
										if(resultado == Online.RecuperarPasswordStatus.CORRECTO)
										{
											this.recuperarPassword.Oculta(delegate()
											{
												this.aviso.Muestra(650,
												                   300,
												                   "Te hemos enviado un mensaje a tu correo electrónico para cambiar tu contraseña.\n\nRecuerda revisar tu bandeja de spam si no lo recibes en breve.",
												                   "Recuperar contraseña");

												this.aviso.OnClick = delegate()
												{
													this.aviso.Oculta();

													this.modoActual = modoAntiguo;
												};
											});
										}
										else
										{
											this.aviso.Muestra(500,
											                   200,
											                   Online.RecuperarPasswordMensaje,
											                   "¡Ups!");
											this.aviso.OnClick = delegate()
											{
												this.aviso.Oculta();
											};
										}
									};
								});
							};
						});
					};
				}
				
				// Startup entry. With accesoDirecto, the user enters as a guest straight away and
				// animando is left clear. For the game key CR, the party island is set up and a
				// click on that game is simulated to open its card; any other key stops at the
				// entrance state. Without accesoDirecto, the entrance screen is shown over the
				// black background.
				if(this.modoActual == Modo.NINGUNO && !this.animando)
				{
					this.animando = true;

					if(Core.accesoDirecto)
					{
						this.modoActual = Modo.PANTALLA_ENTRADA;
						this.animando = false;

						pantallaEntrada.Invitado(delegate(bool resultado)
						{
							Debug.Log("Dale " + resultado);

							Debug.Log("Carga juego " + Core.accesoDirectoJuego);

							if(Core.accesoDirectoJuego == "CR")
							{
								this.modoActual = Modo.ISLA_SPORTS_PARTY;
								
								barrasSuperiores.Muestra();
								
								if(UsuarioLocal.Usuario.Logueado || UsuarioLocal.Usuario.EsAnonimo)
								{
									avatarUsuario.Muestra();
								}
								 
								this.islaSportsParty.SimulaClickJuego("CR",
								                                      delegate(Core.DefinicionJuego defJuego)
								                                      {
									this.modoActual = Modo.ISLA_SPORTS_PARTY;
									AnalyticsUtil.GoogleHitEvento("Acceso Directo",
									                              defJuego.nombreJuego);
									this.PonModo(Modo.FICHA_JUEGO, defJuego);

									// OnOcultaEspera is cleared before success is reported, so no
									// hide action assigned earlier runs when the wait closes.
									Espera.OnOcultaEspera = null;
									Espera.CompletadoResultadoEspera = true;
								});
							}
						});
					}
					else
					{
						fondoNegroGeneral.Muestra();
						
						pantallaEntrada.Muestra(delegate()
						{
							this.modoActual = Modo.PANTALLA_ENTRADA;
							this.animando = false;
						},
						false);
					}
				}

				// From an island, the top bar and avatar hide. When coming from the classic
				// island, the left curtain first brings back the party island, so the entrance
				// screen opens over it. The curtain and the entrance show run at the same time,
				// and both completion callbacks clear animando.
				if(!this.animando)
				{
					if(this.modoActual == Modo.ISLA_SPORTS_PARTY ||
					   this.modoActual == Modo.ISLA_SPORTS_CLASSIC)
					{
						this.animando = true;
						
						this.barrasSuperiores.Oculta();
						
						this.avatarUsuario.Oculta();

						this.fondoNegroGeneral.Muestra();
						
						if(this.modoActual == Modo.ISLA_SPORTS_CLASSIC)
						{
							this.banderola.Oculta();
							
							this.cambioIslas.BotonASportsPartyOculta();
							
							this.cambioIslas.CreaCortinillaIzquierda(delegate()
							{
								this.banderola.PonModo(Banderola.Modo.SPORTS_PARTY);
								
								this.islaSportsParty.MuestraIsla(delegate()
								{
									this.banderola.Muestra();
									
									this.cambioIslas.BotonASportsClassicMuestra();
									
									this.animando = false;
								});
							});
							
							this.islaSportsClassic.OcultaIsla();
						}
						
						this.pantallaEntrada.Muestra(delegate()
						{
							this.modoActual = Modo.PANTALLA_ENTRADA;
							this.animando = false;
						},
						false);
					}
				}
				
				// From the game card. The card closes, modoActual becomes the active island,
				// animando is cleared and PonModo(PANTALLA_ENTRADA) is called again. On that
				// second pass, the island block above does the rest.
				if(!this.animando)
				{
					if(this.modoActual == Modo.FICHA_JUEGO)
					{
						this.animando = true;
						
						fichaJuego.Oculta(delegate()
						{
							if(cambioIslas.IslaActiva == CambioIslas.Isla.SPORTS_CLASSIC)
							{
								this.modoActual = Modo.ISLA_SPORTS_CLASSIC;
							}
							
							if(cambioIslas.IslaActiva == CambioIslas.Isla.SPORTS_PARTY)
							{
								this.modoActual = Modo.ISLA_SPORTS_PARTY;
							}
							
							animando = false;

							this.PonModo(Modo.PANTALLA_ENTRADA);
						});
					}
				}
				break;
			// Registration opened over the current screen from the avatar panel. The entrance
			// panel is shown in its registration variant (true), its callbacks are replaced, and
			// the mode to return to is captured in modoAntiguo. These callbacks stay assigned
			// until the next PANTALLA_ENTRADA request rewires them.
			case Modo.PANTALLA_REGISTRO:
				if(!this.animando)
				{
					this.animando = true;
					
					fondoNegroGeneral.Muestra();
					
					Modo modoAntiguo = this.modoActual;
					
					pantallaEntrada.Muestra(delegate()
					{
						this.modoActual = Modo.PANTALLA_REGISTRO;
						this.animando = false;
					},
					true);
					
					pantallaEntrada.CallbackAccion = delegate(PantallaEntrada.Accion accion)
					{
						if(this.modoActual == Modo.PANTALLA_REGISTRO && !this.animando)
						{
							pantallaEntrada.Oculta();
							
							fondoNegroGeneral.Oculta();
							
							// The avatar panel is hidden. Once it has hidden, the mode is
							// restored, the daily reward check starts and the panel is shown
							// again.
							avatarUsuario.Oculta(delegate()
							{
								this.modoActual = modoAntiguo;

								CompruebaAccesoDiario();

								avatarUsuario.Muestra();
							});
						}
					};
					
					pantallaEntrada.CallbackCerrar = delegate()
					{
						if(this.modoActual == Modo.PANTALLA_REGISTRO && !this.animando)
						{
							pantallaEntrada.Oculta();
							
							fondoNegroGeneral.Oculta();
							
							this.modoActual = modoAntiguo;
						}
					};
					
					pantallaEntrada.CallbackError = delegate(string mensaje)
					{
						aviso.Muestra(500,
						              200,
						              mensaje,
						              "¡Ups!");
						
						aviso.OnClick = delegate()
						{
							aviso.Oculta();
						};
					};
				}
				break;
			// Sports Party island, entered from three places: startup (NINGUNO), the entrance
			// screen or the classic island.
			case Modo.ISLA_SPORTS_PARTY:
				// Startup from Inicia: the mode is set at once rather than in a callback. Without
				// accesoDirecto, the daily reward is checked when online. With accesoDirecto and
				// game key CR, a simulated click opens that game's card. modoActual is already
				// ISLA_SPORTS_PARTY at that point, so this island's card branch applies.
				if(this.modoActual == Modo.NINGUNO && !this.animando)
				{
					this.barrasSuperiores.Muestra();
					
					this.avatarUsuario.Muestra();

					this.modoActual = Modo.ISLA_SPORTS_PARTY;
					
					if(!Core.accesoDirecto)
					{
						this.animando = false;
						AnalyticsUtil.GoogleHitPantalla("Isla Sports Party");

						if(!UsuarioLocal.Usuario.ModoOffline)
						{
							CompruebaAccesoDiario();
						}
					}
					else
					{
						if(Core.accesoDirectoJuego == "CR")
						{
							this.islaSportsParty.SimulaClickJuego("CR",
							                                      delegate(Core.DefinicionJuego defJuego)
							{
								AnalyticsUtil.GoogleHitEvento("Acceso Directo",
								                              defJuego.nombreJuego);
								this.PonModo(Modo.FICHA_JUEGO, defJuego);
							});
						}
					}
				}
				
				// From the entrance screen. Logged-in users land on the island, get the one-time
				// classic island hint and the daily check. Everyone else, guests and offline
				// users, first sees a registration-benefits notice with a close button, and
				// modoActual is AVISO while it shows. Closing it lands on the island and also
				// shows the guest registration hint while AvisosUsuario.AvisoInvitado is unset.
				if(this.modoActual == Modo.PANTALLA_ENTRADA && !this.animando)
				{
					this.animando = true;

					this.fondoNegroGeneral.Oculta();

					this.pantallaEntrada.Oculta(delegate()
					{
						if(UsuarioLocal.Usuario.Logueado)
						{
							this.modoActual = Modo.ISLA_SPORTS_PARTY;
							
							animando = false;

							AnalyticsUtil.GoogleHitPantalla("Isla Sports Party");

							if(!AvisosUsuario.AvisoIslaClassic)
							{
								AvisosUsuario.AvisoIslaClassic = true;

								this.cambioIslas.AvisoIslaClassic();
							}

							CompruebaAccesoDiario();
						}
						else
						{
							// conCerrar is switched on only for this notice and switched off again
							// once the notice has shown.
							aviso.conCerrar = true;

							this.aviso.Muestra(800,
							                   300,
							                   "· GUARDARÁS TUS PUNTOS Y TUS LOGROS\n\n· PODRÁS JUGAR CON TU PERFIL DESDE DIVERSOS DISPOSITIVOS\n\n· CONSEGUIRÁS 100 MONEDAS",
							                   "REGISTRARSE TIENE VENTAJAS",
							                   delegate()
							                   {
								aviso.conCerrar = false;
								this.modoActual = Modo.AVISO;
								animando = false;
							});
							
							this.aviso.OnClickCerrar = delegate()
							{
								this.animando = true;
								
								this.aviso.Oculta(delegate()
								{
									this.modoActual = Modo.ISLA_SPORTS_PARTY;
									
									this.animando = false;

									AnalyticsUtil.GoogleHitPantalla("Isla Sports Party");

									if(!AvisosUsuario.AvisoIslaClassic)
									{
										AvisosUsuario.AvisoIslaClassic = true;

										this.cambioIslas.AvisoIslaClassic();
									}

									if(!AvisosUsuario.AvisoInvitado)
									{
										this.avatarUsuario.AvisoRegistro();
									}

									CompruebaAccesoDiario();
								});
							};
						}
					});

					// The top bar and avatar are shown right away, while the entrance screen is
					// still hiding. The avatar is shown only for logged-in or guest users.
					barrasSuperiores.Muestra();
					
					if(UsuarioLocal.Usuario.Logueado || UsuarioLocal.Usuario.EsAnonimo)
					{
						this.avatarUsuario.Muestra();
					}
				}
				
				// From the classic island, the left curtain swaps islands, and the top bar, which
				// is hidden on the classic island, comes back.
				if(this.modoActual == Modo.ISLA_SPORTS_CLASSIC && !this.animando)
				{
					this.animando = true;
					
					this.banderola.Oculta();
					
					this.cambioIslas.BotonASportsPartyOculta();
					
					this.cambioIslas.CreaCortinillaIzquierda(delegate()
					{
						this.banderola.PonModo(Banderola.Modo.SPORTS_PARTY);

						this.islaSportsParty.MuestraIsla(delegate()
						{
							this.banderola.Muestra();

							this.barrasSuperiores.Muestra();

							this.cambioIslas.BotonASportsClassicMuestra();
							
							this.modoActual = Modo.ISLA_SPORTS_PARTY;
							this.animando = false;

							AnalyticsUtil.GoogleHitPantalla("Isla Sports Party");
						});
					});
					
					this.islaSportsClassic.OcultaIsla();
				}
				break;
			// To the classic island, only from the party island. The banner and top bar hide, and
			// the right curtain plays. Once the classic island has shown, the banner switches to
			// classic mode and reappears. The party island is hidden while the curtain runs.
			case Modo.ISLA_SPORTS_CLASSIC:
				if(this.modoActual == Modo.ISLA_SPORTS_PARTY && !this.animando)
				{
					this.animando = true;
					
					this.cambioIslas.BotonASportsClassicOculta();
					
					this.banderola.Oculta();

					this.barrasSuperiores.Oculta();
					
					this.cambioIslas.CreaCortinillaDerecha(delegate()
					{
						this.banderola.PonModo(Banderola.Modo.SPORTS_CLASSIC);
						
						this.islaSportsClassic.MuestraIsla(delegate()
						{
							this.banderola.Muestra();
							
							this.cambioIslas.BotonASportsPartyMuestra();

							this.modoActual = Modo.ISLA_SPORTS_CLASSIC;
							this.animando = false;

							AnalyticsUtil.GoogleHitPantalla("Isla Sports Classic");
						});
					});
					
					this.islaSportsParty.OcultaIsla();
				}
				break;
			// Game card, entered from four places: either island, a finished match (JUGANDO), or
			// settings during a match (AJUSTES). The island branches set Core.JuegoActivo from
			// definicion. The two match branches reuse the game already in Core.JuegoActivo and
			// unload its scene.
			case Modo.FICHA_JUEGO:
				if(this.modoActual == Modo.ISLA_SPORTS_PARTY && !this.animando)
				{
					this.animando = true;
					
					SonidosMenu.PopupAbrir();

					// Core.JuegoActivo is the shared current game. The unlock, tuning, loading and
					// teardown steps read it, while the play button's analytics read definicion.
					Core.JuegoActivo = definicion;

					this.modoIslaActual = Modo.ISLA_SPORTS_PARTY;
					
					fichaJuego.Muestra(delegate()
					{
						this.animando = false;
						this.modoActual = Modo.FICHA_JUEGO;

						AnalyticsUtil.GoogleHitPantalla("Ficha Juego " + Core.JuegoActivo.nombreJuego);

						// For the game id cr, a variant is picked by thirds of Random.value: up to
						// 0.333 gives CR_LETRAS_SLALOM, up to 0.666 gives CR_LLEGAR_A_META, and
						// anything higher gives CR_OBSTACULOS_CONTRARELOJ. Example: 0.5 gives
						// CR_LLEGAR_A_META.
						float nuevoRandom = UnityEngine.Random.value;

						if(Core.JuegoActivo.idJuego == "cr")
						{
							if(nuevoRandom <= 0.333f)
							{
								UsuarioLocal.Usuario.ModoJuego["cr"] = CyvaRex.SportsParty.Modo.CR_LETRAS_SLALOM;
							}
							else if(nuevoRandom <= 0.666f)
							{
								UsuarioLocal.Usuario.ModoJuego["cr"] = CyvaRex.SportsParty.Modo.CR_LLEGAR_A_META;
							}
							else
							{
								UsuarioLocal.Usuario.ModoJuego["cr"] = CyvaRex.SportsParty.Modo.CR_OBSTACULOS_CONTRARELOJ;
							}
						}
					});
					
					// Volver is reassigned each time a card opens. The classic branch assigns its
					// own version, so Volver always returns to the island the card came from.
					this.fichaJuego.Volver = delegate()
					{
						if(this.modoActual == Modo.FICHA_JUEGO && !this.animando)
						{
							this.animando = true;
							
							SonidosMenu.PopupCerrar();

							this.fichaJuego.Oculta(delegate()
							{
								this.animando = false;
								
								this.modoActual = Modo.ISLA_SPORTS_PARTY;
							});
						}
					};
					
					// Unlocking car number cual. Offline, the price is checked and paid against
					// local coins; online, Online.Mejora decides, and only CORRECTO deducts coins.
					// Success deducts costeDesbloqueo, marks the car unlocked, selects it, stores
					// the unlock list from GeneraDesbloqueos and refreshes the card button.
					// Example: a price of 300 with 500 coins leaves 200. With 250 coins offline,
					// the not-enough-coins notice appears instead.
					this.fichaJuego.DesbloqueaCoche = delegate(int cual)
					{
						if(this.modoActual == Modo.FICHA_JUEGO && !this.animando)
						{
							SonidosMenu.Boton();

							Espera.MuestraEspera(true);

							// The wait indicator opens before the offline/online split, and both
							// outcomes below close it.
							if(UsuarioLocal.Usuario.ModoOffline)
							{
								if(Core.JuegoActivo.coches[cual].costeDesbloqueo <= UsuarioLocal.Usuario.Monedas)
								{
									UsuarioLocal.Usuario.Monedas = UsuarioLocal.Usuario.Monedas -
										Core.JuegoActivo.coches[cual].costeDesbloqueo;
									
									Core.OnCambioMonedas();
									
									Core.JuegoActivo.coches[cual].desbloqueado = true;
									
									Espera.CompletadoResultadoEspera = true;
									
									UsuarioLocal.Usuario.CocheSeleccionado(cual);
									
									UsuarioLocal.Usuario.Desbloqueos(Core.JuegoActivo.idJuego,
									                                 Core.JuegoActivo.GeneraDesbloqueos());

									this.fichaJuego.CambiaBoton();
									
									Espera.CompletadoResultadoEspera = true;
								}
								else
								{
									Espera.CompletadoResultadoEspera = false;

									this.aviso.Muestra(500,
									                   200,
									                   "No tienes suficientes monedas",
									                   "¡Ups!");

									this.aviso.OnClick = delegate()
									{
										this.aviso.Oculta();
									};
								}
							}
							else
							{
								Online.Mejora(Core.JuegoActivo.coches[cual].idCocheAPI,
								              Online.MejoraCual.DESBLOQUEADO,
								              Core.JuegoActivo.coches[cual].costeDesbloqueo,
								              delegate(Online.MejoraStatus resultado)
								              {
									if(resultado == Online.MejoraStatus.CORRECTO)
									{
										UsuarioLocal.Usuario.Monedas = UsuarioLocal.Usuario.Monedas -
											Core.JuegoActivo.coches[cual].costeDesbloqueo;
										
										Core.OnCambioMonedas();
										
										Core.JuegoActivo.coches[cual].desbloqueado = true;
										
										UsuarioLocal.Usuario.CocheSeleccionado(cual);
										
										UsuarioLocal.Usuario.Desbloqueos(Core.JuegoActivo.idJuego,
										                                 Core.JuegoActivo.GeneraDesbloqueos());

										this.fichaJuego.CambiaBoton();
										
										Espera.CompletadoResultadoEspera = true;
									}
									else
									{
										Espera.CompletadoResultadoEspera = false;

										this.aviso.Muestra(500,
										                   200,
										                   Online.MejoraMensaje,
										                   "¡Ups!");

										this.aviso.OnClick = delegate()
										{
											this.aviso.Oculta();
										};
									}
								});
							}
						}
					};
					
					// Tuning editor for car cual. While it is open, modoActual is AJUSTA_COCHE,
					// which Escape ignores. Closing it stores the unlock list again before hiding,
					// then returns to the card.
					this.fichaJuego.AjustaCoche = delegate(int cual)
					{
						if(this.modoActual == Modo.FICHA_JUEGO && !this.animando)
						{
							this.animando = true;
							
							SonidosMenu.Boton();
							
							this.editorCoche.Configura(cual);
							
							this.editorCoche.Muestra(delegate()
							{
								this.editorCoche.OnCerrar = delegate()
								{
									if(!this.animando)
									{
										this.animando = true;
										
										SonidosMenu.Boton();

										UsuarioLocal.Usuario.Desbloqueos(Core.JuegoActivo.idJuego,
										                                 Core.JuegoActivo.GeneraDesbloqueos());

										this.editorCoche.Oculta(delegate()
										{
											this.modoActual = Modo.FICHA_JUEGO;
											this.animando = false;
										});
									}
								};
								
								this.editorCoche.OnError = delegate(string error)
								{
									this.aviso.Muestra(500,
									                   200,
									                   error,
									                   "¡Ups!");
																		
									this.aviso.OnClick = delegate()
									{
										this.aviso.Oculta();
									};
								};
								
								this.modoActual = Modo.AJUSTA_COCHE;
								this.animando = false;
							});
						}
					};
					
					// Play button. Online, the server must start a match first; offline, one
					// energy unit is spent locally. Both paths then hide the menu, load the game
					// scene behind the loading screen and wait for OnJugar.
					this.fichaJuego.Accion = delegate()
					{
						if(this.modoActual == Modo.FICHA_JUEGO && !this.animando)
						{
							if(!UsuarioLocal.Usuario.ModoOffline)
							{
								AnalyticsUtil.GoogleHitEvento("Click Jugar",
								                              definicion.nombreJuego);

								Espera.MuestraEspera(true);
								
								Online.IniciaPartida(UsuarioLocal.Usuario.IdUsuario,
								                     delegate(Online.IniciaPartidaStatus resultado)
								                     {
									// On failure, the wait closes as failed. For ERROR, the server
									// message is shown and nothing loads.
									if(resultado != Online.IniciaPartidaStatus.CORRECTO)
									{
										Espera.CompletadoResultadoEspera = false;
										
										if(resultado == Online.IniciaPartidaStatus.ERROR)
										{
											this.aviso.Muestra(500,
											                   200,
											                   Online.IniciaPartidaMensaje,
											                   "¡Ups!");

											this.aviso.OnClick = delegate()
											{
												this.aviso.Oculta();
												this.animando = false;
											};
											
											return;
										}
									}

									// cargaJuego holds the load sequence, so it can run at once or
									// after the pre-game video. It first copies the energy block
									// state and the match id returned by IniciaPartida into the
									// user and Core, before anything else reads them.
									Action cargaJuego = delegate()
									{
										UsuarioLocal.Usuario.LastBloqueEnergiaCual = Online.IniciarPartidaUltimaEnergia;
										
										UsuarioLocal.Usuario.LastBloqueEnergiaCuando = Online.IniciarPartidaUltimaCuando;
										
										Core.OnCambioEnergia();
										
										Core.IdPartida = Online.IniciarPartidaIdPartida;

										Espera.CompletadoResultadoEspera = true;

										this.animando = true;
										
										SonidosMenu.Boton();

										// The loading screen, hidden by ConfiguraPantallas at
										// start, is made visible before it animates in.
										pantallaCarga.Visible = true;

										this.barrasSuperiores.Oculta();
										
										if(UsuarioLocal.Usuario.Logueado || UsuarioLocal.Usuario.EsAnonimo)
										{
											avatarUsuario.Oculta();
										}
										
										// ModoJuego(true) runs only inside the card's hide
										// callback. It deactivates the card object itself, which
										// could cut the hide animation short if it ran earlier.
										this.fichaJuego.Oculta(delegate()
										{
											this.ModoJuego(true);
											
											this.pantallaCarga.Muestra(delegate()
											{
												// Once the scene has loaded, the menu camera's
												// AudioListener is turned off, since Unity supports
												// one active listener at a time. The menu music also
												// stops, and the loading screen is marked Cargado.
												Core.CargaJuego(Core.JuegoActivo.nombreEscena,
												                delegate()
												                {
													Core.Camara.GetComponent<AudioListener>().enabled = false;
													
													SonidosMenu.MusicaStop();

													this.pantallaCarga.Cargado = true;
												});
											});
											
											this.animando = false;
											// CARGANDO is set once the card has hidden, while the
											// scene may still be loading. Escape does nothing in
											// this mode.
											this.modoActual = Modo.CARGANDO;

											AnalyticsUtil.GoogleHitPantalla("Intro Juego " + definicion.nombreJuego);
											
											this.pantallaCarga.OnJugar = delegate()
											{
												AnalyticsUtil.GoogleHitEvento("Click Inicar",
												                              definicion.nombreJuego);

												if(Core.Comenzar != null)
												{
													Core.Comenzar();
												}
												
												this.pantallaCarga.Oculta(delegate()
												{
													this.pantallaAjustes.ModoActual = PantallaAjustes.Modo.IN_GAME;
													this.modoActual = Modo.JUGANDO;
												});
											};
											
											// When Core.OnPartidaFinalizada fires, settings switch
											// to OFF_GAME and the result screen shows. Continuar
											// then reports the match. Logged-in and guest users
											// send the result with Online.FinPartida first; if the
											// server fails, the local save is skipped and the menu
											// still returns to the card. Other users only save
											// locally.
											Core.OnPartidaFinalizada = delegate()
											{
												this.pantallaAjustes.ModoActual = PantallaAjustes.Modo.OFF_GAME;

												this.pantallaResultado.Muestra();
												
												this.pantallaResultado.OnContinuar = delegate()
												{
													if(!this.animando)
													{
														this.animando = true;
														
														Espera.MuestraEspera(true);
														
														if(UsuarioLocal.Usuario.Logueado || UsuarioLocal.Usuario.EsAnonimo)
														{
															Online.FinPartida(UsuarioLocal.Usuario.IdUsuario,
															                  Core.IdPartida,
															                  Core.JuegoActivo.resultadoPartida,
															                  delegate(Online.FinPartidaStatus resultadoFinPartidaAPI)
															                  {
																if(resultadoFinPartidaAPI == Online.FinPartidaStatus.CORRECTO)
																{
																	Core.FinPartida(Core.JuegoActivo.resultadoPartida,
																	                delegate(bool resultadoGuardado)
																	                {
																		// If saving fails, the wait spinner ends as failed and
																		// the menu stays on the result screen, where
																		// Continuar can be pressed again.
																		if(resultadoGuardado)
																		{
																			Espera.CompletadoResultadoEspera = true;
																			
																			this.animando = false;

																			this.PonModo(Modo.FICHA_JUEGO);
																		}
																		else
																		{
																			Espera.CompletadoResultadoEspera = false;
																			this.animando = false;
																		}
																	});
																}
																else
																{
																	Espera.CompletadoResultadoEspera = false;
																	
																	this.animando = false;

																	this.PonModo(Modo.FICHA_JUEGO);
																}																
															});
														}
														else
														{
															Core.FinPartida(Core.JuegoActivo.resultadoPartida,
															                delegate(bool resultadoGuardado)
															                {
																if(resultadoGuardado)
																{
																	Espera.CompletadoResultadoEspera = true;
																	
																	this.animando = false;

																	this.PonModo(Modo.FICHA_JUEGO);
																}
																else
																{
																	Espera.CompletadoResultadoEspera = false;
																	this.animando = false;
																}
															});
														}
													}
												};
											};
										});
									};

									// In the editor the video is skipped. Elsewhere, it plays
									// before the first match only on platforms other than Android,
									// iOS and the two standalone desktop builds, with global audio
									// muted while it plays. CartelaMostrada keeps it to once until
									// logging out resets the flag.
									if(Config.editor)
									{
										cargaJuego();
									}
									else
									{
										if(!UsuarioLocal.Usuario.CartelaMostrada
										   && Config.plataforma != Config.Plataforma.ANDROID
										   && Config.plataforma != Config.Plataforma.IOS
										   && Config.plataforma != Config.Plataforma.STANDALONE_OSX
										   && Config.plataforma != Config.Plataforma.STANDALONE_WINDOWS
										   )
										{
											UsuarioLocal.Usuario.CartelaMostrada = true;
											UsuarioLocal.Usuario.CartelaMostrando = true;
											
											Debug.Log(Config.plataforma);

											if(Config.plataforma != Config.Plataforma.STANDALONE_OSX &&
											   Config.plataforma != Config.Plataforma.STANDALONE_WINDOWS)
											{
												AudioListener.volume = 0.0f;
											}

											Core.VideoCartelaMuestra(delegate(bool videoVisto)
											                         {
												UsuarioLocal.Usuario.CartelaMostrando = false;
												
												if(Config.plataforma != Config.Plataforma.STANDALONE_OSX &&
												   Config.plataforma != Config.Plataforma.STANDALONE_WINDOWS)
												{
													AudioListener.volume = 1.0f;
												}

												cargaJuego();
											});
										}
										else
										{
											cargaJuego();
										}
									}
								});
							}
							else
							{
								// Offline play spends one energy unit through Core.ConsumeEnergia.
								// Here the loading screen starts showing while the card is still
								// hiding, and Continuar returns to the card whatever the local
								// save reports.
								Core.ConsumeEnergia(1,
								                    "partida",
								                    delegate(AnadirEnergia.Resultado resultado)
								                    {
									if(resultado == AnadirEnergia.Resultado.OK)
									{
										Core.OnCambioEnergia();
										
										this.animando = true;
										
										SonidosMenu.Boton();
										
										pantallaCarga.Visible = true;

										this.barrasSuperiores.Oculta();
										this.avatarUsuario.Oculta();
										
										this.fichaJuego.Oculta(delegate()
										{
											this.ModoJuego(true);
										});
										
										this.pantallaCarga.Muestra(delegate()
										                           {
											Core.CargaJuego(Core.JuegoActivo.nombreEscena,
											                delegate()
											                {
												Core.Camara.GetComponent<AudioListener>().enabled = false;
												
												SonidosMenu.MusicaStop();

												this.pantallaCarga.Cargado = true;
											});
										});
										
										this.animando = false;
										this.modoActual = Modo.CARGANDO;
										
										this.pantallaCarga.OnJugar = delegate()
										{
											if(Core.Comenzar != null)
											{
												Core.Comenzar();
											}
											
											this.pantallaCarga.Oculta(delegate()
											{
												this.pantallaAjustes.ModoActual = PantallaAjustes.Modo.IN_GAME;
												this.modoActual = Modo.JUGANDO;

												AnalyticsUtil.GoogleHitPantalla("Jugar " + definicion.nombreJuego);
											});
										};
										
										Core.OnPartidaFinalizada = delegate()
										{
											this.pantallaAjustes.ModoActual = PantallaAjustes.Modo.OFF_GAME;

											this.pantallaResultado.Muestra();
											
											this.pantallaResultado.OnContinuar = delegate()
											{
												if(!this.animando)
												{
													this.animando = true;
													
													Espera.MuestraEspera(true);

													Core.FinPartida(Core.JuegoActivo.resultadoPartida,
													                delegate(bool resultadoGuardado)
													                {
														Espera.CompletadoResultadoEspera = true;
														
														this.animando = false;
														
														this.PonModo(Modo.FICHA_JUEGO);
													});
												}
											};
										};
									}
									else
									{
										this.aviso.Muestra(500,
										                   200,
										                   "No tienes suficiente energía",
										                   "¡Ups!");
										
										this.aviso.OnClick = delegate()
										{
											this.aviso.Oculta();
											this.animando = false;
										};
									}
								});
							}
						}
					};
				}

				// Classic island cards link to separate apps or pages. There is no variant pick,
				// and Play launches the game outside this menu.
				if(this.modoActual == Modo.ISLA_SPORTS_CLASSIC && !this.animando)
				{
					this.animando = true;
					SonidosMenu.PopupAbrir();
					
					Core.JuegoActivo = definicion;

					this.modoIslaActual = Modo.ISLA_SPORTS_CLASSIC;
					
					fichaJuego.Muestra(delegate()
					{
						this.modoActual = Modo.FICHA_JUEGO;
						this.animando = false;

						AnalyticsUtil.GoogleHitPantalla("Ficha Juego " + Core.JuegoActivo.nombreJuego);
					});
					
					this.fichaJuego.Volver = delegate()
					{
						if(this.modoActual == Modo.FICHA_JUEGO && !this.animando)
						{
							this.animando = true;
							
							SonidosMenu.PopupCerrar();
								
							this.fichaJuego.Oculta(delegate()
							{
								this.animando = false;
								
								this.modoActual = Modo.ISLA_SPORTS_CLASSIC;
							});
						}
					};
					
					this.fichaJuego.Accion = delegate()
					{
						if(this.modoActual == Modo.FICHA_JUEGO && !animando)
						{
							AnalyticsUtil.GoogleHitEvento("Click Jugar",
							                              definicion.nombreJuego);
							
							// Android opens the installed app when AndroidUtils.DisponibleJuego
							// finds its bundle id, and the store page otherwise. iOS always opens
							// the store. Web builds call the page's loadClassicGame JavaScript
							// function. Other platforms open Config.uriJuegosDesktop with
							// {{juego}} replaced by the game's uriDesktopWeb.
							if(Config.plataforma == Config.Plataforma.ANDROID)
							{
								//Si el juego está en la tablet? Si no está vamos al market
								if(AndroidUtils.DisponibleJuego(definicion.bundleIdAndroid))
								{
									AndroidUtils.AbreApp(definicion.bundleIdAndroid);
								}
								else
								{
									AndroidUtils.AbreMarket(definicion.bundleIdAndroid);
								}
							}
							else if(Config.plataforma == Config.Plataforma.IOS)
							{
								IOSUtils.AbreStore(definicion.uriIOS);
							}
							else if(Config.plataforma == Config.Plataforma.WEB_GL ||
							        Config.plataforma == Config.Plataforma.WEB_PLUGIN)
							{								
								Application.ExternalEval("loadClassicGame(\"" + definicion.uriDesktopWeb + "\")");
							}
							else
							{
								Application.OpenURL(Config.uriJuegosDesktop.Replace("{{juego}}",
								                                                    definicion.uriDesktopWeb));
							}
						}
					};
				}
				
				// Back from a finished match through Continuar. The result screen hides, and the
				// card object is reactivated (ModoJuego(true) had turned it off) and shown. Once
				// the card has shown, the match is torn down: handlers cleared, scene unloaded,
				// menu listener and music back on, menu panels reactivated and loading screen
				// reset.
				if(this.modoActual == Modo.JUGANDO && !this.animando)
				{
					this.animando = true;
					
					this.pantallaResultado.Oculta(delegate()
					{
						this.fichaJuego.gameObject.SetActive(true);
						
						this.fichaJuego.Muestra(delegate()
						                        {
							// For cr, the next variant is always one of the other two, chosen
							// 50/50, and a value above 0.5 takes the first listed option. Example:
							// after CR_LETRAS_SLALOM, 0.7 gives CR_LLEGAR_A_META and 0.3 gives
							// CR_OBSTACULOS_CONTRARELOJ.
							float nuevoRandom = UnityEngine.Random.value;

							if(Core.JuegoActivo.idJuego == "cr")
							{
								if(UsuarioLocal.Usuario.ModoJuego["cr"] == CyvaRex.SportsParty.Modo.CR_LETRAS_SLALOM)
								{
									UsuarioLocal.Usuario.ModoJuego["cr"] = (nuevoRandom > 0.5f ? CyvaRex.SportsParty.Modo.CR_LLEGAR_A_META : CyvaRex.SportsParty.Modo.CR_OBSTACULOS_CONTRARELOJ);
								}
								else if(UsuarioLocal.Usuario.ModoJuego["cr"] == CyvaRex.SportsParty.Modo.CR_LLEGAR_A_META)
								{
									UsuarioLocal.Usuario.ModoJuego["cr"] = (nuevoRandom > 0.5f ? CyvaRex.SportsParty.Modo.CR_LETRAS_SLALOM : CyvaRex.SportsParty.Modo.CR_OBSTACULOS_CONTRARELOJ);
								}
								else if(UsuarioLocal.Usuario.ModoJuego["cr"] == CyvaRex.SportsParty.Modo.CR_OBSTACULOS_CONTRARELOJ)
								{
									UsuarioLocal.Usuario.ModoJuego["cr"] = (nuevoRandom > 0.5f ? CyvaRex.SportsParty.Modo.CR_LLEGAR_A_META : CyvaRex.SportsParty.Modo.CR_LETRAS_SLALOM);
								}
							}
							
							// Clearing OnPausa means the AJUSTES case no longer calls a pause
							// handler once the game scene is gone.
							Core.OnPausa = null;
							Core.OnCambioPreferencias = null;
							
							Core.DescargaJuego(Core.JuegoActivo.nombreEscena);
							
							Core.Camara.GetComponent<AudioListener>().enabled = true;

							SonidosMenu.MusicaPlay();

							this.ModoJuego(false);

							pantallaCarga.ReseteaElementos();

							this.modoActual = Modo.FICHA_JUEGO;
							this.animando = false;

							AnalyticsUtil.GoogleHitPantalla("Ficha Juego " + Core.JuegoActivo.nombreJuego);
						});

						// The top bar and avatar objects are reactivated before Muestra, because
						// ModoJuego(true) deactivated them and ModoJuego(false) runs only later,
						// in the card's show callback.
						this.barrasSuperiores.gameObject.SetActive(true);

						this.barrasSuperiores.Muestra();
						
						if(UsuarioLocal.Usuario.Logueado || UsuarioLocal.Usuario.EsAnonimo)
						{
							this.avatarUsuario.gameObject.SetActive(true);

							this.avatarUsuario.Muestra();
						}
					});
				}
				
				// Leaving a match through the settings Volver button. The teardown is the same as
				// above, but the result screen is not involved, settings are set to OFF_GAME
				// first, and the global volume is restored to 1.
				if(this.modoActual == Modo.AJUSTES && !this.animando)
				{
					this.animando = true;

					this.pantallaAjustes.ModoActual = PantallaAjustes.Modo.OFF_GAME;

					this.fichaJuego.gameObject.SetActive(true);

					this.fichaJuego.Muestra(delegate()
					{
						float nuevoRandom = UnityEngine.Random.value;
						
						if(Core.JuegoActivo.idJuego == "cr")
						{
							if(UsuarioLocal.Usuario.ModoJuego["cr"] == CyvaRex.SportsParty.Modo.CR_LETRAS_SLALOM)
							{
								UsuarioLocal.Usuario.ModoJuego["cr"] = (nuevoRandom > 0.5f ? CyvaRex.SportsParty.Modo.CR_LLEGAR_A_META : CyvaRex.SportsParty.Modo.CR_OBSTACULOS_CONTRARELOJ);
							}
							else if(UsuarioLocal.Usuario.ModoJuego["cr"] == CyvaRex.SportsParty.Modo.CR_LLEGAR_A_META)
							{
								UsuarioLocal.Usuario.ModoJuego["cr"] = (nuevoRandom > 0.5f ? CyvaRex.SportsParty.Modo.CR_LETRAS_SLALOM : CyvaRex.SportsParty.Modo.CR_OBSTACULOS_CONTRARELOJ);
							}
							else if(UsuarioLocal.Usuario.ModoJuego["cr"] == CyvaRex.SportsParty.Modo.CR_OBSTACULOS_CONTRARELOJ)
							{
								UsuarioLocal.Usuario.ModoJuego["cr"] = (nuevoRandom > 0.5f ? CyvaRex.SportsParty.Modo.CR_LLEGAR_A_META : CyvaRex.SportsParty.Modo.CR_LETRAS_SLALOM);
							}
						}
						
						AudioListener.volume = 1.0f;
						
						Core.OnPausa = null;
						Core.OnCambioPreferencias = null;
						
						Core.DescargaJuego(Core.JuegoActivo.nombreEscena);
						
						Core.Camara.GetComponent<AudioListener>().enabled = true;

						SonidosMenu.MusicaPlay();

						this.ModoJuego(false);

						pantallaCarga.ReseteaElementos();						
						
						this.modoActual = Modo.FICHA_JUEGO;
						this.animando = false;

						AnalyticsUtil.GoogleHitPantalla("Ficha Juego " + Core.JuegoActivo.nombreJuego);
					});

					this.barrasSuperiores.gameObject.SetActive(true);
					
					this.barrasSuperiores.Muestra();
					
					if(UsuarioLocal.Usuario.Logueado || UsuarioLocal.Usuario.EsAnonimo)
					{
						this.avatarUsuario.gameObject.SetActive(true);

						this.avatarUsuario.Muestra();
					}
				}
				break;
			// Coin shop popup over a background dimmed to 0.3. The mode it opened from is
			// captured, so closing the shop restores it. Each reward action pays only after the
			// server accepts the matching achievement or code. The action's button is then hidden
			// before the wait reports success.
			case Modo.ANADIR_MONEDAS:
				if(!this.animando)
				{
					this.animando = true;

					Modo modoUltimo = this.modoActual;

					fondoNegroGeneral.Muestra(0.3f);
					
					SonidosMenu.PopupAbrir();

					anadirMonedas.Muestra(delegate()
					{
						this.animando = false;
						this.modoActual = Modo.ANADIR_MONEDAS;
					});
					
					anadirMonedas.OnAccion = delegate(AnadirMonedas.Accion accion,
					                                  int            cuantas)
					{
						if(!this.animando && this.modoActual == Modo.ANADIR_MONEDAS)
						{
							SonidosMenu.Boton();

							if(accion == AnadirMonedas.Accion.VER_VIDEO)
							{
								Espera.MuestraEspera(true);

								Espera.OnOcultaEspera = null;

								// During the video, desktop builds only pause the menu music, and
								// only when the music preference is on. Other platforms mute all
								// audio through AudioListener.volume. The same split restores
								// sound afterwards, whether or not the video was watched to the
								// end.
								if(Config.plataforma == Config.Plataforma.STANDALONE_OSX ||
								   Config.plataforma == Config.Plataforma.STANDALONE_WINDOWS)
								{
									if(Preferencias.Musica)
									{
										SonidosMenu.ActivaMusicaDirecto(false);
									}
								}
								else
								{
									AudioListener.volume = 0.0f;	
								}

								Core.VideoCartelaMuestra(delegate(bool videoVisto)
								{
									if(Config.plataforma == Config.Plataforma.STANDALONE_OSX ||
									   Config.plataforma == Config.Plataforma.STANDALONE_WINDOWS)
									{
										if(Preferencias.Musica)
										{
											SonidosMenu.ActivaMusicaDirecto(true);
										}
									}
									else
									{
										AudioListener.volume = 1.0f;
									}

									// Only a completed video earns the reward. Online.Logro for
									// SP_VER_VIDEO adds monedasRecompensa, sets estado to 99 and
									// hides the button.
									if(videoVisto)
									{
										Online.Logro(UsuarioLocal.Usuario.IdUsuario,
										             LogroDefinicion.Cual.SP_VER_VIDEO,
										             true,
										             delegate(Online.LogroStatus resultado,
										                      string codigo,
										                      int monedasRecompensa)
										             {
											if(resultado == Online.LogroStatus.CORRECTO)
											{
												UsuarioLocal.Usuario.Monedas = UsuarioLocal.Usuario.Monedas + monedasRecompensa;

												UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_VER_VIDEO].estado = 99;

												Core.OnCambioMonedas();

												anadirMonedas.OcultaBoton(AnadirMonedas.Accion.VER_VIDEO,
												                          delegate()
												                          {
													Espera.CompletadoResultadoEspera = true;
												});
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
							else if(accion == AnadirMonedas.Accion.EMAIL)
							{
								// Email action. It arms the email-for-coins hook and opens the
								// avatar editor, whose ANADIR_MONEDAS branch hides this popup and
								// ends the wait opened here as failed. The hook pays the reward
								// later, when the editor is saved with an email.
								Espera.MuestraEspera(true);

								Espera.OnOcultaEspera = null;

								Core.esperandoMailParaMonedas = true;

								Core.EmailRellenado = delegate(bool resultado)
								{
									if(resultado &&
									   Core.esperandoMailParaMonedasCod != string.Empty &&
									   Core.esperandoMailParaMonedasRecompensa != 0)
									{
										Online.Redimir(UsuarioLocal.Usuario.IdUsuario,
										               Core.esperandoMailParaMonedasCod,
										               delegate(Online.RedimirStatus resultadoMail,
										int recompensaMail)
										               {
											Espera.MuestraEspera(true);
											
											if(resultadoMail == Online.RedimirStatus.CORRECTO)
											{
												UsuarioLocal.Usuario.Monedas = UsuarioLocal.Usuario.Monedas +
												                                    recompensaMail;

												UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_INTRODUCIR_EMAIL].estado = 99;

												Core.OnCambioMonedas();

												// This payout matches the avatar panel's email hook,
												// except that the shop's email button is hidden
												// before success is reported.
												anadirMonedas.OcultaBoton(AnadirMonedas.Accion.EMAIL,
												                          delegate()
												                          {
													Espera.CompletadoResultadoEspera = true;
												});
											}
											else
											{
												Espera.CompletadoResultadoEspera = false;
											}
										});
									}
								};

								this.PonModo(Modo.EDITAR_AVATAR);
							}
							else if(accion == AnadirMonedas.Accion.COMPARTIR)
							{
								// Share action. Only a confirmed share earns SP_COMPARTIR_RRSS,
								// and its payout follows the video reward above.
								Espera.MuestraEspera(true);
								
								Espera.OnOcultaEspera = null;

								Core.CompartirMuestra(delegate(bool compartido)
								                      {
									if(compartido)
									{
										Online.Logro(UsuarioLocal.Usuario.IdUsuario,
										             LogroDefinicion.Cual.SP_COMPARTIR_RRSS,
										             true,
										             delegate(Online.LogroStatus resultado,
										                      string codigo,
										                      int monedasRecompensa)
										             {
											if(resultado == Online.LogroStatus.CORRECTO)
											{
												UsuarioLocal.Usuario.Monedas = UsuarioLocal.Usuario.Monedas + monedasRecompensa;
												
												UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_COMPARTIR_RRSS].estado = 99;
												
												Core.OnCambioMonedas();

												anadirMonedas.OcultaBoton(AnadirMonedas.Accion.COMPARTIR,
												                          delegate()
												                          {
													Espera.CompletadoResultadoEspera = true;
												});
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
							else if(accion == AnadirMonedas.Accion.VALORAR)
							{
								// Rating action. Once the rating screen has shown, its OnFinal
								// result is sent to Online.Valorar: SI_GUSTA as the third
								// argument, ENVIADO or NO_GUSTA_CANCELAR as the fourth, and the
								// typed opinion as the fifth.
								this.pantallaValorar.Muestra(delegate()
								{
									this.pantallaValorar.OnFinal = delegate(PantallaValorar.Resultado resultado)
									{
										Espera.MuestraEspera(true);

										Online.Valorar(UsuarioLocal.Usuario.IdUsuario,
										               "sp",
										               resultado == PantallaValorar.Resultado.SI_GUSTA,
										               resultado == PantallaValorar.Resultado.ENVIADO ||
										               resultado == PantallaValorar.Resultado.NO_GUSTA_CANCELAR,
										               pantallaValorar.OpinionTexto,
										               delegate(Online.ValorarStatus resultadoValorar)
										               {
											Debug.Log(resultado);
											
											// Only ENVIADO and SI_GUSTA earn the rating
											// achievement. SI_GUSTA first opens the store page on
											// Android or iOS. Any other result just closes the
											// screen, and the wait outcome comes from the Valorar
											// call.
											if(resultado == PantallaValorar.Resultado.ENVIADO ||
											   resultado == PantallaValorar.Resultado.SI_GUSTA)
											{
												if(resultado == PantallaValorar.Resultado.SI_GUSTA)
												{
													if(Config.plataforma == Config.Plataforma.ANDROID)
													{
														AndroidUtils.AbreMarket(Config.spAndroidBundle);
													}
													
													if(Config.plataforma == Config.Plataforma.IOS)
													{
														IOSUtils.AbreStoreValorar(Config.spIOSId);
													}
												}

												Online.Logro(UsuarioLocal.Usuario.IdUsuario,
												             LogroDefinicion.Cual.SP_VALORAR_EN_GOOGLE,
												             true,
												             delegate(Online.LogroStatus resultadoLogro,
												                      string codigo,
												                      int monedasRecompensa)
												             {
													if(resultadoLogro == Online.LogroStatus.CORRECTO)
													{
														anadirMonedas.OcultaBoton(AnadirMonedas.Accion.VALORAR,
														                          delegate()
														                          {
															Espera.CompletadoResultadoEspera = true;

															this.pantallaValorar.Oculta(delegate()
															{
																// Coins are added only after the rating screen has
																// hidden. estado 99 is written only on Android and
																// iOS, so on other platforms the achievement entry
																// keeps its previous estado.
																UsuarioLocal.Usuario.Monedas = UsuarioLocal.Usuario.Monedas + monedasRecompensa;
																
																if(Config.plataforma == Config.Plataforma.ANDROID ||
																   Config.plataforma == Config.Plataforma.IOS)
																{
																	UsuarioLocal.Usuario.LogrosSportsParty[LogroDefinicion.Cual.SP_VALORAR_EN_GOOGLE].estado = 99;
																}
																
																Core.OnCambioMonedas();
															});
														});
													}
													else
													{
														Espera.CompletadoResultadoEspera = false;

														// If the achievement is refused, the rating screen
														// closes with no callback and no coins.
														this.pantallaValorar.Oculta(null);
													}
												});
											}
											else
											{
												Espera.CompletadoResultadoEspera = resultadoValorar == Online.ValorarStatus.CORRECTO;

												this.pantallaValorar.Oculta(null);
											}
										});
									};
								});
							}
						}
					};
					
					// Closing fades the background out with 0.5 and restores the captured mode
					// once the popup has hidden.
					anadirMonedas.OnCerrar = delegate()
					{
						if(!this.animando && this.modoActual == Modo.ANADIR_MONEDAS)
						{
							this.animando = true;
							
							SonidosMenu.PopupCerrar();

							fondoNegroGeneral.Oculta(0.5f);
							
							anadirMonedas.Oculta(delegate()
							{
								this.animando = false;

								this.modoActual = modoUltimo;
							});
						}
					};
				}
				break;
			// Energy popup, built like the coin shop: a captured return mode, a background dimmed
			// to 0.3, and OnBoton(cuantos) to spend a pack of cuantos blocks.
			case Modo.ANADIR_ENERGIA:
				if(!this.animando)
				{
					this.animando = true;

					Modo modoUltimo = this.modoActual;
					
					fondoNegroGeneral.Muestra(0.3f);
					
					SonidosMenu.PopupAbrir();

					anadirEnergia.Muestra(delegate()
					{
						this.animando = false;
						this.modoActual = Modo.ANADIR_ENERGIA;
					});
					
					anadirEnergia.OnBoton = delegate(int cuantos)
					{
						if(!this.animando && this.modoActual == Modo.ANADIR_ENERGIA)
						{
							this.animando = true;
							
							SonidosMenu.Boton();
							
							Espera.MuestraEspera(true);

							// Offline, a pack is used only while fewer than 5 blocks are charged.
							// The count is capped at 5, and reaching 5 zeroes the recharge
							// countdown. Example: 3 blocks plus a 5-pack gives 5, not 8, and 2
							// blocks plus a 1-pack gives 3. A 1-block pack takes from
							// PacksPequenos and a 5-block pack from PacksGrandes; any other size
							// changes neither.
							if(UsuarioLocal.Usuario.ModoOffline)
							{
								if(UsuarioLocal.Usuario.LastBloqueEnergiaCual < 5)
								{
									if(UsuarioLocal.Usuario.LastBloqueEnergiaCual + cuantos > 5)
									{
										UsuarioLocal.Usuario.LastBloqueEnergiaCual = 5;
									}
									else
									{
										UsuarioLocal.Usuario.LastBloqueEnergiaCual = UsuarioLocal.Usuario.LastBloqueEnergiaCual + cuantos;
									}

									if(UsuarioLocal.Usuario.LastBloqueEnergiaCual == 5)
									{
										Core.SegundosRestantes = 0;
									}
									
									if(cuantos == 1)
									{
										UsuarioLocal.Usuario.PacksPequenos--;
									}
									
									if(cuantos == 5)
									{
										UsuarioLocal.Usuario.PacksGrandes--;
									}
									
									Core.OnCambioPacks();
									
									Core.OnCambioEnergia();

									Espera.CompletadoResultadoEspera = true;
									
									this.animando = false;
								}
								else
								{
									// A full bar shows a notice, and animando is cleared only when
									// that notice is dismissed.
									this.aviso.Muestra(500,
									                   200,
									                   "Ya tienes todos tus bloques de energia cargados",
									                   "¡Ups!");
									this.aviso.OnClick = delegate()
									{
										this.aviso.Oculta();
										this.animando = false;
									};
									
									Espera.CompletadoResultadoEspera = false;
								}
							}
							else
							{
								// Online, there is no local full-bar check, and
								// Online.AnadeEnergia decides. On CORRECTO, the same cap,
								// countdown and pack updates run, plus the energy sound for
								// cuantos.
								Online.AnadeEnergia(UsuarioLocal.Usuario.IdUsuario,
								                    cuantos,
								                    delegate(Online.AnadeEnergiaStatus resuldado)
								                    {
									if(resuldado == Online.AnadeEnergiaStatus.CORRECTO)
									{
										if(UsuarioLocal.Usuario.LastBloqueEnergiaCual + cuantos > 5)
										{
											UsuarioLocal.Usuario.LastBloqueEnergiaCual = 5;
										}
										else
										{
											UsuarioLocal.Usuario.LastBloqueEnergiaCual = UsuarioLocal.Usuario.LastBloqueEnergiaCual + cuantos;
										}

										if(UsuarioLocal.Usuario.LastBloqueEnergiaCual == 5)
										{
											Core.SegundosRestantes = 0;
										}
										
										if(cuantos == 1)
										{
											UsuarioLocal.Usuario.PacksPequenos--;
										}
										
										if(cuantos == 5)
										{
											UsuarioLocal.Usuario.PacksGrandes--;
										}
	
										Core.OnCambioPacks();
										
										Core.OnCambioEnergia();
										
										SonidosMenu.Energia(cuantos);
									
										Espera.CompletadoResultadoEspera = true;
										
										this.animando = false;
									}
									else
									{
										this.aviso.Muestra(500,
										                   200,
										                   Online.AnadeEnergiaMensaje,
										                   "¡Ups!");
										this.aviso.OnClick = delegate()
										{
											this.aviso.Oculta();
											this.animando = false;
										};
										
										Espera.CompletadoResultadoEspera = false;
									}
								});
							}
						}
					};
					
					anadirEnergia.OnCerrar = delegate()
					{
						if(!this.animando && this.modoActual == Modo.ANADIR_ENERGIA)
						{
							this.animando = true;
							
							SonidosMenu.PopupCerrar();

							fondoNegroGeneral.Oculta(0.5f);
							
							anadirEnergia.Oculta(delegate()
							{
								this.animando = false;

								this.modoActual = modoUltimo;
							});
						}
					};
				}
				break;
			case Modo.EDITAR_AVATAR:
				// Avatar and account editor, opened from the entrance screen after registration,
				// from the coin shop's email action, or from the avatar panel. The close button is
				// hidden only when coming from the entrance screen, so a new account must save to
				// continue.
				editorDatosUsuario.CerrarVisible = true;

				if(this.modoActual == Modo.PANTALLA_ENTRADA)
				{
					editorDatosUsuario.CerrarVisible = false;

					if(!this.animando)
					{
						this.animando = true;
						
						this.pantallaEntrada.Oculta(delegate()
						{
							SonidosMenu.PopupAbrir();

							editorDatosUsuario.Muestra(delegate()
							{
								this.modoActual = Modo.EDITAR_AVATAR;
								this.animando = false;
							},
							false);
						});
					}
				}
				else if(this.modoActual == Modo.ANADIR_MONEDAS)
				{
					if(!this.animando)
					{
						this.animando = true;

						this.anadirMonedas.Oculta();

						// Coming from the coin shop, the shop hides without its own close handler,
						// and the wait opened by the email action ends as failed. The dim
						// background stays from the shop, and the editor opens in its true
						// variant.
						Espera.CompletadoResultadoEspera = false;

						editorDatosUsuario.Muestra(delegate()
						{
							this.animando = false;
							
							this.modoActual = Modo.EDITAR_AVATAR;
						},
						true);
					}
				}
				else
				{
					if(!this.animando)
					{
						this.animando = true;
						
						SonidosMenu.PopupAbrir();
						
						fondoNegroGeneral.Muestra(0.3f);
						
						editorDatosUsuario.Muestra(delegate()
						{
							this.animando = false;
							this.modoActual = Modo.EDITAR_AVATAR;
						},
						false);
					}
				}				
				
				// De donde venimos?
				
				Modo modoUltimoLocal = this.modoActual;
				
				// Return mode. modoActual still holds the source screen, because the branches
				// above change it only in callbacks. A coin-shop source is replaced by the active
				// island, since the shop has already been hidden.
				if(this.modoActual == Modo.ANADIR_MONEDAS)
				{
					if(this.cambioIslas.IslaActiva == CambioIslas.Isla.SPORTS_PARTY)
					{
						modoUltimoLocal = Modo.ISLA_SPORTS_PARTY;
					}
					
					if(this.cambioIslas.IslaActiva == CambioIslas.Isla.SPORTS_CLASSIC)
					{
						modoUltimoLocal = Modo.ISLA_SPORTS_CLASSIC;
					}
				}
				
				Action callbackGuardadoEntrada = null;
				
				// Shared finish for every successful save. callbackGuardadoEntrada must run before
				// modoActual is assigned, because it changes the captured modoUltimoLocal to
				// ISLA_SPORTS_PARTY. The email-for-coins hook then fires with whether Email is
				// non-empty and is disarmed. Closing without saving skips all of this, so the hook
				// stays armed.
				Action callbackGuardado = delegate()
				{
					this.animando = false;
					
					if(callbackGuardadoEntrada != null)
					{
						callbackGuardadoEntrada();
					}
					
					this.modoActual = modoUltimoLocal;
					
					if(Core.esperandoMailParaMonedas)
					{
						Core.EmailRellenado(!UsuarioLocal.Usuario.Email.Equals(string.Empty));
						
						Core.esperandoMailParaMonedas = false;
					}
				};
				
				if(this.modoActual == Modo.PANTALLA_ENTRADA)
				{
					// For a new account coming from the entrance screen, saving lands on the party
					// island with the one-time classic hint, top bar, avatar and daily reward
					// check. The callback sets itself to null after running.
					callbackGuardadoEntrada = delegate()
					{
						modoUltimoLocal = Modo.ISLA_SPORTS_PARTY;

						if(!AvisosUsuario.AvisoIslaClassic)
						{
							AvisosUsuario.AvisoIslaClassic = true;
							
							this.cambioIslas.AvisoIslaClassic();
						}
						
						this.barrasSuperiores.Muestra();
						
						if(UsuarioLocal.Usuario.Logueado || UsuarioLocal.Usuario.EsAnonimo)
						{
							this.avatarUsuario.Muestra();
						}

						CompruebaAccesoDiario();

						callbackGuardadoEntrada = null;
					};
				}
				
				// A copy of the avatar features is taken as the editor opens. Closing without
				// saving puts this copy back, dropping any changes made to the array in the
				// meantime.
				int[] editorDatosUsuarioOldAvatar = (int[]) UsuarioLocal.Usuario.CaracteristicasAvatar.Clone();
				
				editorDatosUsuario.onCerrar = delegate()
				{
					if(!this.animando && this.modoActual == Modo.EDITAR_AVATAR)
					{
						this.animando = true;
						
						SonidosMenu.PopupCerrar();
						
						UsuarioLocal.Usuario.CaracteristicasAvatar = editorDatosUsuarioOldAvatar;
						
						this.fondoNegroGeneral.Oculta();
						
						editorDatosUsuario.Oculta(delegate()
						{
							this.animando = false;
							this.modoActual = modoUltimoLocal;
						});					
					}
				};
				
				// Save chain. The avatar is sent first and must succeed; then the age flag is
				// stored locally. If requested, the email and then the password are changed, each
				// only after the previous step succeeded, with passwords sent as
				// Seguridad.HasheaCadenaSalt hashes. Any failure shows the message, leaves the
				// editor open and clears animando when dismissed. Every success hides the editor
				// and runs callbackGuardado.
				editorDatosUsuario.OnGuardado = delegate()
				{
					if(!this.animando && this.modoActual == Modo.EDITAR_AVATAR)
					{
						this.animando = true;
						
						Espera.MuestraEspera(true);
						
						Espera.OnOcultaEspera = null;
						
						Online.AvatarUsuario(UsuarioLocal.Usuario.IdUsuario,
						                     UsuarioLocal.Usuario.Avatar,
						                     delegate(Online.AvatarUsuarioStatus resultadoCambioAvatar)
						                     {
							if(resultadoCambioAvatar == Online.AvatarUsuarioStatus.CORRECTO)
							{
								UsuarioLocal.Usuario.MayorEdad = editorDatosUsuario.MayorEdad;
								
								if(editorDatosUsuario.CambioEmail ||
								   editorDatosUsuario.CambioPassword)
								{
									if(editorDatosUsuario.CambioEmail)
									{
										Online.EmailUsuario(UsuarioLocal.Usuario.IdUsuario,
										                    editorDatosUsuario.NuevoEmail,
										                    editorDatosUsuario.MayorEdad,
										                    delegate(Online.EmailUsuarioStatus resultadoCambioEmail)
										                    {
											if(resultadoCambioEmail == Online.EmailUsuarioStatus.CORRECTO)
											{
												UsuarioLocal.Usuario.Email = editorDatosUsuario.NuevoEmail;
												
												if(editorDatosUsuario.CambioPassword)
												{
													Online.CambiaPassword(UsuarioLocal.Usuario.IdUsuario,
													                      Seguridad.HasheaCadenaSalt(editorDatosUsuario.AntiguoPassword),
													                      Seguridad.HasheaCadenaSalt(editorDatosUsuario.NuevoPassword),
													                      delegate(Online.CambiaPasswordStatus resultadoCambioPassword)
													{
														if(resultadoCambioPassword == Online.CambiaPasswordStatus.CORRECTO)
														{
															this.animando = false;							
															
															Espera.CompletadoResultadoEspera = true;

															SonidosMenu.PopupCerrar();
															
															this.fondoNegroGeneral.Oculta();
															
															editorDatosUsuario.Oculta(delegate()
															{
																callbackGuardado();
															});
														}
														else
														{					
															Espera.CompletadoResultadoEspera = false;
															
															this.aviso.Muestra(500,
															                   200,
															                   "Ocurrió un error\n\n" + Online.CambiaPasswordMensaje,
															                   "Error");
															
															this.aviso.OnClick = delegate()
															{
																this.aviso.Oculta();
																this.animando = false;
															};
														}
													});
												}
												else
												{
													this.animando = false;							
													
													Espera.CompletadoResultadoEspera = true;

													SonidosMenu.PopupCerrar();
													
													this.fondoNegroGeneral.Oculta();
													
													editorDatosUsuario.Oculta(delegate()
													{
														callbackGuardado();
													});
												}
											}
											else
											{
												Espera.CompletadoResultadoEspera = false;
												
												this.aviso.Muestra(500,
												                   200,
												                   "Ocurrió un error\n\n" + Online.EmailUsuarioMensaje,
												                   "Error");
												
												this.aviso.OnClick = delegate()
												{
													this.aviso.Oculta();
													this.animando = false;
												};
											}
										});
									}
									else
									{
										Online.CambiaPassword(UsuarioLocal.Usuario.IdUsuario,
										                      Seguridad.HasheaCadenaSalt(editorDatosUsuario.AntiguoPassword),
										                      Seguridad.HasheaCadenaSalt(editorDatosUsuario.NuevoPassword),
										                      delegate(Online.CambiaPasswordStatus resultadoCambioPassword)
										                      {
											if(resultadoCambioPassword == Online.CambiaPasswordStatus.CORRECTO)
											{
												this.animando = false;							
												
												Espera.CompletadoResultadoEspera = true;

												SonidosMenu.PopupCerrar();
												
												this.fondoNegroGeneral.Oculta();
												
												editorDatosUsuario.Oculta(delegate()
												{
													callbackGuardado();
												});
											}
											else
											{					
												Espera.CompletadoResultadoEspera = false;
												
												this.aviso.Muestra(500,
												                   200,
												                   "Ocurrió un error\n\n" + Online.CambiaPasswordMensaje,
												                   "Error");
												
												this.aviso.OnClick = delegate()
												{
													this.aviso.Oculta();
													this.animando = false;
												};
											}
										});
									}
								}
								else
								{
									this.animando = false;							
									
									Espera.CompletadoResultadoEspera = true;

									SonidosMenu.PopupCerrar();
									
									this.fondoNegroGeneral.Oculta();
									
									editorDatosUsuario.Oculta(delegate()
									{
										callbackGuardado();
									});
								}
							}
							else
							{
								Espera.CompletadoResultadoEspera = false;
								
								this.aviso.Muestra(500,
								                   200,
								                   "Ocurrió un error al guardar los datos",
								                   "Error");
								
								this.aviso.OnClick = delegate()
								{
									this.aviso.Oculta();
									this.animando = false;
								};
							}
						});
					}
				};
				break;
			default:
				// Modes without a case, the ones only ever assigned to modoActual, end up here and
				// change nothing.
				Debug.LogWarning("Modo no encontrado " + modoDestino);
				break;
			}
		}
	}
}
