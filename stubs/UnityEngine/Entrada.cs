// Part of the stand-in for the Unity engine (see README.md): Input, from the key state the host
// sets with Motor.Tecla and the touches it puts in Input.toques.
using System.Collections.Generic;

namespace UnityEngine
{
	// Unity's numbering, since inspector data stores key codes by number.
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> host = new HashSet<KeyCode>();
		static HashSet<KeyCode> actual = new HashSet<KeyCode>(), anterior = new HashSet<KeyCode>();

		/// <summary>The touches of the current frame, set by the host (none by default).</summary>
		public static readonly List<Touch> toques = new List<Touch>();

		public static bool GetKey(KeyCode key) => actual.Contains(key);
		public static bool GetKeyDown(KeyCode key) => actual.Contains(key) && !anterior.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !actual.Contains(key) && anterior.Contains(key);
		public static int touchCount => toques.Count;
		public static Touch GetTouch(int index) => toques[index];

		internal static void Pon(KeyCode k, bool pulsada) { if (pulsada) host.Add(k); else host.Remove(k); }
		internal static void NuevoFotograma() { anterior = actual; actual = new HashSet<KeyCode>(host); }
		internal static void Reinicia() { host.Clear(); actual.Clear(); anterior.Clear(); toques.Clear(); }
	}
}
