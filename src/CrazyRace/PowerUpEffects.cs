using CyvaRex.SportsParty.CrazyRace;
using UnityEngine;
using System.Collections;

namespace CyvaRex.SportsParty.CrazyRace
{
    public class PowerUpEffects : MonoBehaviour
    {
        [SerializeField, Range(0f, 1f), Tooltip("Por cuanto se multiplicara la fuerza de avanze de los demas coches")]
        private float multiplicadorTodosLento;
        [SerializeField, Range (0f, 10f), Tooltip("Cuanto durara el efecto")]
        private float duracionTodosLento;

        [SerializeField, Range (0f, 1f), Tooltip("A que velocidad se calcularan las fisicas del mundo 0-1")]
        private float multiplicadorSlowMotion;
        [SerializeField, Range(0f, 10f), Tooltip("Cuanto durara el efecto")]
        private float duracionSlowMotion;

        [SerializeField, Range(1f, 3f), Tooltip("Por cuanto se multiplicara la fuerza de avanze del coche del jugador")]
        private float multiplicadorTurbo;
        [SerializeField, Range(0f, 60f), Tooltip("Cuanto aumentara el FOV mientras dura el turbo")]
        private float FOVExtra;
        /// <summary>
        /// Read once in Start; both zoom directions are relative to it, so the camera returns to
        /// this value rather than to whatever it shows at the time.
        /// </summary>
        private float FOVOriginal;
        [SerializeField, Range(0f, 10f), Tooltip("Cuanto durara el efecto")]
        private float duracionTurbo;
        /// <summary>
        /// Turbos still running; only the last one to end resets the turbo and the zoom.
        /// </summary>
        private int turbosActivos;

        [SerializeField, Range(1f, 10f), Tooltip("Por cuanto se multiplica el peso del coche del jugador")]
        private float multiplicadorPesoGranito;
        [SerializeField, Range(1f, 10f), Tooltip("Por cuanto se multiplica la aceleracion del coche del jugador")]
        private float multiplicadorAceleracionGranito;
        [SerializeField, Range(0f, 10f), Tooltip("Cuanto durara el efecto")]
        private float duracionGranito;

        [SerializeField]
        private GameObject prefabBomba;
        [SerializeField, Tooltip("Velocidad en la direccion de la marcha (x) y hacia arriba (y)")]
        private Vector2 velocidadInicialBomba;
        [SerializeField]
        private float bombaOffset;
        [SerializeField]
        private float numBombas;
        public float NumBombas
        {
            get { return numBombas; }
            set { numBombas = value; }
        }

        /// <summary>
        /// Bombs left in the current bomb pickup; reset in Start and when its last bomb is thrown.
        /// </summary>
        public float numBombasActual { get; set; }
        
        public AudioSource sonidoPowerUpTurbo;
        public AudioSource sonidoPowerUpPeso;
        public AudioSource sonidoPowerUpBomba;
        
        private void Start ()
        {
            FOVOriginal = DirectorDeCarrera.Instance.Camara.Camera.fieldOfView;
            numBombasActual = this.numBombas;
        }

