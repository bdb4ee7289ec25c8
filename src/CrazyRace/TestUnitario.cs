/*
 * Component that holds a Pista reference and an empty test method.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace{
	public class TestUnitario : MonoBehaviour {
	
		Pista pista;

		public void TestRecorrido(){
		}

	}

}
