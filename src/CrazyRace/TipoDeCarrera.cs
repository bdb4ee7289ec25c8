namespace CyvaRex.SportsParty.CrazyRace
{
    /// <summary>
    /// Tipo de carrera que sale de la pista elegida.
    /// </summary>
    public enum TipoDeCarrera
    {
        Normal,
        Contrareloj,
        Slalom
    }
}
