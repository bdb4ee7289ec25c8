namespace CyvaRex.SportsParty.CrazyRace
{
    /// <summary>
    /// Potenciadores que se recogen en la pista.
    /// </summary>
    public enum PowerUpType
    {
        Ninguno,
        TodosLento,
        SlowMotion,
        Turbo,
        Granito,
        Bomba
    }
}
