/*
 * Holds the in-race HUD: the two position labels, the stored power-up icon, and references to the
 * traffic light and the in-game scoreboards. A single instance is reached through Instance; Awake
 * registers the copy in the scene and removes duplicate components. Start clears the power-up slot
 * to none. After that, ActualizarPowerUp swaps the icon as power-ups are picked up, and
 * ActivarPowerUp hands the stored type to PowerUpEffects unless the time scale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

namespace CyvaRex.SportsParty.CrazyRace {
    /// <summary>
    /// Clase que gestiona la interfaz del juego
    /// </summary>
    public class Interfaz : MonoBehaviour {
        // Instancia estática
        private static Interfaz instance;

        public static Interfaz Instance {
            get {
                // If no Interfaz has run Awake yet, a new cube primitive is created with a bare
                // Interfaz on it. None of its serialized references are set.
                if ( instance == null ) {
                    instance = GameObject.CreatePrimitive( PrimitiveType.Cube ).AddComponent<Interfaz>();
                }
                return instance;
            }
            set {
                instance = value;
            }
        }

        [SerializeField]
        private Text textoPosicion;

        [SerializeField]
        private Text textoPosicion2;

        // Power up
        // Gameobject que contiene la información del power-up
        [SerializeField]
        private GameObject powerUpGameObject;

        // Imagen donde aparecerá el power-up
        [SerializeField]
        private Image powerUpImage;

        // Clase que controla los efectos de los Power-ups
        [SerializeField]
        private PowerUpEffects powerUpEffects;

        // Power-up en posesión del jugador
        private PowerUpType storedPowerUp;

        // Imágenes de Power-ups
        [SerializeField]
        private Sprite turboSprite, granitoSprite, bombaSprite;

        // Semáforo
        [SerializeField]
        private Semaforo semaforo;

        public Semaforo Semaforo {
            get {
                return this.semaforo;
            }
            set {
                this.semaforo = value;
            }
        }

        // Marcadores en juego
        [SerializeField]
        private MarcadoresInGame marcadoresIngame;

        public MarcadoresInGame MarcadoresIngame {
            get {
                return this.marcadoresIngame;
            }
            set {
                marcadoresIngame = value;
            }
        }

        // Movimientos del bloque en algunas escenas del juego
        public BloqueMovil TextoPosicionMovil;

        //  Awake is called when the script instance is being loaded.
        private void Awake() {

            // Si no hay instancia la crea,
            // si la hay pero distinta destruye el componente
            if ( instance == null ) {
                instance = this;
            } else if ( instance != this ) {
                // Only the duplicate component is destroyed, not its GameObject, so the rest of
                // that object stays in the scene.
                Destroy( this );
            }
        }

        // Use this for initialization
        private void Start() {
            //Referenciamos los bloques móviles
            TextoPosicionMovil = this.textoPosicion.GetComponent<BloqueMovil>();

            // Hides the power-up slot at the start, so the icon only appears once a power-up has
            // been stored.
            ActualizarPowerUp( PowerUpType.Ninguno );
        }

        public void ActualizarTextoPosicion( string str ) {
            // Both labels always receive the same string.
            textoPosicion.text = str;
            textoPosicion2.text = str;
        }

        public void ActivarPowerUp() {
            // Pausador sets timeScale to 0 while the game is paused, so the power-up cannot be
            // triggered during a pause. The stored type is not cleared here.
            if ( Time.timeScale > 0f ) {
                powerUpEffects.ActivatePowerUp( this.storedPowerUp );
            }
        }

        public void ActualizarPowerUp( PowerUpType powerUpType ) {
            storedPowerUp = powerUpType;

            switch ( storedPowerUp ) {
                case PowerUpType.Ninguno:
                    // Fully transparent white, so the image shows nothing even if its container is
                    // active.
                    powerUpImage.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );   //alfa = 0
                    powerUpGameObject.SetActive( false );
                    break;
                case PowerUpType.TodosLento:
                    break;
                case PowerUpType.SlowMotion:
                    break;
                case PowerUpType.Turbo:
                    powerUpGameObject.SetActive( true );
                    powerUpImage.sprite = this.turboSprite;
                    powerUpImage.color = Color.white;
                    break;
                case PowerUpType.Granito:
                    powerUpGameObject.SetActive( true );
                    powerUpImage.sprite = this.granitoSprite;
                    powerUpImage.color = Color.white;
                    break;
                case PowerUpType.Bomba:
                    powerUpGameObject.SetActive( true );
                    powerUpImage.sprite = this.bombaSprite;
                    powerUpImage.color = Color.white;
                    break;
            }

        }
    }
}
