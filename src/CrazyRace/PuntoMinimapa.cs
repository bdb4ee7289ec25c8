/*
 * Places a UI marker on a minimap by copying a world position's x and z into its anchored
 * position, and restyles the marker with a sprite, transparency and uniform scale.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyvaRex.SportsParty.CrazyRace
{
    public class PuntoMinimapa : MonoBehaviour
    {

        private RectTransform rectTransform;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        public void Actualizar(Vector3 position)
        {
            if (rectTransform)
            {
                // Height is dropped and units map one-to-one, so world (3, 5, 7) becomes anchored
                // (3, 7).
                rectTransform.anchoredPosition = new Vector2(position.x, position.z);
            }
        }

        public void CambiarSprite(Sprite sprite, float alpha, float size)
        {
            Image image = GetComponent<Image>();

            image.sprite = sprite;
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);

            // Relies on Awake having cached the RectTransform.
            rectTransform.localScale = new Vector2(size, size);

        }

    }
}
