// Part of the stand-in for the Unity engine (see README.md): the things a coroutine may
// yield. Motor decides when a coroutine waiting on each of them goes on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	// Like Unity's: an IEnumerator that keeps the coroutine waiting while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour dueno;
		internal readonly Stack<IEnumerator> pila = new Stack<IEnumerator>();
		internal object espera;        // what it waits on
		internal int fotograma, paso;  // frame / fixed step when it yielded
		internal float hasta;          // scaled time a WaitForSeconds ends
		internal bool terminada;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float segundos;
		public WaitForSeconds(float seconds) { segundos = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
