// Part of the stand-in for the Unity engine (see README.md): GameObject, a node of the
// scene tree holding its components (the first one is always its Transform).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// GameObject keeps its own parent, children and component list, and hands births, activation
	/// changes, added scripts and messages to Motor, which decides when scripts wake, sleep or get
	/// called; Find searches Motor's list of live objects.
	/// </summary>
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal GameObject padre;
		internal readonly List<GameObject> hijos = new List<GameObject>();
		internal readonly List<Component> componentes = new List<Component>();
		internal bool activo = true, enMundo;
		internal string escena;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool alMundo)
		{
			this.name = name;
			Agrega(new Transform());
			if (alMundo) Motor.Nace(this);
		}

		public string tag { get; set; } = "Untagged";
		public GameObject gameObject => this;
		public Transform transform => (Transform)componentes[0];
		public bool activeSelf => activo;
		public bool activeInHierarchy => activo && (padre == null || padre.activeInHierarchy);
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (activo == value) return;
			bool antes = activeInHierarchy;
			activo = value;
			Motor.CambiaActivo(this, antes);
		}

		internal Component Agrega(Component c)
		{
			c.go = this;
			componentes.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		/// <summary>
		/// This stub does not add the types a [RequireComponent] attribute on the added class
		/// names, unlike Unity, which adds any of them that are missing.
		/// </summary>
		public Component AddComponent(Type tipo)
		{
			if (typeof(Transform).IsAssignableFrom(tipo))
			{
				if (tipo.IsInstanceOfType(transform)) return transform;
				// Unity swaps the Transform for a RectTransform, keeping its values.
				var nuevo = (Transform)Activator.CreateInstance(tipo, true);
				nuevo.Copia(transform);
				transform.destruido = true;
				nuevo.go = this;
				componentes[0] = nuevo;
				return nuevo;
			}
			var c = Agrega((Component)Activator.CreateInstance(tipo, true));
			Motor.Anadido(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in componentes) if (c is T t) return t;
			return default;
		}
		public Component GetComponent(Type tipo)
		{
			foreach (var c in componentes) if (tipo.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var l = new List<T>();
			foreach (var c in componentes) if (c is T t) l.Add(t);
			return l.ToArray();
		}

		// Unity's default for these overloads: only active objects, this one included, depth first.
		public T GetComponentInChildren<T>()
		{
			var l = GetComponentsInChildren<T>();
			return l.Length > 0 ? l[0] : default;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			Recoge(l, includeInactive);
			return l.ToArray();
		}
		void Recoge<T>(List<T> l, bool inactivos)
		{
			if (!inactivos && !activeInHierarchy) return;
			foreach (var c in componentes) if (c is T t) l.Add(t);
			foreach (var h in hijos) h.Recoge(l, inactivos);
		}

		public void SendMessage(string methodName) => Motor.EnviaMensaje(this, methodName, null, false);
		public void SendMessage(string methodName, object value) => Motor.EnviaMensaje(this, methodName, value, true);

		// Active objects only; a name with '/' is a path ("/a/b" starts at a root).
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool desdeRaiz = name.StartsWith("/");
			var partes = name.TrimStart('/').Split('/', 2);
			foreach (var g in Motor.vivos)
			{
				if (g.name != partes[0] || !g.activeInHierarchy || (desdeRaiz && g.padre != null)) continue;
				if (partes.Length == 1) return g;
				var t = g.transform.Find(partes[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		// No mesh or collider: nothing is drawn or simulated.
		public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());
	}
}
