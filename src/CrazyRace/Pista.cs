/*
 * Keeps, for one scene, shared lists of track objects, coins, flags, obstacles, grid transforms
 * and waypoints, each paired with per-track index lists that pick which entries belong to each of
 * six tracks. Iniciar stores the chosen track in pistaActual, enables that track's objects,
 * waypoints, coins, flags and obstacles, and then destroys every descendant still inactive, so
 * anything not enabled first is lost. The Dame getters all read pistaActual and return either the
 * raw index list or the selected items. DamePunto follows a car along the current route, turning
 * each waypoint it touches into an updated route position and next target, and reports whether the
 * move counts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyvaRex.SportsParty.CrazyRace{
	public class Pista : MonoBehaviour {
		
		public bool debug=false;
		/// <summary>
		/// Selects which index list every getter reads; Iniciar sets it, and because it is
		/// serialized the inspector value is what OnDrawGizmos shows in the editor.
		/// </summary>
		[SerializeField] private Pistas pistaActual;
		
		// Listas por Pistas
		[Serializable] 
		public class ListaPorPista<T>{
			/// <summary>
			/// Holds every item once; each pistaN list holds positions into it, so an item used by
			/// several tracks is stored once and referenced by index.
			/// </summary>
			[SerializeField] private List<T> lista;
			[SerializeField] private List<int> pista1;
			[SerializeField] private List<int> pista2;
			[SerializeField] private List<int> pista3;
			[SerializeField] private List<int> pista4;
			[SerializeField] private List<int> pista5;
			[SerializeField] private List<int> pista6;
			
			public List<T> Lista {
				get {
					return lista;
				}
				set {
					lista = value;
				}
			}
			
			public List<int> Pista1 {
				get {
					return pista1;
				}
				set {
					pista1 = value;
				}
			}
			
			public List<int> Pista2 {
				get {
					return pista2;
				}
				set {
					pista2 = value;
				}
			}
			
			public List<int> Pista3 {
				get {
					return pista3;
				}
				set {
					pista3 = value;
				}
			}
			
			public List<int> Pista4 {
				get {
					return pista4;
				}
				set {
					pista4 = value;
				}
			}
			
			public List<int> Pista5 {
				get {
					return pista5;
				}
				set {
					pista5 = value;
				}
			}
			
			public List<int> Pista6 {
				get {
					return pista6;
				}
				set {
					pista6 = value;
				}
			}
			
			
			/// <summary>
			/// Maps the enum to its index list; an unlisted enum value logs an error and falls back
			/// to pista1's list.
			/// </summary>
			public List<int> Dame (Pistas pista){
				switch (pista) {
				case Pistas.pista1:
					return pista1;
					
				case Pistas.pista2:
					return pista2;
					
				case Pistas.pista3:
					return pista3;
					
				case Pistas.pista4:
					return pista4;
					
				case Pistas.pista5:
					return pista5;
					
				case Pistas.pista6:
					return pista6;
					
				default:
					Debug.LogError("Se ha pedido un enum no especificado");
					return pista1;
				}
			}
			
			/// <summary>
			/// Builds a new list in index order, so duplicates repeat and order can differ from
			/// lista: with lista [A,B,C] and indices [2,0] the result is [C,A]; an index outside
			/// lista throws.
			/// </summary>
			public List<T> DameFiltrado(Pistas pista){
				List<T> lista = new List<T>();
				foreach (int indice in Dame(pista)){
					lista.Add(this.lista[indice]);
				}
				return lista;
			}
		}
		
		/// <summary>
		/// Non-generic subclasses give the inspector a concrete serializable type for each element
		/// kind.
		/// </summary>
		[Serializable] public class ListaPorPistaGameObject : ListaPorPista<GameObject>{ }
		[Serializable] public class ListaPorPistaTransform : ListaPorPista<Transform>{ }
		[Serializable] public class ListaPorPistaPuntoRecorrido : ListaPorPista<PuntoRecorrido>{ }
		// /Listas por Pistas
		
		public ListaPorPistaGameObject Objetos;
		public ListaPorPistaGameObject Monedas;
		public ListaPorPistaGameObject Banderines;
		public ListaPorPistaGameObject Obstaculos;
		public ListaPorPistaTransform Parrilla;
		public ListaPorPistaPuntoRecorrido Recorrido;
		public ListaPorPistaPuntoRecorrido RecorridoBackup;
		/// <summary>
		/// Indexed by the numeric value of pistaActual, so its entries must follow the order of the
		/// Pistas enum.
		/// </summary>
		[SerializeField] private float[] tiempoContrareloj;
		
		// La cantidad de caminos que intenta recorrer el coche antes de considerar que el circuito no tiene salida
		// (circuito infinito)
		private static readonly int margenAtajo = 10;
		
		/// <summary>
		/// Order matters: LimpiarGameObjects destroys whatever is still inactive, so every
		/// activation step must run before it.
		/// </summary>
		public void Iniciar(Pistas pista){
			pistaActual=pista;
			IniciarPista(DamePistaActual());
			ActivarPuntosRecorrido();
			ActivarMonedas();
			ActivarBanderines();
			ActivarObstaculos();
			LimpiarGameObjects();
		}
		
		private void LimpiarGameObjects(){
			LimpiarGameObjects(transform);
		}

		/// <summary>
		/// Walks the hierarchy depth first, cleaning each child's subtree before checking the child
		/// itself; an inactive child is destroyed together with whatever its subtree still holds.
		/// </summary>
		private void LimpiarGameObjects(Transform buscarEn){
			for (int i=0; i<buscarEn.childCount; i++){
				Transform hijo = buscarEn.GetChild(i);
				if (hijo!=null){
					LimpiarGameObjects(hijo);
				}
				// Destroy takes effect at the end of the frame, so childCount and the child
				// indices do not shift while this loop runs.
				if (!hijo.gameObject.activeSelf){
					Destroy(hijo.gameObject);
				}
			}
			System.GC.Collect();
		}
		
		private void IniciarPista(List<GameObject> pista){
			foreach (GameObject objeto in pista){
				if (objeto!=null) objeto.SetActive(true);
			}
		}
		
		public List<GameObject> DamePistaActual(){
			return Objetos.DameFiltrado(pistaActual);
		}
		
		public Transform[] DameParrillaActual(){
			return Parrilla.DameFiltrado(pistaActual).ToArray();
		}
		
		private void ActivarPuntosRecorrido(){
			List<int> recorrido = DameRecorridoActual();
			foreach (int indice in recorrido){
				Recorrido.Lista[indice].gameObject.SetActive(true);
			}
		}
		
		public List<int> DameRecorridoActual(){
			return Recorrido.Dame(pistaActual);
		}
		
		// Devuelve por referencia el indice de la lista de recorridos del puntoRecorrido, por si fuera necesario
		// Devuelve la informacion sobre si al pedir un cambio en el puntoRecorrido la llamada es valida para
		// controlar las caidas de los coches.
		public bool DamePunto (ref int indiceRecorrido, ref PuntoRecorrido puntoRecorrido){
			// puntoRecorrido goes in as the waypoint the car touched and comes out as the next
			// waypoint to head for; indiceRecorrido is the car's position in the route list, not
			// in Recorrido.Lista.
			return DamePuntoDeRecorrido(DameRecorridoActual(), ref indiceRecorrido, ref puntoRecorrido);
		}
		
		// Es privado porque solo hay que llamarlo al principio con DamePunto.
		// El problema es que esto es recursivo, y en principio puede volver a llamarse por fuera
		// Y lo que pasaria era un despase indice-punto. no passara nada aparentemente hasta que 
		// en un punto de caida se deshiciera siguiendo el punto y se obtuviera ese despase.
		private bool DamePuntoDeRecorrido (List<int> recorrido, ref int indiceRecorrido, ref PuntoRecorrido puntoRecorrido){
			// A waypoint can appear several times in one route, so every position holding it is
			// collected; the branches below expect indiceRecorrido to be a valid route position.
			List<int> indicesDePuntoRecorrido = new List<int>();
			for (int i=0; i<recorrido.Count;i++){
				if (Recorrido.Lista[recorrido[i]]==puntoRecorrido){
					indicesDePuntoRecorrido.Add(i);
				}
			}
			if (indicesDePuntoRecorrido.Count==0){
				// No esta el punto en este recorrido, con lo cual no ha cambiado
				return true;
			} else if (recorrido.Count>indiceRecorrido+1 && Recorrido.Lista[recorrido[indiceRecorrido+1]]==puntoRecorrido){
				// Está en el siguiente punto de la lista correcto
				indiceRecorrido=indiceRecorrido+1;
				// The target becomes the point after the new position: at position 2, touching the
				// point at position 3 gives index 3 and the point at position 4.
				puntoRecorrido=DamePuntoDeRecorrido(recorrido, indiceRecorrido+1);
				return true;
			} else if (indiceRecorrido-1>=0 && Recorrido.Lista[recorrido[indiceRecorrido-1]]==puntoRecorrido){
				// Está en el punto de la lista correcto anterior (no lo evita)
				indiceRecorrido=indiceRecorrido-1;
				// The index steps back to the touched point and the target is again the point
				// after it, the one the car had just left; false marks the backward move.
				puntoRecorrido=DamePuntoDeRecorrido(recorrido, indiceRecorrido+1);
				return false;
			} else if (Recorrido.Lista[recorrido[indiceRecorrido]]==puntoRecorrido){
				// Se repite el punto
				puntoRecorrido=DamePuntoDeRecorrido(recorrido, indiceRecorrido+1);
				// Touching the current point again leaves the index as it was and yields the same
				// target, reported as no valid change.
				return false;
			} else {
				
				// Atajo
				foreach (int i in indicesDePuntoRecorrido){
					// A jump is accepted only strictly ahead and fewer than margenAtajo positions
					// away: at 2 with occurrences 0 and 8, 8 lies in 3..11, so the index becomes 8
					// and the target is position 9.
					if (i < indiceRecorrido + margenAtajo && i > indiceRecorrido){
						Debug.Log ("atajo");
						indiceRecorrido=i;
						puntoRecorrido=DamePuntoDeRecorrido(recorrido, indiceRecorrido+1);
						return true;
					}
				}
				// Caida
				for (int i=indicesDePuntoRecorrido.Count-1; i>=0; i--){
					Debug.Log ("caida indiceRecorrido:"+indiceRecorrido+", indicesDePuntoRecorrido[i]: "+indicesDePuntoRecorrido[i]);
					// Any occurrence behind the current position means a fall, and index and point
					// are left as they came in: at 2 with occurrences 0 and 15, 15 is beyond the
					// margin, so 0 gives false.
					if (indiceRecorrido > indicesDePuntoRecorrido[i]){
						return false;
					}
				}
			}
			// Trampa, nunca debería llegar aquí
			Debug.Log ("trampa! indiceRecorrido: "+indiceRecorrido);
			// Reached only when every occurrence is at least margenAtajo positions ahead; index
			// and point stay unchanged.
			return false;
		}
		
		// Soporta indices menores de 0 y mayores que el maximo del recorrido
		public PuntoRecorrido DamePuntoDeRecorrido (List<int> recorrido, int indiceRecorrido){
			// Indices past the end clamp to the last point (Count 5, index 7 gives position 4); an
			// empty route throws in every branch.
			if (indiceRecorrido>=0 && indiceRecorrido<recorrido.Count){
				return Recorrido.Lista[recorrido[indiceRecorrido]];
			} else if (indiceRecorrido>=0){
				return Recorrido.Lista[recorrido[recorrido.Count-1]];
			} else {
				// Esto no debería pasar NUNCA
				Debug.LogError("Se le ha pedido al sistema de recorridos que devuelva un transform que no existe pero que deberia estar antes que los demas puntos. Hay que evitar que esto pase.");
				return Recorrido.Lista[recorrido[0]];
			}
		}
		
		public PuntoRecorrido DamePuntoInicial(){
			// Throws on an empty route.
			return Recorrido.Lista[DameRecorridoActual()[0]];
		}
		
		public List<GameObject> DameMonedasFiltradasActuales(){
			return Monedas.DameFiltrado(pistaActual);
		}
		
		public List<int> DameMonedasActuales(){
			return Monedas.Dame(pistaActual);
		}
		
		public List<GameObject> DameBanderinesFiltradosActuales(){
			return Banderines.DameFiltrado(pistaActual);
		}
		
		public List<int> DameBanderinesActuales(){
			return Banderines.Dame(pistaActual);
		}
		
		public List<GameObject> DameObstaculosFiltradosActuales(){
			return Obstaculos.DameFiltrado(pistaActual);
		}
		
		public List<int> DameObstaculosActuales(){
			return Obstaculos.Dame(pistaActual);
		}
		
		public float DameTiempoContrarelojActual(){
			return tiempoContrareloj[(int)pistaActual];
		}
		
		private void ActivarMonedas(){
			foreach (GameObject moneda in DameMonedasFiltradasActuales()){
				moneda.SetActive(true);
			}
		}
		
		private void ActivarBanderines(){
			foreach (GameObject cosita in DameBanderinesFiltradosActuales()){
				cosita.SetActive(true);
			}
		}
		
		private void ActivarObstaculos(){
			foreach (GameObject cosita in DameObstaculosFiltradosActuales()){
				cosita.SetActive(true);
			}
		}
		
		/// <summary>
		/// Runs in the editor as well as in play mode, and draws nothing unless debug is on.
		/// </summary>
		void OnDrawGizmos(){
			if (debug){
				List<int> recorridoActual = DameRecorridoActual();
				// Dibujar el recorrido
				if (recorridoActual.Count>=2){
					// One arrow per consecutive pair of route points; a pair with a missing point
					// is skipped, leaving a gap.
					for (int i=0; i<recorridoActual.Count-1; i++){
						if (Recorrido.Lista[recorridoActual[i]]!=null && Recorrido.Lista[recorridoActual[i+1]]!=null){
							DibujaFlecha(Recorrido.Lista[recorridoActual[i]].transform, Recorrido.Lista[recorridoActual[i+1]].transform);
						}
					}
				}
				
				// Dibujar los objetos de la pista
				List<GameObject> objetosActuales = DamePistaActual();
				if (objetosActuales.Count>0){
					for (int i=0; i<objetosActuales.Count; i++){
						if (objetosActuales[i]!=null){
							DibujarCruz(objetosActuales[i].transform, Color.red);
						}
					}
				}
				
				// Dibujar las monedas
				if (Monedas.Lista.Count>0){
					// The guard checks the full coin list, but the spheres use the current track's
					// index list.
					List<int> monedasActuales = DameMonedasActuales();
					Gizmos.color=Color.yellow;
					for (int i=0; i<monedasActuales.Count; i++){
						if (Monedas.Lista[monedasActuales[i]]!=null){
							Gizmos.DrawSphere(Monedas.Lista[monedasActuales[i]].transform.position, 0.5f);
						}
					}
				}
			}
		}
		
		private void DibujaFlecha(Transform inicio, Transform fin){
			Debug.DrawLine(inicio.position, fin.position, Color.magenta);
			// The arrowhead is four one-unit rays from the end point, turned 20 degrees to each
			// side of the backward direction.
			Vector3 normalizado = (fin.position-inicio.position).normalized;
			Vector3 flecha1 = Quaternion.LookRotation(normalizado) * Quaternion.Euler(0,-20,0) * Vector3.back;
			Vector3 flecha2 = Quaternion.LookRotation(normalizado) * Quaternion.Euler(0,+20,0) * Vector3.back;
			Vector3 flecha3 = Quaternion.LookRotation(normalizado) * Quaternion.Euler(+20,0,0) * Vector3.back;
			Vector3 flecha4 = Quaternion.LookRotation(normalizado) * Quaternion.Euler(-20,0,0) * Vector3.back;
			Debug.DrawRay(fin.position, flecha1, Color.magenta);
			Debug.DrawRay(fin.position, flecha2, Color.magenta);
			Debug.DrawRay(fin.position, flecha3, Color.magenta);
			Debug.DrawRay(fin.position, flecha4, Color.magenta);
			// Ten-unit green ray showing the facing of each segment's start point.
			Debug.DrawRay(inicio.position, inicio.forward*10, Color.green);
		}
		
		private void DibujarCruz(Transform trans, Color color){
			// Three two-unit lines along the world axes, centred on the transform.
			Debug.DrawLine(trans.position+new Vector3(1,0,0), trans.position-new Vector3(1,0,0), color);
			Debug.DrawLine(trans.position+new Vector3(0,1,0), trans.position-new Vector3(0,1,0), color);
			Debug.DrawLine(trans.position+new Vector3(0,0,1), trans.position-new Vector3(0,0,1), color);
		}
		
	}
}
