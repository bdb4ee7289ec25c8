/*
 * Holds a car's mass, acceleration, top speed, turning angle and skin id, and builds random cars
 * from stat ranges. Nivel turns a reference car's skin into a level from 1 to 3; Generar draws
 * each stat from a slice of its range picked by that level, higher per level; the shorter Generar
 * chains both.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace{
    public class Coche {
        
        public float masa;
        public float aceleracion;
        public float velocidad;
        public float anguloGiro;
        public IdCoches id;



		// Constructor por defecto
		public Coche():this((IdCoches)Random.Range(0,6),900,11, 0.04f,20){
		}

		//Constructores normales
        public Coche(IdCoches id, float aceleracion, float capVelocidad, float anguloGiro,float mass) {

            // Argument order is id, acceleration, speed cap, turning angle, mass; the default
            // constructor passes 900, 11, 0.04 and 20 in that order with a random skin from 0 to
            // 5.
            this.id = id;
            masa = mass;
            this.aceleracion = aceleracion;
            velocidad = capVelocidad;
            this.anguloGiro = anguloGiro;
            
        }

		//GENERADORES
		// 1.- ELige un Nivel (return).
		public static int Nivel  (Coche cocheReferencia, Vector2 aceleracionRango, Vector2 velocidadRango, Vector2 manejoRango, Vector2 pesoRango) {

			Debug.Log ("Coche referencia : " + cocheReferencia.id.ToString());

			// Skins come in pairs per level: Oso gives 1, Esquimal 2, Pinguino 3; 1 stays if no
			// pair matches.
			int nivel = 1;

			if (  cocheReferencia.id == IdCoches.OsoRojo || cocheReferencia.id == IdCoches.OsoAmarillo ) {
				nivel = 1;
			} else if ( cocheReferencia.id == IdCoches.EsquimalAmarillo || cocheReferencia.id == IdCoches.EsquimalAzul )  {
				nivel = 2;
			} else if ( cocheReferencia.id == IdCoches.PinguinoAzul || cocheReferencia.id == IdCoches.PinguinoNegro )  {
				nivel = 3;
			} 

			return nivel;
		}



		//2. Genera el coche
		public static Coche Generar(int nivel, Coche cocheReferencia, Vector2 aceleracionRango, Vector2 velocidadRango, Vector2 manejoRango, Vector2 pesoRango,  TipoDeCarrera tipoDeCarrera,
			IdCoches id = IdCoches.OsoRojo)
		{
			// Each stat is drawn uniformly between x + span·a and x + span·b, where span = y − x;
			// level 1 uses 0.2–0.5, so speed range (10, 20) gives 12 to 15.
			if (nivel == 1)
			{
			// Logs an independent draw from the speed slice, not the value stored in the car.
			Debug.Log (Random.Range (velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 0.2f, velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 0.5f));

			//Rangos del coche de referencia
				float accel 	= Random.Range(aceleracionRango.x + (aceleracionRango.y - aceleracionRango.x) * 0.2f, aceleracionRango.x + (aceleracionRango.y - aceleracionRango.x) * 0.5f);
				float capVeloc 	= Random.Range(velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 0.2f, velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 0.5f);  
				float angGiro 	= Random.Range(manejoRango.x + (manejoRango.y - manejoRango.x) * 0.2f, manejoRango.x + (manejoRango.y - manejoRango.x) * 0.5f);							
				float masa 		= Random.Range(pesoRango.x + (pesoRango.y - pesoRango.x) * 0.2f, pesoRango.x + (pesoRango.y - pesoRango.x) * 0.5f) ;							

				// The car takes the id argument, defaulting to OsoRojo, not the reference car's
				// id.
				return new Coche ( id,
					accel,
					capVeloc,
					angGiro,
					masa);
			}
			else if (nivel == 2)
			{
				Debug.Log (Random.Range (velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 0.4f, velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 0.8f));

				//Rangos del coche de referencia
				float accel 	= Random.Range(aceleracionRango.x + (aceleracionRango.y - aceleracionRango.x) * 0.4f, aceleracionRango.x + (aceleracionRango.y - aceleracionRango.x) * 0.8f);
				// Level 2 uses 0.4–0.8 of each span, overlapping level 1 between 0.4 and 0.5;
				// speed range (10, 20) gives 14 to 18.
				float capVeloc 	= Random.Range(velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 0.4f, velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 0.8f);  
				float angGiro 	= Random.Range(manejoRango.x + (manejoRango.y - manejoRango.x) * 0.4f, manejoRango.x + (manejoRango.y - manejoRango.x) * 0.8f);							
				float masa 		= Random.Range(pesoRango.x + (pesoRango.y - pesoRango.x) * 0.4f, pesoRango.x + (pesoRango.y - pesoRango.x) * 0.8f) ;							

				return new Coche ( id,
					accel,
					capVeloc,
					angGiro,
					masa);
			}else{
				// Any other level uses 0.8–1.2 (acceleration 0.8–1.3), so stats can pass the range
				// maximum: speed range (10, 20) gives 18 to 22.
				Debug.Log (Random.Range (velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 0.8f, velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 1.2f));

				//Rangos del coche de referencia
				float accel 	= Random.Range(aceleracionRango.x + (aceleracionRango.y - aceleracionRango.x) * 0.8f, aceleracionRango.x + (aceleracionRango.y - aceleracionRango.x) * 1.3f);
				float capVeloc 	= Random.Range(velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 0.8f, velocidadRango.x + (velocidadRango.y - velocidadRango.x) * 1.2f);  
				float angGiro 	= Random.Range(manejoRango.x + (manejoRango.y - manejoRango.x) * 0.8f, manejoRango.x + (manejoRango.y - manejoRango.x) * 1.2f);							
				float masa 		= Random.Range(pesoRango.x + (pesoRango.y - pesoRango.x) * 0.8f, pesoRango.x + (pesoRango.y - pesoRango.x) * 1.2f) ;							

				return new Coche ( id,
					accel,
					capVeloc,
					angGiro,
					masa);
			}			
		}

		/// <summary>
		/// Derives the level from the reference car's skin through Nivel, then generates with the
		/// same ranges, race type and id.
		/// </summary>
		public static Coche Generar(Coche cocheReferencia, Vector2 aceleracionRango, Vector2 velocidadRango, Vector2 manejoRango, Vector2 pesoRango, TipoDeCarrera tipoDeCarrera, float levelOffset, IdCoches id = IdCoches.OsoRojo) {

			return Generar(Nivel(cocheReferencia, aceleracionRango, velocidadRango, manejoRango, pesoRango), cocheReferencia, aceleracionRango, velocidadRango, manejoRango, pesoRango, tipoDeCarrera, id);

		}


		//ENUMERADOR COCHES - SKINS
		public enum IdCoches{
			/// <summary>
			/// The default constructor's cast of 0 to 5 maps onto these six values in this order.
			/// </summary>
			OsoRojo,
			OsoAmarillo,
			EsquimalAmarillo,
			EsquimalAzul,
			PinguinoNegro,
			PinguinoAzul

		}

		
	}

}
