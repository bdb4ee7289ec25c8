using UnityEngine;

namespace CyvaRex.SportsParty
{
	/// <summary>
	/// Componente para puntos de anclaje de los bocadillos de aviso en la tienda.
	/// </summary>
	public class PuntoBocadillo : MonoBehaviour
	{		
		/// <value>El modo de bocadillo del punto determina si se muestra si no hay nada seleccionado o el objeto del punto está seleccionado.</value>
		public Bocadillo.Modo modoBocadillo;

		/// <value>El tamaño del bocadillo en este punto.</value>
		public Bocadillo.Tamano tamanoBocadillo;

		/// <value>La orientación del bocadillo en este punto.</value>
		public Bocadillo.Orientacion orientacionBocadillo = Bocadillo.Orientacion.INFERIOR_DERECHA;

		/// <value>La posición global del punto de bocadillo.</value>
		public Vector3 position
		{
			get
			{
				// The position is read fresh from the RectTransform each time in world space, so
				// it follows any movement of the point.
				return this.GetComponent<RectTransform>().position;
			}
		}
	}
}
