// Part of the stand-in for the Unity engine (see README.md): Motor is the part Unity's own
// player does. The host registers scenes and templates and runs the frames; inside, it keeps
// the live objects, runs the life cycle (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnGUI, OnDisable, OnDestroy), the coroutines, SendMessage, Instantiate and the
// destruction at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Motor
	{
		// ---------------- host API ----------------

		/// <summary>SceneManager.LoadSceneAsync(nombre, Additive) and CargaEscena run this builder.</summary>
		public static void RegistraEscena(string nombre, Action constructor) => constructores[nombre] = constructor;

		/// <summary>Resources.Load(nombre) returns it. The template leaves the world (no life cycle,
		/// not found by Find): build it inside a scene builder so that none of its scripts wake.</summary>
		public static void RegistraRecurso(string nombre, Object plantilla)
		{
			recursos[nombre] = plantilla;
			var g = plantilla as GameObject ?? (plantilla as Component)?.gameObject;
			if (g != null && g.enMundo) { g.padre?.hijos.Remove(g); g.padre = null; SaleDelMundo(g); }
		}

		/// <summary>The PlayerPrefs file; setting it loads it (a missing file means empty prefs).</summary>
		public static string FicheroPreferencias { get => PlayerPrefs.fichero; set => PlayerPrefs.Abre(value); }

		/// <summary>The Android bundles installed on the stand-in device (AndroidJavaObject's compruebaApp).</summary>
		public static HashSet<string> AppsInstaladas = new HashSet<string>();

		/// <summary>Runs the builder now; Awake/OnEnable of its active objects run after it returns.</summary>
		public static void CargaEscena(string nombre) => Construye(nombre);

		/// <summary>Key state for the following frames.</summary>
		public static void Tecla(KeyCode tecla, bool pulsada) => Input.Pon(tecla, pulsada);

		/// <summary>Runs one frame on the real clock.</summary>
		public static void Fotograma()
		{
			float ahora = Time.realtimeSinceStartup, dt = Time.frameCount == 0 ? 0.02f : ahora - ultimo;
			ultimo = ahora;
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			float delta = Math.Min(dt, 1f / 3) * Time.timeScale;
			Time.deltaTime = delta;
			Time.time += delta;
			Input.NuevoFotograma();

			var cargas = pendientes.ToArray();
			pendientes.Clear();
			foreach (var (nombre, op) in cargas) { Construye(nombre); op.isDone = true; }

			foreach (var m in activos.ToArray())
				if (m.vivo && !m.iniciado) { m.iniciado = true; Llama(m, "Start"); }

			acumulado += delta;
			while (Time.fixedDeltaTime > 0 && acumulado >= Time.fixedDeltaTime)
			{
				acumulado -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				pasoFijo++;
				Todos("FixedUpdate");
				Corrutinas(Fase.Fija);
			}
			Time.deltaTime = delta;

			Todos("Update");
			Corrutinas(Fase.Normal);
			Todos("LateUpdate");
			Todos("OnGUI");
			GUI.BotonPulsado = null;   // a press on a button no OnGUI drew this frame is lost, as in Unity
			Corrutinas(Fase.Final);

			foreach (var d in diferidos.ToArray())
				if (Time.time >= d.Item2) { diferidos.Remove(d); Destruye(d.Item1); }
			while (porDestruir.Count > 0)
			{
				var o = porDestruir[0];
				porDestruir.RemoveAt(0);
				DestruyeYa(o);
			}
			vivos.RemoveAll(g => g.destruido);
		}

		/// <summary>Destroys every object and clears scenes, templates, keys, touches and time.</summary>
		public static void Reinicia()
		{
			foreach (var g in vivos) Marca(g);
			foreach (var o in recursos.Values) if (o is GameObject g) Marca(g); else if (o != null) o.destruido = true;
			foreach (var c in corrutinas) c.terminada = true;
			vivos.Clear(); activos.Clear(); corrutinas.Clear(); porDestruir.Clear(); diferidos.Clear();
			constructores.Clear(); recursos.Clear(); escenas.Clear(); pendientes.Clear();
			enConstruccion = null; nacidos = null; nacidosSet = null;
			Input.Reinicia();
			Time.Reinicia();
			ultimo = 0; acumulado = 0; pasoFijo = 0;
		}

		// ---------------- state ----------------

		internal static readonly List<GameObject> vivos = new List<GameObject>();   // every object in the world
		static readonly List<MonoBehaviour> activos = new List<MonoBehaviour>();     // OnEnable'd and not OnDisable'd
		static readonly List<Coroutine> corrutinas = new List<Coroutine>();
		static readonly List<Object> porDestruir = new List<Object>();
		static readonly List<(Object, float)> diferidos = new List<(Object, float)>();      // Destroy(obj, t): the game time it goes
		static readonly Dictionary<string, Action> constructores = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> recursos = new Dictionary<string, Object>();
		static readonly List<string> escenas = new List<string>();                   // loaded, in order
		static readonly List<(string, AsyncOperation)> pendientes = new List<(string, AsyncOperation)>();
		static string enConstruccion;                                                // scene whose builder runs
		static List<GameObject> nacidos; static HashSet<GameObject> nacidosSet;      // objects to wake after it
		static float ultimo, acumulado;
		static int pasoFijo;
		enum Fase { Normal, Fija, Final }
		static Fase fase = Fase.Normal;

		// ---------------- scenes and templates ----------------

		static void Construye(string nombre)
		{
			if (!constructores.TryGetValue(nombre, out var constructor))
				throw new ArgumentException("Scene not registered with Motor.RegistraEscena: " + nombre);
			if (!escenas.Contains(nombre)) escenas.Add(nombre);
			var (escenaAntes, antes, antesSet) = (enConstruccion, nacidos, nacidosSet);
			var hechos = new List<GameObject>();
			(enConstruccion, nacidos, nacidosSet) = (nombre, hechos, new HashSet<GameObject>());
			try { constructor(); }
			finally { (enConstruccion, nacidos, nacidosSet) = (escenaAntes, antes, antesSet); }
			if (nacidos != null) { foreach (var g in hechos) Nacido(g); return; }  // a builder inside a builder
			foreach (var g in hechos)
				if (!g.destruido && g.enMundo && g.activeInHierarchy) Despierta(g, false);
		}

		static void Nacido(GameObject g) { if (nacidosSet.Add(g)) nacidos.Add(g); }

		internal static void PideEscena(string nombre, AsyncOperation op) => pendientes.Add((nombre, op));

		internal static bool DescargaEscena(string nombre)
		{
			if (!escenas.Remove(nombre)) return false;
			foreach (var g in vivos) if (g.padre == null && g.escena == nombre) Destruye(g);
			return true;
		}

		internal static Object Recurso(string nombre)
		{
			if (recursos.TryGetValue(nombre, out var o)) return o;
			Debug.LogWarning("Resources.Load: nothing registered as " + nombre);
			return null;
		}

		// A new GameObject enters the world (called from its constructor).
		internal static void Nace(GameObject g)
		{
			g.enMundo = true;
			g.escena = enConstruccion ?? (escenas.Count > 0 ? escenas[0] : null);
			vivos.Add(g);
			if (nacidos != null) Nacido(g);
		}

		static void SaleDelMundo(GameObject g)
		{
			if (g.activeInHierarchy) Apaga(g);
			g.enMundo = false;
			vivos.Remove(g);
			foreach (var h in g.hijos) SaleDelMundo(h);
		}

		static void Marca(GameObject g)
		{
			g.destruido = true;
			foreach (var c in g.componentes) c.destruido = true;
			foreach (var h in g.hijos) Marca(h);
		}

		// ---------------- life cycle ----------------

		static bool Despertable(GameObject g) => nacidos == null && g.enMundo && !g.destruido && g.activeInHierarchy;

		// Awake (once) and OnEnable of the object's scripts; then its active children if asked.
		static void Despierta(GameObject g, bool hijos)
		{
			foreach (var c in g.componentes.ToArray())
			{
				if (!g.activeInHierarchy || g.destruido) return;
				if (c is MonoBehaviour m && !m.destruido) DespiertaScript(m);
			}
			if (hijos)
				foreach (var h in g.hijos.ToArray())
					if (h.activo && g.activeInHierarchy) Despierta(h, true);
		}

		static void DespiertaScript(MonoBehaviour m)
		{
			if (!m.despierto) { m.despierto = true; Llama(m, "Awake"); }
			if (m.habilitado && !m.vivo && !m.destruido && m.go.activeInHierarchy)
			{
				m.vivo = true;
				activos.Add(m);
				Llama(m, "OnEnable");
			}
		}

		static void Duerme(MonoBehaviour m)
		{
			if (!m.vivo) return;
			m.vivo = false;
			activos.Remove(m);
			Llama(m, "OnDisable");
		}

		// The object and its subtree leave the hierarchy's active set: OnDisable, and their coroutines end.
		static void Apaga(GameObject g)
		{
			foreach (var c in g.componentes.ToArray())
				if (c is MonoBehaviour m) { Duerme(m); ParaDe(m); }
			foreach (var h in g.hijos.ToArray()) if (h.activo) Apaga(h);
		}

		internal static void CambiaActivo(GameObject g, bool antes)
		{
			bool ahora = g.activeInHierarchy;
			if (antes == ahora || !g.enMundo || g.destruido) return;
			if (!ahora) Apaga(g);
			else if (nacidos != null) Agenda(g);
			else Despierta(g, true);
		}

		static void Agenda(GameObject g) { Nacido(g); foreach (var h in g.hijos) Agenda(h); }

		internal static void CambiaPadre(GameObject g, GameObject nuevo)
		{
			g.padre?.hijos.Remove(g);
			g.padre = nuevo;
			nuevo?.hijos.Add(g);
			if (nuevo == null && g.escena == null) g.escena = escenas.Count > 0 ? escenas[0] : null;
		}

		internal static void CambiaHabilitado(Behaviour b)
		{
			if (!(b is MonoBehaviour m) || !m.despierto || !Despertable(m.go)) return;
			if (m.habilitado) DespiertaScript(m); else Duerme(m);
		}

		internal static void Anadido(Component c)
		{
			if (!(c is MonoBehaviour m)) return;
			if (nacidos != null) { if (c.go.enMundo) Nacido(c.go); }
			else if (Despertable(c.go)) DespiertaScript(m);
		}

		// Calls one magic method on each live, started script.
		static void Todos(string metodo)
		{
			foreach (var m in activos.ToArray())
				if (m.vivo && m.iniciado) Llama(m, metodo);
		}

		static void Llama(MonoBehaviour m, string metodo)
		{
			var mi = Metodo(m.GetType(), metodo, false);
			if (mi == null) return;
			try
			{
				if (mi.Invoke(m, null) is IEnumerator rutina) IniciaCorrutina(m, rutina);
			}
			catch (TargetInvocationException e) { Falla(m, metodo, e.InnerException); }
		}

		static void Falla(Object o, string donde, Exception e) => Debug.LogError($"{e.GetType().Name} in {o?.name}.{donde}: {e.Message}\n{e.StackTrace}");

		// Methods by name, private ones of base classes included (cached per type).
		static readonly Dictionary<(Type, string, bool), MethodInfo> metodos = new Dictionary<(Type, string, bool), MethodInfo>();
		static MethodInfo Metodo(Type tipo, string nombre, bool conParametro)
		{
			if (metodos.TryGetValue((tipo, nombre, conParametro), out var mi)) return mi;
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = tipo; mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(f))
					if (m.Name == nombre && !m.IsGenericMethodDefinition && (m.GetParameters().Length == 0 || conParametro && m.GetParameters().Length == 1)) { mi = m; break; }
			return metodos[(tipo, nombre, conParametro)] = mi;
		}

		// ---------------- SendMessage ----------------

		internal static void EnviaMensaje(GameObject g, string nombre, object valor, bool conValor)
		{
			bool recibido = false;
			foreach (var c in g.componentes.ToArray())
			{
				if (!(c is MonoBehaviour m) || m.destruido) continue;
				var mi = Metodo(m.GetType(), nombre, true);
				if (mi == null) continue;
				recibido = true;
				var ps = mi.GetParameters();
				try { mi.Invoke(m, ps.Length == 0 ? null : new[] { Ajusta(valor, ps[0].ParameterType) }); }
				catch (TargetInvocationException e) { Falla(m, nombre, e.InnerException); }
			}
			if (!recibido) Debug.LogError($"SendMessage {nombre} has no receiver! ({g.name})");
		}

		static object Ajusta(object v, Type t)
		{
			if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(v)) return v;
			return v is IConvertible && t.IsPrimitive ? Convert.ChangeType(v, t) : v;
		}

		// ---------------- coroutines ----------------

		internal static Coroutine IniciaCorrutina(MonoBehaviour m, IEnumerator rutina)
		{
			if (rutina == null) return null;
			if (m.destruido || !m.go.enMundo || !m.go.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the game object '{m.name}' is inactive!");
				return null;
			}
			var c = new Coroutine { dueno = m };
			c.pila.Push(rutina);
			corrutinas.Add(c);
			Avanza(c);
			return c;
		}

		internal static void ParaCorrutina(Coroutine c) { if (c != null) c.terminada = true; }

		static void ParaDe(MonoBehaviour m)
		{
			foreach (var c in corrutinas) if (c.dueno == m) c.terminada = true;
		}

		static void Corrutinas(Fase f)
		{
			fase = f;
			foreach (var c in corrutinas.ToArray())
				if (!c.terminada && Lista(c)) Avanza(c);
			corrutinas.RemoveAll(c => c.terminada);
			fase = Fase.Normal;
		}

		static bool Lista(Coroutine c)
		{
			switch (c.espera)
			{
				case WaitForFixedUpdate _: return fase == Fase.Fija && pasoFijo > c.paso;
				case WaitForEndOfFrame _: return fase == Fase.Final && Time.frameCount >= c.fotograma;
				case WaitForSeconds _: return fase == Fase.Normal && Time.frameCount > c.fotograma && Time.time >= c.hasta;
				case Coroutine otra: return fase == Fase.Normal && otra.terminada;
				case AsyncOperation op: return fase == Fase.Normal && op.isDone && Time.frameCount > c.fotograma;
				default: return fase == Fase.Normal && Time.frameCount > c.fotograma;
			}
		}

		// Runs the coroutine to its next wait; a yielded IEnumerator runs to its end first.
		static void Avanza(Coroutine c)
		{
			while (!c.terminada)
			{
				var e = c.pila.Peek();
				bool sigue;
				try { sigue = e.MoveNext(); }
				catch (Exception ex) { Falla(c.dueno, "coroutine", ex); c.terminada = true; return; }
				if (c.terminada) return;
				if (!sigue)
				{
					c.pila.Pop();
					if (c.pila.Count == 0) c.terminada = true;
					continue;
				}
				var y = e.Current;
				if (y is IEnumerator anidada) { c.pila.Push(anidada); continue; }
				c.espera = y;
				c.fotograma = Time.frameCount + (y is WaitForEndOfFrame && fase == Fase.Final ? 1 : 0);
				c.paso = pasoFijo;
				if (y is WaitForSeconds w) c.hasta = Time.time + w.segundos;
				return;
			}
		}

		// ---------------- destruction ----------------

		internal static void Destruye(Object o, float hora) => diferidos.Add((o, hora));

		internal static void Destruye(Object o)
		{
			if (o == null || porDestruir.Contains(o)) return;
			porDestruir.Add(o);
		}

		static void DestruyeYa(Object o)
		{
			if (o.destruido) return;
			if (o is GameObject g)
			{
				if (g.enMundo && g.activeInHierarchy) Apaga(g);
				g.padre?.hijos.Remove(g);
				Elimina(g);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour m) { Duerme(m); ParaDe(m); if (m.despierto) Llama(m, "OnDestroy"); }
				c.go?.componentes.Remove(c);
				c.destruido = true;
			}
			else if (!(o is Component)) o.destruido = true;
		}

		static void Elimina(GameObject g)
		{
			foreach (var h in g.hijos.ToArray()) Elimina(h);
			foreach (var c in g.componentes)
				if (c is MonoBehaviour m) { ParaDe(m); if (m.despierto) Llama(m, "OnDestroy"); }
			Marca(g);
		}

		// ---------------- Instantiate ----------------

		internal static Object Clona(Object original, Vector3? posicion = null, Quaternion? rotacion = null)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var fuente = original as GameObject ?? (original as Component)?.gameObject;
			if (fuente == null) { var copia = original.CopiaSuperficial(); copia.destruido = false; return copia; }

			var mapa = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var raiz = CopiaArbol(fuente, mapa);
			var pares = new List<KeyValuePair<object, object>>(mapa);
			foreach (var par in pares)
				if (par.Key is Component c) CopiaCampos(c, par.Value, c.GetType(), mapa);
			raiz.name = fuente.name + "(Clone)";
			if (posicion.HasValue) raiz.transform.position = posicion.Value;
			if (rotacion.HasValue) raiz.transform.rotation = rotacion.Value;
			Entra(raiz);
			if (nacidos == null && raiz.activeInHierarchy) Despierta(raiz, true);
			return (Object)mapa[original];
		}

		static GameObject CopiaArbol(GameObject g, Dictionary<object, object> mapa)
		{
			var n = new GameObject(g.name, false) { tag = g.tag, activo = g.activo };
			mapa[g] = n;
			n.componentes.Clear();
			foreach (var c in g.componentes)
			{
				var k = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)k).habilitado = b.habilitado;
				n.Agrega(k);
				mapa[c] = k;
			}
			foreach (var h in g.hijos) { var hn = CopiaArbol(h, mapa); hn.padre = n; n.hijos.Add(hn); }
			return n;
		}

		static void Entra(GameObject g)
		{
			Nace(g);
			foreach (var h in g.hijos) Entra(h);
		}

		// Field by field, base classes included; the engine's own bookkeeping is left out.
		static void CopiaCampos(object de, object a, Type tipo, Dictionary<object, object> mapa)
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = tipo; t != null && t != typeof(object) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
				&& t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var campo in t.GetFields(f))
				{
					var v = Copia(campo.GetValue(de), mapa, false);
					if (v != NoTocar) campo.SetValue(a, v);
				}
		}

		static readonly object NoTocar = new object();

		// References into the copied tree go to the copy; other engine objects are kept;
		// arrays, lists and [Serializable] classes are copied; any other object is left as
		// the new component's own constructor made it (Unity does not copy what it does not serialize).
		static object Copia(object v, Dictionary<object, object> mapa, bool enColeccion)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return mapa.TryGetValue(o, out var c) ? c : o;
			if (mapa.TryGetValue(v, out var hecho)) return hecho;
			var t = v.GetType();
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				mapa[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(Copia(a.GetValue(i), mapa, true), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				mapa[v] = n;
				foreach (var x in (IList)v) n.Add(Copia(x, mapa, true));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System"))
			{
				var n = RuntimeHelpers.GetUninitializedObject(t);
				mapa[v] = n;
				CopiaCampos(v, n, t, mapa);
				return n;
			}
			return enColeccion ? v : NoTocar;
		}
	}
}
