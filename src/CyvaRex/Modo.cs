namespace CyvaRex
{
	namespace SportsParty
	{
		/// <summary>
		/// Modos de juego de cada minijuego. Los datos del inspector (DatosJuego) lo guardan por número.
		/// </summary>
		public enum Modo
		{
			CR_LLEGAR_A_META,
			CR_OBSTACULOS_CONTRARELOJ,
			CR_LETRAS_SLALOM
		}
	}
}
