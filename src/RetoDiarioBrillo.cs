/*
 * Spins this UI element around its Z axis every frame, at velocidadGiro degrees per second
 * regardless of frame rate.
 */
using UnityEngine;

namespace CyvaRex.SportsParty
{
    public class RetoDiarioBrillo : MonoBehaviour
    {
        private RectTransform rectTransform;
        private float rotacion;
        public float velocidadGiro = 10f;

        private void Awake()
        {
            // Needs a RectTransform on this object, or Update fails.
            rectTransform = GetComponent<RectTransform>();
        }

        private void Update()
        {
            // Negated, so spin is clockwise; at 10 the angle reaches -600 after a minute.
            rotacion += Time.deltaTime * velocidadGiro * -1f;
            rectTransform.localEulerAngles = new Vector3(0f, 0f, rotacion);
        }
    }
}
