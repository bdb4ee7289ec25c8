/*
 * Rotates the object every frame by 5 degrees per second around X and 2 around Z.
 */
using UnityEngine;

namespace CyvaRex.SportsParty
{
	/// <summary>
	/// Comportamiento del juego dummy.
	/// </summary>
	public class CuboDummy : MonoBehaviour 
	{
		void Update() 
		{
			transform.localEulerAngles += new Vector3 (5f*Time.deltaTime, 0f, 2f*Time.deltaTime);
		}
	}
}
