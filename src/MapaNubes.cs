/*
 * Scatters random cloud prefabs over a map grid, skipping grid points that fall inside this
 * object's 2D collider. InicializaNubes must run after Awake, which caches that collider.
 */
using UnityEngine;

namespace CyvaRex.SportsParty
{
	public class MapaNubes : MonoBehaviour
	{
		void Awake()
		{
			colliderNubes = GetComponent<Collider2D>();
		}
			
		public void InicializaNubes( Vector2 tamanoMapa )
		{
			tamanoMapaAncho = Mathf.FloorToInt( tamanoMapa.x );
			tamanoMapaAlto = Mathf.FloorToInt( tamanoMapa.y );

			// Steps 150 across and 100 down from the map's far corner while above zero, so a width
			// of 400 gives columns at 400, 250 and 100.
			for( int x = tamanoMapaAncho ; x > 0 ; x -= 150 ) {
				for( int y = tamanoMapaAlto ; y > 0 ; y -= 100 ) {
					if( !colliderNubes.OverlapPoint( transform.TransformPoint( new Vector2( x, y ) ) ) ) {
						// Integer Range excludes its upper bound, so this loads prefab 1, 2 or 3.
						int numeroNube = Random.Range( 1, 4 );
						GameObject nube = (GameObject) Instantiate( Resources.Load( "Nube " + numeroNube ) );
						nube.transform.SetParent( transform );
						nube.transform.localScale = new Vector3( Random.Range( 1, 3 ) == 1 ? 1f : -1f, 1f, 1f );
						nube.name = "Nube";

						RectTransform rectTransformNube = nube.GetComponent<RectTransform>();
						rectTransformNube.anchoredPosition = new Vector2( x, y );
					}
				}
			}
		}

		private Collider2D colliderNubes;
		private int tamanoMapaAncho;
		private int tamanoMapaAlto;
	}
}
