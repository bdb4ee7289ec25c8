/*
 * Counts one passed flag on DirectorDeCarrera when a Player-tagged collider enters, then destroys
 * the flag so it counts only once.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace {
	public class Banderin : MonoBehaviour {

		void OnTriggerEnter(Collider other)
		{
			if (other.tag.Equals("Player"))
			{
				DirectorDeCarrera.Instance.BanderinesPasados += 1;
				Destroy(gameObject);
			}
		}
	}
}
