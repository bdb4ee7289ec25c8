// Part of the stand-in for the Unity engine (see README.md): UnityEngine.Object,
// the base of every engine object. A destroyed object compares equal to null ("fake null").

namespace UnityEngine
{
	public class Object
	{
		string nombre;
		internal bool destruido;

		public virtual string name { get => nombre; set => nombre = value; }

		public override string ToString() => name + " (" + GetType().Name + ")";
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destruido;
		public override int GetHashCode() => base.GetHashCode();
		internal Object CopiaSuperficial() => (Object)MemberwiseClone();

		static bool Nulo(Object o) => o is null || o.destruido;
		public static bool operator ==(Object x, Object y)
			=> Nulo(x) || Nulo(y) ? Nulo(x) && Nulo(y) : ReferenceEquals(x, y);
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object o) => !Nulo(o);

		// Destruction happens at the end of the current frame.
		public static void Destroy(Object obj) => Motor.Destruye(obj);
		// Or once t seconds of game time have passed.
		public static void Destroy(Object obj, float t) => Motor.Destruye(obj, Time.time + t);

		public static Object Instantiate(Object original) => Motor.Clona(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Motor.Clona(original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
			=> (T)Motor.Clona(original, position, rotation);

		// The first one on an active object.
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var g in Motor.vivos)
				if (g.activeInHierarchy)
					foreach (var c in g.componentes) if (c is T t) return t;
			return null;
		}
	}
}
