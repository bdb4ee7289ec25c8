namespace CyvaRex.SportsParty.CrazyRace
{
    /// <summary>
    /// Circuitos de la carrera. Pista indexa sus arrays por este orden.
    /// </summary>
    public enum Pistas
    {
        pista1,
        pista2,
        pista3,
        pista4,
        pista5,
        pista6
    }
}
