/*
 * Empty component marking the waypoints Pista compares along its routes.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace
{
    public class PuntoRecorrido : MonoBehaviour
    {
    }
}
