/*
 * Serializable data for one car: its names and ids, its image, its unlock state and price, and
 * four upgradeable stats, each held as a CocheVariable.
 */
using UnityEngine;
using System;

namespace CyvaRex.SportsParty
{
  [Serializable]
  public class Coche
  {
    public string  nombre;
    public string  idCoche;
    public string  descripcion;
    public Sprite  imagenCoche;
    public bool    desbloqueado;
    public int     costeDesbloqueo;
    public int     idCocheAPI;

    public CocheVariable velocidad;
    public CocheVariable aceleracion;
    public CocheVariable manejo;
    public CocheVariable peso;

    [Serializable]
    public class CocheVariable
    {
      public int maxima;
      public int minima;
      public int comprada;

      public int disponible
      {
        get
        {
          // The base value plus the purchased levels, capped at the maximum. With minima 2,
          // comprada 4 and maxima 5 the result is 5.
          return (minima + comprada <= maxima) ? minima + comprada : maxima;
        }
      }

      public int coste
      {
        get
        {
          // The next upgrade costs 50 while the next level is 5 or below, and 100 after that.
          // Disponible 4 gives 50 and disponible 5 gives 100.
          return (disponible + 1 <= 5) ? 50 : 100;
        }
      }
    }
  }

}
