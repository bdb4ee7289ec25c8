// Part of the stand-in for the Unity engine (see README.md): Component, Behaviour and
// MonoBehaviour. The life cycle and the coroutines are run by Motor.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }
		public string tag => go.tag;
		public bool CompareTag(string tag) => go.CompareTag(tag);

		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		internal bool habilitado = true;
		public bool enabled
		{
			get => habilitado;
			set { if (habilitado == value) return; habilitado = value; Motor.CambiaHabilitado(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Life-cycle state kept by Motor.
		internal bool despierto, vivo, iniciado;

		public Coroutine StartCoroutine(IEnumerator routine) => Motor.IniciaCorrutina(this, routine);
		public void StopCoroutine(Coroutine routine) => Motor.ParaCorrutina(routine);
	}
}
