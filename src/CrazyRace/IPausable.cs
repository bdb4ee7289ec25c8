using System.Collections;

namespace CyvaRex.SportsParty.CrazyRace
{
    /// <summary>
    /// Objeto que el Pausador detiene y reanuda.
    /// </summary>
    public interface IPausable
    {
        void SincronizarPausa(bool b);
        IEnumerator Pausar(bool b);
    }
}
