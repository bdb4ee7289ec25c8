/*
 * Drives a bar of ten block images and a buy button that shows a cost, and animates one new block
 * being filled in. ConfiguraBarra draws the bar from scratch and binds the button so that a click
 * passes the cost to OnComprar. AnadeCuadro then raises activos and starts iTween value tweens
 * whose onupdate and oncomplete handlers are looked up by name on this GameObject. Those handlers
 * share the clone and RectTransform fields set in AnadeCuadro. animandoNuevoCuadro blocks a second
 * addition and any purchase click until the scale tween finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CyvaRex.SportsParty {
   public class FichaCocheBarra : MonoBehaviour {
    
      public Sprite spriteDisponible;
      public Sprite spritePreparado;
      public Sprite spriteActivo;

      public enum EstadoPuntoEnergia {
         DESACTIVADO = 0,
         DISPONIBLE = 1,
         PREPARADO = 2,
         ACTIVADO = 3,
      }
      
      /// <summary>
      /// Receives the cost captured when the button was last bound by ConfiguraBarra or
      /// ActualizaCoste.
      /// </summary>
      private Action<int> callbackComprar;
      private Action callbackCuadroAnadido;

      private Image[] barraBloques;
      private Button botonComprar;
      private Text botonComprarTexto;
      private RectTransform rectTransformBotonComprar;
     
      /// <summary>
      /// Temporary overlay cloned from "Punto 1" and placed over the block being filled; it is
      /// destroyed in AnadeCuadroComplete.
      /// </summary>
      private GameObject nuevoCuadro;  
      private RectTransform rectTransformNuevoCuadro;
      private RectTransform rectTransformOriginalCuadro;
      private Image imageNuevoCuadro;
      private bool animandoNuevoCuadro;
      /// <summary>
      /// Second overlay that fades the block after the new one into the prepared sprite; it stays
      /// null when no block follows.
      /// </summary>
      private GameObject siguienteCuadro;
      private RectTransform rectTransformSiguienteCuadro;
      private RectTransform rectTransformSiguienteCuadroOriginal;
      private Image imageSiguienteCuadro;

      private int total;
      private int activos;
      private bool siguienteDisponible;

      /// <summary>
      /// Setting either flag, for example from the Inspector, runs the matching action once on the
      /// next Update, which clears the flag first.
      /// </summary>
      public bool anadeCuadro;
      public bool ocultaBoton;
      
      // Initialization
      void Awake() {
         // Get the components we need
         barraBloques = new Image[10];
         for (int n = 0; n < 10; n++) {
            // Expects children named "Estadisticas/Punto 1" to "Punto 10"; if one is missing, Find
            // returns null and GetComponent throws.
            barraBloques[n] = transform.Find("Estadisticas/Punto " + (n+1)).GetComponent<Image>();
         }
         botonComprar = transform.Find("Boton Comprar").GetComponent<Button>();
         botonComprarTexto = botonComprar.transform.Find("Texto").GetComponent<Text>();
         rectTransformBotonComprar = botonComprar.GetComponent<RectTransform>();
      }

      void Update() {
         if (anadeCuadro) {
            anadeCuadro = false;
            AnadeCuadro();
         }
         if (ocultaBoton) {
            ocultaBoton = false;
            OcultaBoton();
         }
      }

      // Setter
      public void ConfiguraBarra(int activos, int total, bool siguienteDisponible, int coste) {
         this.activos = activos;
         this.total = total;
         this.siguienteDisponible = siguienteDisponible;
         // Set up the blocks as needed
         for (int n = 0; n < 10; n++) {
            barraBloques[n].gameObject.SetActive(true);
            // For example, activos=3, total=6 and siguienteDisponible=true give blocks 0 to 2
            // active, block 3 prepared, blocks 4 and 5 available, and blocks 6 to 9 hidden.
            if (n < activos) {
               barraBloques[n].sprite = spriteActivo;
            } else if (n < total && siguienteDisponible && n == activos) {
               barraBloques[n].sprite = spritePreparado;
            } else if (n < total) {
               barraBloques[n].sprite = spriteDisponible;
            } else {
               barraBloques[n].gameObject.SetActive(false);
            }
         }

         // Update the button
         rectTransformBotonComprar.localScale = new Vector3(1,1,1);
         botonComprar.gameObject.SetActive(siguienteDisponible && activos < total);
         botonComprarTexto.text = coste.ToString();
         // Clears the earlier listener so that repeated configuration does not stack handlers,
         // each of which would fire the callback again.
         botonComprar.onClick.RemoveAllListeners();
         botonComprar.onClick.AddListener( () => {
            // Clicks that arrive while a block is animating are ignored.
            if (!animandoNuevoCuadro && callbackComprar != null) {
                  callbackComprar(coste);
            }
         });
      }

      public void ActualizaCoste(int coste) {
         // Only the cost text and the bound value change here; the button's visibility and the
         // block sprites stay as they are.
         if (activos < total) {
            botonComprarTexto.text = coste.ToString();
            botonComprar.onClick.RemoveAllListeners();
            botonComprar.onClick.AddListener( () => {
            if (!animandoNuevoCuadro && callbackComprar != null) {
                  callbackComprar(coste);
            }
            });
            
         }
      }

      // Getter
      public Action<int> OnComprar {
         get {
            return this.callbackComprar;
         }
         set {
            this.callbackComprar = value;
         }
      }

      // Add the next box
      public void AnadeCuadro() {
         AnadeCuadro(null);
      }

      public void AnadeCuadro(Action callback) {
         // Does nothing unless a next block is unlocked, the bar is not full, and no earlier
         // addition is still running.
         if (siguienteDisponible && activos < total && !animandoNuevoCuadro) {
            animandoNuevoCuadro = true;
            callbackCuadroAnadido = callback;

            // Step 1.
            // Instanciate the new block and configure it to fade
            nuevoCuadro = GameObject.Instantiate(
               transform.Find("Estadisticas/Punto 1").gameObject
            );
            imageNuevoCuadro = nuevoCuadro.GetComponent<Image>();
            rectTransformNuevoCuadro = nuevoCuadro.GetComponent<RectTransform>();
            // This is block index activos, the first block that is not yet active, read before
            // activos is incremented below.
            rectTransformOriginalCuadro = transform.Find("Estadisticas/Punto " + (activos+1)).GetComponent<RectTransform>();
            imageNuevoCuadro.sprite = spriteActivo;
            imageNuevoCuadro.color = new Color(1,1,1,0);
            nuevoCuadro.transform.SetParent(transform.Find("Estadisticas"));
            nuevoCuadro.name = "Punto Creado";
            rectTransformNuevoCuadro.anchoredPosition = rectTransformOriginalCuadro.anchoredPosition;
            rectTransformNuevoCuadro.localScale = new Vector3(1,1,1);

            // Fade in the new block
            iTween.ValueTo (gameObject, iTween.Hash ( 
               "from", 0.0f, 
               "to", 1f, 
               "time", Config.tiempoFichaCocheAnadirBloque * (2f / 3f), 
               "ignoretimescale", true,
               "easetype", iTween.EaseType.easeInOutSine,
               "onupdate", "AnadeCuadroFade", 
               "oncomplete", "AnadeCuadroFadeComplete"));

            // Step 2.
            // Push the new block and pop the others
            iTween.ValueTo (gameObject, iTween.Hash ( 
               "from", 0f, 
               "to", 1f, 
               "time", Config.tiempoFichaCocheAnadirBloque * (2f / 6f), 
               "ignoretimescale", true,
               "easetype", iTween.EaseType.easeOutSine,
               "onupdate", "AnadeCuadroEscala", 
               "oncomplete", "AnadeCuadroEscalaVuelve"));

            // The count rises at once rather than when the tweens end, so "Punto activos+1" in
            // Step 3 now names the block after the new one.
            activos++;

            // Step 3.
            // Instanciate the next node to light the *next* block
            siguienteCuadro = null;
            imageSiguienteCuadro = null;
            if (activos < total) {
               siguienteCuadro = GameObject.Instantiate(
                  transform.Find("Estadisticas/Punto " + (activos+1)).gameObject
               );
               imageSiguienteCuadro = siguienteCuadro.GetComponent<Image>();
               rectTransformSiguienteCuadro = siguienteCuadro.GetComponent<RectTransform>();
               rectTransformSiguienteCuadroOriginal = transform.Find("Estadisticas/Punto " + (activos+1)).GetComponent<RectTransform>();
               imageSiguienteCuadro.sprite = spritePreparado;
               imageSiguienteCuadro.color = new Color(1,1,1,0);
               siguienteCuadro.transform.SetParent(transform.Find("Estadisticas"));
               siguienteCuadro.name = "Punto Cambia Estado";
               rectTransformSiguienteCuadro.anchoredPosition = rectTransformSiguienteCuadroOriginal.anchoredPosition;
               rectTransformSiguienteCuadro.localScale = new Vector3(1,1,1);
               iTween.ValueTo (gameObject, iTween.Hash ( 
                  "from", 0f, 
                  "to", 1f, 
                  "time", Config.tiempoFichaCocheAnadirBloque * (2f / 3f), 
                  "ignoretimescale", true,
                  "easetype", iTween.EaseType.easeInOutSine,
                  "onupdate", "AnadeCuadroSiguienteFade", 
                  "oncomplete", "AnadeCuadroSiguientFadeComplete"));
            }
            // Step 4.
            // Check if the button must be removed
            if (activos == total) {
               // Once the last block is taken, the button shrinks away at the same time as the
               // block animation.
               OcultaBoton();
            }
         }
      }

      private void AnadeCuadroFade(float paso) {
         // Each fade step sets the clone's alpha to the tween value, moving it from transparent to
         // opaque.
         if (imageNuevoCuadro != null) {
            imageNuevoCuadro.color = new Color(1,1,1,paso);
         }
      }

      private void AnadeCuadroFadeComplete() {
         // Gives the real block the active sprite, so the bar keeps it after the overlay clone is
         // destroyed.
         rectTransformOriginalCuadro.GetComponent<Image>().sprite = spriteActivo;
      }
      private void AnadeCuadroEscalaVuelve() {
         // The scale pulse is the second half of the animation. It takes 1/3 of
         // Config.tiempoFichaCocheAnadirBloque to grow and 2/3 to bounce back, so with a time of
         // 0.9 the addition finishes at 0.9.
         iTween.ValueTo (gameObject, iTween.Hash ( 
            "from", 1f, 
            "to", 0f, 
            "time", Config.tiempoFichaCocheAnadirBloque * (2f / 3f), 
            "ignoretimescale", true,
            "easetype", iTween.EaseType.easeOutBounce,
            "onupdate", "AnadeCuadroEscala", 
            "oncomplete", "AnadeCuadroComplete"));
      }

      private void AnadeCuadroEscala(float paso) {
         // A value of 1 scales both the clone and the real block to 1.5, and a value of 0 returns
         // them to 1, so the two pulse together.
         rectTransformNuevoCuadro.localScale = new Vector3(1f + paso/2f,1f+paso/2f,1);
         rectTransformOriginalCuadro.localScale = new Vector3(1f + paso/2f,1f+paso/2f,1);
      }

      private void AnadeCuadroComplete() {
         // The flag clears before the caller's callback runs, so that callback can start another
         // addition at once.
         animandoNuevoCuadro = false;
         if (callbackCuadroAnadido != null) {
            callbackCuadroAnadido();
         }
         Destroy(nuevoCuadro);
      }

      private void AnadeCuadroSiguienteFade(float paso) {
         // This handler is only registered when Step 3 created the overlay, so
         // imageSiguienteCuadro is set whenever it runs.
         imageSiguienteCuadro.color = new Color(1,1,1,paso);
      }

      private void AnadeCuadroSiguientFadeComplete() {
         if (rectTransformSiguienteCuadroOriginal != null) {
            // Makes the prepared sprite permanent on the real block before its fading copy is
            // removed.
            rectTransformSiguienteCuadroOriginal.GetComponent<Image>().sprite = spritePreparado;
         }
         if (siguienteCuadro != null) {
            GameObject.Destroy(siguienteCuadro.gameObject);
         }
      }

      public void OcultaBoton() {
         // Uses the same 2/3 duration as the block fade, shrinking the button uniformly from scale
         // 1 to 0.
         iTween.ValueTo (gameObject, iTween.Hash ( 
            "from", 1f, 
            "to", 0f, 
            "time", Config.tiempoFichaCocheAnadirBloque * (2f / 3f), 
            "ignoretimescale", true,
            "easetype", iTween.EaseType.easeOutSine,
            "onupdate", "OcultaBotonUpdate", 
            "oncomplete", "OcultaBotonComplete"));
      }

      private void OcultaBotonUpdate(float paso) {
         rectTransformBotonComprar.localScale = new Vector3(paso, paso, 1);
      }

      private void OcultaBotonComplete() {
         // The button is only deactivated after the shrink finishes; ConfiguraBarra is what brings
         // it back at full size.
         botonComprar.gameObject.SetActive(false);
      }
   }
}
