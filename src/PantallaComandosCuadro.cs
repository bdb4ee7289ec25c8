/*
 * Shows one instruction slide: a title, an explanation and an image that cycles through sprites,
 * each held for its own time. Configurar loads the texts and the paired sprite and time arrays,
 * Anima starts a coroutine loop that waits, advances and swaps the sprite, and Para stops it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace CyvaRex.SportsParty
{
    public class PantallaComandosCuadro : MonoBehaviour
    {
        private Text textoTexto;
        private Text textoExplicacion;

        private Image imagenPrincipal;

        private int animacionFotograma = 0;
        private Coroutine animacion;
        private Sprite[] imagenes;
        private float[] tiempos;

        /// <summary>
        /// Setting this to true, e.g. from the Inspector, starts the loop once on the next Update
        /// and then clears the flag.
        /// </summary>
        public bool anima;

        private void Awake()
        {
            this.textoTexto = this.transform.Find("Texto").GetComponent<Text>();
            this.textoExplicacion = this.transform.Find("Explicacion").GetComponent<Text>();

            this.imagenPrincipal = this.transform.Find("Imagen").GetComponent<Image>();
        }

        public void Configurar(string titulo, string explicacion, Sprite[] imagenes, float[] tiempos)
        {
            this.textoTexto.text = titulo;
            this.textoExplicacion.text = explicacion;

            this.imagenes = imagenes;
            this.tiempos = tiempos;

            // imagenes needs at least one entry; the frame index restarts at 0, but a loop that is
            // already running is not stopped.
            this.imagenPrincipal.sprite = imagenes[0];
            this.animacionFotograma = 0;
        }

        private void Update()
        {
            if (this.anima)
            {
                this.anima = false;
                this.Anima();
            }
        }

        public void Anima()
        {
            // A loop already running is stopped first, so only one advances the frames.
            this.Para();
            this.animacion = this.StartCoroutine(this.AnimaRoutine());
        }

        public void Para()
        {
            if (this.animacion != null)
            {
                this.StopCoroutine(this.animacion);
            }
        }

        private IEnumerator AnimaRoutine()
        {
            // With tiempos {0.5, 1}, frame 0 shows for 0.5 s and frame 1 for 1 s, then it returns
            // to frame 0. The wrap uses the length of tiempos, so imagenes needs at least as many
            // entries.
            yield return Core.WaitForSecondsReales(this.tiempos[this.animacionFotograma]); 
            this.animacionFotograma++;
            if (this.animacionFotograma > this.tiempos.Length - 1)
            {
                this.animacionFotograma = 0;
            }
            this.imagenPrincipal.sprite = this.imagenes[this.animacionFotograma];
            // Each pass starts a fresh coroutine and stores its handle, so Para always stops the
            // newest one.
            this.animacion = this.StartCoroutine(this.AnimaRoutine());
        }
    }
}
