/*
 * Shows or hides all the mesh and skinned mesh renderers in the inspector arrays at once.
 * VehiculoRecorrido uses this to blink the vehicle while it respawns.
 */
using UnityEngine;

namespace CyvaRex.SportsParty.CrazyRace {
    public class VehiculoRenderers:MonoBehaviour
    {
        [SerializeField]MeshRenderer[] meshRenderers;
        [SerializeField]SkinnedMeshRenderer[] skinnedMeshRenderers;

        public void SetEnable(bool b){
            foreach (MeshRenderer mr in meshRenderers) {
                mr.enabled = b;
            }
            foreach (SkinnedMeshRenderer mr in skinnedMeshRenderers) {
                mr.enabled = b;
            }
        }
    }
}
