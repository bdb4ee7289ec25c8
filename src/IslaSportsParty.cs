/*
 * Runs a slide-in, slide-out island screen whose oversized map the player can drag, with one
 * clickable game flag on it. Dragging moves an invisible drag zone within clamped bounds, and
 * Update eases the map toward that zone every frame. Showing and hiding use an iTween value from 0
 * to 1 to set the panel's x offset from zero to half the screen width. The animando flag blocks
 * drags, flag clicks and overlapping slides while a slide runs. The Crazy Race flag passes its
 * game data to the callback set through ClickJuego, and CTA attaches a promo bubble to that flag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CyvaRex.SportsParty
{
public class IslaSportsParty : MonoBehaviour
{
    Action<Core.DefinicionJuego> callbackClickJuego;

    Action callbackMuestra, callbackOculta;

    RectTransform rectTransform, rectTransformMapa, rectTransformZonaArrastable;

    /// <summary>
    /// Lowest offsets the drag zone may reach, as container size minus map size; a 1000-wide
    /// container with a 1600-wide map gives -600, so x stays within -600 to 0.
    /// </summary>
    Vector2 limiteNatural;

    MapaNubes mapaNubes;
    Bocadillo bocadilloCTA;
    MapaBandera banderaCrazyRace;

    /// <summary>
    /// visible turns false as soon as a hide starts, but turns true only when a show finishes.
    /// </summary>
    bool animando, visible = true;


    void Awake() {
        rectTransform = GetComponent<RectTransform>();
        rectTransformMapa = transform.Find("Mapa").GetComponent<RectTransform>();
        rectTransformZonaArrastable = transform.Find("Zona Arrastrable").GetComponent<RectTransform>();

        // Starting the zone exactly on the map means Update finds no gap and the map does not move
        // before the first drag.
        rectTransformZonaArrastable.anchoredPosition = rectTransformMapa.anchoredPosition;
        rectTransformZonaArrastable.sizeDelta = rectTransformMapa.sizeDelta;

        mapaNubes = transform.Find("Mapa/Nubes").GetComponent<MapaNubes>();

        // When hidden, the panel sits half a screen width to the right of its shown position.
        rectTransform.anchoredPosition = new Vector2((visible) ? 0 : Core.AnchoPantalla / 2f, 0);
        gameObject.SetActive(visible);

        banderaCrazyRace = transform.Find("Mapa/Bandera Crazy Race").GetComponent<MapaBandera>();        
    }

    void Start() {
        ConfiguraAcciones();
    }

    void Update() {
        if (rectTransformMapa.anchoredPosition != rectTransformZonaArrastable.anchoredPosition) {
            // Each frame closes 10% of the remaining gap, so a 100-unit gap becomes 90 and then
            // 81, and the easing speed depends on the frame rate.
            rectTransformMapa.anchoredPosition = Vector2.Lerp(rectTransformMapa.anchoredPosition, rectTransformZonaArrastable.anchoredPosition, 0.1f);

            // Snapping once the gap is under half a unit stops the easing, which would otherwise
            // only keep getting closer.
            if (Vector2.Distance(rectTransformMapa.anchoredPosition, rectTransformZonaArrastable.anchoredPosition) < 0.5)
                rectTransformMapa.anchoredPosition = rectTransformZonaArrastable.anchoredPosition;
        }
	}

    private void ConfiguraAcciones() {
        limiteNatural = new Vector2(rectTransform.rect.width - rectTransformMapa.rect.width, rectTransform.rect.height - rectTransformMapa.rect.height);

        mapaNubes.InicializaNubes(new Vector2(rectTransformMapa.rect.width, rectTransformMapa.rect.height));

        banderaCrazyRace.Click = () => {
            // Clicks are dropped while a slide is running or when no callback has been set.
            if (!animando && callbackClickJuego != null) {
                callbackClickJuego(banderaCrazyRace.GetComponent<DatosJuego>().Datos);
            }
        };
    }

    /// <summary>
    /// Only the code "CR" is handled; any other code does nothing and the callback is never called.
    /// </summary>
    public void SimulaClickJuego(string juego, Action<Core.DefinicionJuego> callback) {
        if (juego == "CR") {
            callback(banderaCrazyRace.GetComponent<DatosJuego>().Datos);
        }
    }

    public void OcultaIsla() {
        OcultaIsla(null);
    }

    public void OcultaIsla(Action callback) {
        // A hide needs the panel to be idle and visible, while a show below only checks that no
        // slide is running.
        if (!animando && visible == true) {
            animando = true;
            visible = false;
            callbackOculta = callback;

            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f,
                                                         "ignoretimescale", true,
                                                         "easetype", iTween.EaseType.easeInOutCirc,
                                                         "onupdate", "OcultaIslaUpdate", "oncomplete", "OcultaIslaComplete"));
        }
    }

    private void OcultaIslaUpdate(float paso) {
        // With paso going from 0 to 1, the x offset moves from 0 to half the screen width; for a
        // width of 1080, paso 0.5 gives 270.
        rectTransform.anchoredPosition = new Vector2(paso * (Core.AnchoPantalla / 2f), 0);

    }

    private void OcultaIslaComplete() {
        animando = false;
        if (callbackOculta != null) {
            callbackOculta();
        }
        // The panel is turned off after its callback has run.
        gameObject.SetActive(false);
    }

    public void MuestraIsla() {
        MuestraIsla(null);
    }

    public void MuestraIsla(Action callback) {
        if (!animando) {
            animando = true;
            callbackMuestra = callback;
            // The panel must be active again before the tween starts so it can be seen during the
            // slide in.
            gameObject.SetActive(true);

            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f,
                                                        "ignoretimescale", true,
                                                        "easetype", iTween.EaseType.easeInOutCirc,
                                                        "onupdate", "MuestraIslaUpdate", "oncomplete", "MuestraIslaComplete"));
        }
    }

    private void MuestraIslaUpdate(float paso) {
        rectTransform.anchoredPosition = new Vector2(paso * (Core.AnchoPantalla / 2f), 0);
    }

    private void MuestraIslaComplete() {
        animando = false;
        visible = true;
        if (callbackMuestra != null) {
            callbackMuestra();
        }
    }

    public void OnDrag(BaseEventData eventData) {
        if (!animando) {
            // Obtenemos vector de arrastre
            PointerEventData pointerEventData = (PointerEventData)eventData;
            if (pointerEventData == null || rectTransform == null) return;

            // The drag moves the drag zone, not the map itself; Update then eases the map after
            // it.
            Vector2 position = rectTransformZonaArrastable.anchoredPosition;

            position.x += pointerEventData.delta.x;
			// Each axis is clamped between limiteNatural and 0, so the map edges never pull inside
			// the container.
			if (position.x > 0) position.x = 0;
			if (position.x < limiteNatural.x) position.x = limiteNatural.x;

            position.y += pointerEventData.delta.y;
            if (position.y > 0) position.y = 0;
            if (position.y < limiteNatural.y) position.y = limiteNatural.y;

            rectTransformZonaArrastable.anchoredPosition = position;
        }
    }

    /// <summary>
    /// Only "sp" makes a bubble. Any earlier bubble is destroyed first, and the closing callback
    /// clears the reference.
    /// </summary>
    public void CTA(string juego) {
        if (juego == "sp") {
            if (bocadilloCTA != null) {
                Destroy(bocadilloCTA.gameObject);
            }
            bocadilloCTA = Bocadillo.Crea(banderaCrazyRace.transform.Find("Punto Bocadillo").GetComponent<PuntoBocadillo>(), 
                                          "¡No te pierdas el nuevo juego Crazy Race! Compite con otros karts para ver ¡quién es el más loco y rápido de la pista!", 
                                          Bocadillo.Tipo.PROMO, 
                                          true, 
                                          () => { bocadilloCTA = null; });
        }
    }

    // GETTERS Y SETTERS
    public Action<Core.DefinicionJuego> ClickJuego { set { callbackClickJuego = value; }}
}
}
