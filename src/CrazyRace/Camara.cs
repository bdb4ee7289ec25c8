/*
 * Eases the camera toward a followed transform every physics step while aiming along the line from
 * that transform to a target. NuevoObjeto sets both and snaps the camera onto the followed object;
 * pausing and the intro animation each stop following through their own flag.
 */
using UnityEngine;
using System.Collections;

namespace CyvaRex.SportsParty.CrazyRace{
	public class Camara : Pausable {
    
		//Variables//

		public Transform objetoASeguir;
		public Transform target;
		public Camera Camera;
		public float factorPosicion;
		public float factorRotacion;
		private bool pausado;

        public Animation anim;
        public AnimationClip clipIntro;

        public bool habilitado { get; set; }

		void Start () {

			base.Start ();
            habilitado = true;
		}

	public void FixedUpdate () {

		// Each step covers factorPosicion and factorRotacion of the remaining gap, so 0 freezes
		// the camera and 1 snaps it.
		if (objetoASeguir != null && !pausado && habilitado) {

			transform.position = Vector3.Slerp (transform.position, objetoASeguir.position, factorPosicion);
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.LookRotation (target.position - objetoASeguir.position, objetoASeguir.up), factorRotacion);
		
		}

	
		
	}
	public void NuevoObjeto(Transform trans,Transform target) {

		objetoASeguir = trans;
		transform.position = objetoASeguir.transform.position;
		transform.rotation = objetoASeguir.transform.rotation;
		this.target = target;

	}

	public void Teleportarse() {

		transform.position = objetoASeguir.transform.position;
		transform.rotation = objetoASeguir.transform.rotation;
	}
	public override void SincronizarPausa (bool b)
	{
		StartCoroutine(Pausar(b));
	}

	public override IEnumerator Pausar (bool b)
	{
		// Waits for the next physics step before changing the flag, so the switch lands between
		// steps.
		yield return new WaitForFixedUpdate();
		pausado = b;
	}

    public float AnimacionIntro() {

        anim.clip = clipIntro;
        anim.Play();
        // Following stays off for the clip's length, and that same length is returned.
        StartCoroutine(DeshabilitarDurante(clipIntro.length));
        return clipIntro.length;
    }

    IEnumerator DeshabilitarDurante(float tiempo) {
        habilitado = false;
        yield return new WaitForSeconds(tiempo);
        habilitado = true;
    }
}
}
