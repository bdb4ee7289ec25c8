/*
 * Makes this object trail a target transform on every physics step, easing its position with Lerp
 * and its rotation with Slerp by fixed fractions. It snaps onto the target when one is assigned or
 * on a teleport, and stops following while paused.
 */
using UnityEngine;
using System.Collections;
using CyvaRex.SportsParty;

namespace CyvaRex.SportsParty.CrazyRace
{

    //Estos scripts son necesarios para poder seguir la rotación "suavizada" de los componentes del coche
    public class ElementoSeguidor : Pausable
    {
        public Transform objetoASeguir;
        public float factorPosicion;
        public float factorRotacion;

        bool pausado;

        // Use this for initialization
        new void Start()
        {
            // Start hides the base one with new, so it must call base.Start itself, or the object
            // never registers with Pausador.
            base.Start();
        }

        public void FixedUpdate()
        {

            if (objetoASeguir != null && !pausado)
            {
                // Each step closes that fraction of the remaining gap: with factorPosicion 0.5, a
                // 4-unit gap shrinks to 2, then 1, so the object never lands exactly on the
                // target.
                transform.position = Vector3.Lerp(transform.position, objetoASeguir.position, factorPosicion);
                transform.rotation = Quaternion.Slerp(transform.rotation, objetoASeguir.rotation, factorRotacion);
            }
        }


        public void NuevoObjeto(Transform trans)
        {
            objetoASeguir = trans;
            transform.position = objetoASeguir.transform.position;
            transform.rotation = objetoASeguir.transform.rotation;
        }

        public void Teleportarse()
        {
            transform.position = objetoASeguir.transform.position;
            transform.rotation = objetoASeguir.transform.rotation;
        }

        public override void SincronizarPausa(bool b)
        {
            StartCoroutine(Pausar(b));
        }

        public override IEnumerator Pausar(bool b)
        {
            // The flag flips only after the next physics step's FixedUpdate calls have run, so one
            // more follow step can still happen.
            yield return new WaitForFixedUpdate();
            pausado = b;
        }
    }
}
