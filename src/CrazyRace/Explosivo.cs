using System.Collections;
using UnityEngine;
using CyvaRex.SportsParty;

namespace CyvaRex.SportsParty.CrazyRace
{

    /// <summary>
    /// Explosivo: crea una explosión al colisionar con un coche.
    /// </summary>
    public class Explosivo : MonoBehaviour
    {

        [SerializeField]
        float fuerza; //La fuerza de la explosión, nos aseguraremos para un radio corto, solamente que el obstáculo se salga de la pista
        [SerializeField]
        float radio; //El radio de explosión
        [SerializeField]
        float repetir; //normalmente 8, se repite bastantes veces para asegurarse que la fuerza es constante y no puntual
        [SerializeField]
        ParticleSystem explosion;

        [SerializeField]
        AudioSource explosionAudio;

        bool explotado;

        private void OnTriggerEnter(Collider other)
        {
            // Only objects tagged "Player" or "IA" set it off, and the flag makes it go off once.
            if (other.CompareTag("Player") || other.CompareTag("IA"))
            {
                if (!explotado)
                {
                    Debug.Log("Explosion!");
                    explotado = true;
                    StartCoroutine(Explotar());
                }
            }
        }

        IEnumerator Explotar()
        {
            explosion.Play();

            if (Preferencias.Sonidos)
            {
                explosionAudio.Play();
            }

            // The push is applied over several physics steps, not once, so the force lasts instead
            // of being a single hit.
            while (repetir > 0)
            {
                yield return new WaitForFixedUpdate();
                foreach (VehiculoFisicas coche in DirectorDeCarrera.Instance.VehiculosFisica)
                {
                    float distanciaMax = 1f;
                    float distanciaActual = (coche.transform.position - transform.position).sqrMagnitude;

                    // The falloff drops as the square of the distance: 1 at the centre and 0 at
                    // the radius. Beyond the radius it is negative, though AddExplosionForce skips
                    // bodies outside the radius.
                    float falloff = distanciaMax - (distanciaActual / (radio * radio));

                    coche.Rigidbody.AddExplosionForce(fuerza * falloff, transform.position, radio);
                }

                // The serialized field itself is decremented, which is fine because the object is
                // destroyed once it reaches zero.
                repetir--;
            }

            Destroy(gameObject);
        }

    }

}
