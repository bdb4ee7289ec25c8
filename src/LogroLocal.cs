namespace CyvaRex.SportsParty {

	/// <summary>
	/// Estados locales de un logro, con los números que Online guarda en LogroDefinicion.estado.
	/// </summary>
	public class LogroLocal {

		public enum Estado {
			DISPONIBLE = 0,
			POR_ACABAR = 1
		}
	}
}
