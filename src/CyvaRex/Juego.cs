/*
 * An abstract MonoBehaviour base for the minigames, with an empty, overridable Awake.
 */
using UnityEngine;

namespace CyvaRex
{
	namespace SportsParty
	{
		/// <summary>
		/// MonoBehaviour plantilla para los diversos miniJuegos.
		/// </summary>
		public abstract class Juego : MonoBehaviour
		{
			protected virtual void Awake()
			{
			}
		}
	}
}
