/*
 * Spins a vehicle's four wheel transforms on every physics step from the Velocidad and Giro of a
 * VehiculoFisicas, and draws a debug line up from each wheel. FixedUpdate does nothing until Init
 * has supplied the VehiculoFisicas.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace
{
	public class VehiculoRuedas : MonoBehaviour 
	{
		public Transform ruedaDelanteraIzquierda;
		public Transform ruedaDelanteraDerecha;
		public Transform ruedaTraseraIzquierda;
		public Transform ruedaTraseraDerecha;

		private VehiculoFisicas vehiculoFisicas;

		private float anguloRotacionRuedas;

		public void Init(VehiculoFisicas vehiculoFisicas)
		{
			this.vehiculoFisicas = vehiculoFisicas;
		}

		void FixedUpdate () 
		{
			if (this.vehiculoFisicas != null)
			{
				// The absolute speed is used so the wheels keep rolling the same way when
				// Velocidad is negative.
				float velocidadAbsoluta = this.vehiculoFisicas.Velocidad;
				if (this.vehiculoFisicas.Velocidad < 0f)
				{
					velocidadAbsoluta = -velocidadAbsoluta;
				}

				// Animamos la rotación aparente de las ruedas
				this.anguloRotacionRuedas += velocidadAbsoluta;
				
				// Giro is scaled by 5 and subtracted on the left wheels but added on the right
				// wheels, all on the X Euler angle. With Giro 2, the left wheels sit 10 degrees
				// behind the rolling angle and the right wheels 10 degrees ahead.
				ruedaDelanteraIzquierda.localEulerAngles = new Vector3 (this.anguloRotacionRuedas - (this.vehiculoFisicas.Giro * 5f),
																0f,
																0f );
				ruedaDelanteraDerecha.localEulerAngles = new Vector3 (this.anguloRotacionRuedas + (this.vehiculoFisicas.Giro * 5f),
																0f,
																0f );
				ruedaTraseraIzquierda.localEulerAngles = new Vector3 (this.anguloRotacionRuedas - (this.vehiculoFisicas.Giro * 5f),
																0f,
																0f );
				ruedaTraseraDerecha.localEulerAngles = new Vector3 (this.anguloRotacionRuedas + (this.vehiculoFisicas.Giro * 5f),
																0f,
																0f );

				// Dibujamos los grounds
				Debug.DrawLine(	ruedaDelanteraIzquierda.position,
								ruedaDelanteraIzquierda.position + (ruedaDelanteraIzquierda.parent.TransformDirection(Vector3.up) * 0.8f),
								Color.yellow);
				// Each line runs 0.8 units along the wheel parent's up direction, and is only seen
				// where Unity draws debug lines.
				Debug.DrawLine(	ruedaDelanteraDerecha.position,
								ruedaDelanteraDerecha.position + (ruedaDelanteraDerecha.parent.TransformDirection(Vector3.up) * 0.8f),
								Color.yellow);
				Debug.DrawLine(	ruedaTraseraIzquierda.position,
								ruedaTraseraIzquierda.position + (ruedaTraseraIzquierda.parent.TransformDirection(Vector3.up) * 0.8f),
								Color.yellow);
				Debug.DrawLine(	ruedaTraseraDerecha.position,
								ruedaTraseraDerecha.position + (ruedaTraseraDerecha.parent.TransformDirection(Vector3.up) * 0.8f),
								Color.yellow);
			}
		}
	}
}
