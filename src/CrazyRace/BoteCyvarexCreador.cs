/*
 * Spawns one of two boat prefabs at this object's position and rotation on start and parents it
 * here.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace{
	public class BoteCyvarexCreador : MonoBehaviour {
    
		public GameObject prefabBoteCyvarexGrande;
		public GameObject prefabBoteCyvarexPequeño;

		void Start () {

            // Integer Random.Range gives 0 to 99, so only 0–4 pick the large prefab: a 5% chance.
            float azar = Random.Range(0, 100);
            GameObject instantiation;
            if (azar < 5) {

                instantiation = Instantiate(prefabBoteCyvarexGrande, transform.position, transform.rotation);

            } 
            else {
                instantiation = Instantiate(prefabBoteCyvarexPequeño, transform.position, transform.rotation);
            }
            instantiation.transform.SetParent(gameObject.transform);

		
	}
	
}
}