        public void ActivatePowerUp(PowerUpType powerUpType)
        {
            float length = 0f;
            switch (powerUpType)
            {
                case PowerUpType.TodosLento:
                    // Multiplies every AI car's forward force, so 0.5 halves it; TurnOffPowerUp
                    // divides by the same factor, which restores it only for a non-zero factor.
                    DirectorDeCarrera.Instance.IAFisica.ForEach(vehiculo => {
                        vehiculo.fuerzaAvance *= multiplicadorTodosLento;
                    });
                    length = duracionTodosLento;
                    DirectorDeCarrera.Instance.PowerupsNoGastados -= 1;
                    StartCoroutine(TurnOffPowerUp(powerUpType, length));
                    break;
                case PowerUpType.SlowMotion:
                    // Global, so it slows every physics body and also stretches this effect's own
                    // duration, because TurnOffPowerUp waits in scaled time: factor 0.5 with
                    // duration 4 lasts 8 real seconds.
                    Time.timeScale = multiplicadorSlowMotion;
                    length = duracionSlowMotion;
                    DirectorDeCarrera.Instance.PowerupsNoGastados -= 1;
                    StartCoroutine(TurnOffPowerUp(powerUpType, length));
                    break;
                case PowerUpType.Turbo:
                    // Sets rather than multiplies, so an overlapping turbo keeps the same factor
                    // and only adds to turbosActivos.
                    DirectorDeCarrera.Instance.JugadorFisica.turbo = multiplicadorTurbo;
                    turbosActivos++;
                    // Zooms from FOVOriginal to FOVOriginal plus FOVExtra over about one second of
                    // scaled time.
                    StartCoroutine(LerpFOV(DirectorDeCarrera.Instance.Camara.Camera, FOVOriginal, FOVOriginal + FOVExtra));
                    length = duracionTurbo;
                    DirectorDeCarrera.Instance.PowerupsNoGastados -= 1;
                    StartCoroutine(TurnOffPowerUp(powerUpType, length));
                    if (Preferencias.Sonidos){
                    	sonidoPowerUpTurbo.Play();
                    }
                    break;
                case PowerUpType.Granito:
                    // Two overlapping Granitos multiply twice and are divided back one at a time
                    // as each ends.
                    DirectorDeCarrera.Instance.JugadorFisica.Rigidbody.mass *= multiplicadorPesoGranito;
                    DirectorDeCarrera.Instance.JugadorFisica.fuerzaAvance *= multiplicadorAceleracionGranito;
                    DirectorDeCarrera.Instance.JugadorFisica.anguloDeGiro *= multiplicadorAceleracionGranito;
                    length = duracionGranito;
                    DirectorDeCarrera.Instance.PowerupsNoGastados -= 1;
                    StartCoroutine(TurnOffPowerUp(powerUpType, length));
                    if (Preferencias.Sonidos){
                    	sonidoPowerUpPeso.Play();
                    }
                    break;
                case PowerUpType.Bomba:
                    // Spawned as a sibling of this object, raised above the player by bombaOffset.
                    GameObject bomba = Instantiate(prefabBomba);
                    bomba.transform.SetParent(transform.parent);
                    VehiculoFisicas jugadorFisica = DirectorDeCarrera.Instance.JugadorFisica;
                    Transform tJugador = jugadorFisica.transform;
                    bomba.transform.position = tJugador.position + new Vector3(0f, bombaOffset, 0f);
                    Vector3 forward = tJugador.forward;
                    Vector3 velocidadCoche = jugadorFisica.Rigidbody.velocity;
                    // The horizontal launch follows the car's flat heading and adds the car's
                    // velocity: heading (0,0,1), launch (10,5) and car velocity (0,0,20) give
                    // (0,5,30).
                    bomba.GetComponent<Rigidbody>().velocity = new Vector3(forward.x * velocidadInicialBomba.x + velocidadCoche.x, velocidadInicialBomba.y + velocidadCoche.y, forward.z * velocidadInicialBomba.x + velocidadCoche.z);

                    // Contabilidad
                    if (numBombasActual == numBombas)
                    {
                        DirectorDeCarrera.Instance.PowerupsNoGastados--;
                    }
                    numBombasActual--;
                    
                    if (numBombasActual <= 0f)
                    {
                        // Cleared with length 0, which only empties the interface slot; the next
                        // bomb pickup starts full again.
                        numBombasActual = numBombas;
                        StartCoroutine(TurnOffPowerUp(powerUpType, length));
                    }
                    
                    if (Preferencias.Sonidos){
                    	sonidoPowerUpBomba.Play();
                    }
                    
                    break;
                case PowerUpType.Ninguno:
                default:
                    // Ninguno only clears the interface slot, with no wait.
                    StartCoroutine(TurnOffPowerUp(powerUpType, length));
                    break;
            }            
        }

        public System.Collections.IEnumerator TurnOffPowerUp(PowerUpType powerUpType, float length)
        {
            // The slot is emptied at once, before the wait, so the interface no longer shows the
            // power-up while its effect runs.
            Interfaz.Instance.ActualizarPowerUp(PowerUpType.Ninguno);
            yield return new WaitForSeconds(length);
            switch (powerUpType)
            {
                case PowerUpType.TodosLento:
                    DirectorDeCarrera.Instance.IAFisica.ForEach(vehiculo => {
                        vehiculo.fuerzaAvance /= multiplicadorTodosLento;
                    });
                    break;
                case PowerUpType.SlowMotion:
                    Time.timeScale = 1f;
                    break;
                case PowerUpType.Turbo:
                    if (--turbosActivos > 0) break;
                    DirectorDeCarrera.Instance.JugadorFisica.turbo = 1f;
                    StartCoroutine(LerpFOV(DirectorDeCarrera.Instance.Camara.Camera, FOVOriginal + FOVExtra, FOVOriginal));
                    break;
                case PowerUpType.Granito:
                    DirectorDeCarrera.Instance.JugadorFisica.Rigidbody.mass /= multiplicadorPesoGranito;
                    DirectorDeCarrera.Instance.JugadorFisica.fuerzaAvance /= multiplicadorAceleracionGranito;
                    DirectorDeCarrera.Instance.JugadorFisica.anguloDeGiro /= multiplicadorAceleracionGranito;
                    break;
                case PowerUpType.Bomba:
                    break;
                case PowerUpType.Ninguno:
                    break;
            }
        }

        /// <summary>
        /// Each step waits for the end of the frame, sets the field of view and starts a new
        /// coroutine for the next step until t reaches 1.
        /// </summary>
        private IEnumerator LerpFOV(Camera camara, float fOVInicial, float fOVFinal, float t = 0)
        {
            yield return new WaitForEndOfFrame();
            camara.fieldOfView = Mathf.Lerp(fOVInicial, fOVFinal, t);
            if (t < 1f)
            {
                // t advances by scaled frame time, so the zoom stalls while timeScale is 0; the
                // clamp makes the last step land exactly on fOVFinal.
                t += Time.deltaTime;
                t = t > 1f ? 1f : t;
                StartCoroutine(LerpFOV(camara, fOVInicial, fOVFinal, t));
            }
        }
    }
}
