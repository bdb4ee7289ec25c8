using UnityEngine;
using System.Collections;
using CyvaRex.SportsParty;

namespace CyvaRex.SportsParty.CrazyRace
{
    public abstract class Pausable : MonoBehaviour, IPausable
    {
        //Pausar los scripts
        public abstract void SincronizarPausa(bool b);
        public abstract IEnumerator Pausar(bool b);

        //Se añade al administrador de pausa por defecto al comenzar
        public void Start()
        {
            CyvaRex.SportsParty.CrazyRace.Pausador.Add(this);
        }
    }
}
