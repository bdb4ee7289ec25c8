/*
 * Shows a draggable island map with one clickable flag per game, and slides it in from or out to
 * the left edge of the screen. Awake finds the map, the drag zone, the clouds and the 25 flags,
 * then hides the object off screen. Start therefore runs on the first MuestraIsla, sizing the drag
 * limits and wiring every flag's Click. OnDrag moves only the invisible drag zone, within those
 * limits, and Update eases the visible map after it each frame. The animando flag is shared by the
 * slide tweens, dragging and flag clicks, so nothing reacts to input while the island is moving.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

namespace CyvaRex.SportsParty
{
    public class IslaSportsClassic : MonoBehaviour
    {
        /// <summary>
        /// Receives the game data of a clicked flag; set through ClickJuego, and flag clicks are
        /// ignored while it is null.
        /// </summary>
        private Action<Core.DefinicionJuego> callbackClickJuego;
        private Action callbackMuestra;
        private Action callbackOculta;

        private RectTransform rectTransform;
        private RectTransform rectTransformMapa;
        private RectTransform rectTransformZonaArrastable;
        /// <summary>
        /// Lowest anchoredPosition the drag zone may take on each axis: container size minus map
        /// size, so it is negative when the map is larger than the container.
        /// </summary>
        private Vector2 limiteNatural;
        private MapaNubes mapaNubes;

        private MapaBandera banderaMotorSpeed;
        private MapaBandera banderaGalaxy;
        private MapaBandera banderaMaracao;
        private MapaBandera banderaSupermarketRace;
        private MapaBandera banderaOperacionRescate;
        private MapaBandera banderaAmericanFootballRace;
        private MapaBandera banderaRunAndGol;
        private MapaBandera banderaRacingKarts;
        private MapaBandera banderaSnowCross;
        private MapaBandera banderaStreetLuge;
        private MapaBandera banderaXtremeFlight;
        private MapaBandera banderaHovercraft;
        private MapaBandera banderaXtremeSurfers;
        private MapaBandera banderaUrbanRoller;
        private MapaBandera banderaSnowbike;
        private MapaBandera banderaKitesurf;
        private MapaBandera banderaBuggy;
        private MapaBandera banderaSkateFreestyle;
        private MapaBandera banderaXtreetFootball;
        private MapaBandera banderaSkiCross;
        private MapaBandera banderaSkateboard;
        private MapaBandera banderaSnowboard;
        private MapaBandera banderaBMX;
        private MapaBandera banderaMXSpeedRace;
        private MapaBandera banderaRacingQuads;

        /// <summary>
        /// True while a show or hide tween is running; it blocks further show or hide calls,
        /// dragging and flag clicks.
        /// </summary>
        private bool animando;
        /// <summary>
        /// Private and unset before Awake, so it starts false and the island always starts hidden
        /// and inactive.
        /// </summary>
        private bool visible;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            rectTransformMapa = transform.Find("Mapa").GetComponent<RectTransform>();
            rectTransformZonaArrastable = transform.Find("Zona Arrastrable").GetComponent<RectTransform>();
            // The drag zone starts exactly on top of the map, so Update has nothing to ease until
            // the first drag.
            rectTransformZonaArrastable.anchoredPosition = rectTransformMapa.anchoredPosition;
            rectTransformZonaArrastable.sizeDelta = rectTransformMapa.sizeDelta;
            mapaNubes = transform.Find("Mapa/Nubes").GetComponent<MapaNubes>();
            // With visible false this puts the island half a screen width to the left, the same
            // place OcultaIslaUpdate leaves it at step 1 and MuestraIsla starts from.
            rectTransform.anchoredPosition = new Vector2(visible ? 0 : Core.AnchoPantalla / 2f * -1f, 0f);
            // Deactivating here delays Start, and with it ConfiguraAcciones, until the first
            // MuestraIsla activates the object.
            gameObject.SetActive(visible);
            banderaMotorSpeed = transform.Find("Mapa/Bandera Motor Speed").GetComponent<MapaBandera>();
            banderaGalaxy = transform.Find("Mapa/Bandera Galaxy").GetComponent<MapaBandera>();
            banderaMaracao = transform.Find("Mapa/Bandera Maracao").GetComponent<MapaBandera>();
            banderaSupermarketRace = transform.Find("Mapa/Bandera Supermarket Race").GetComponent<MapaBandera>();
            banderaOperacionRescate = transform.Find("Mapa/Bandera Operacion Rescate").GetComponent<MapaBandera>();
            banderaAmericanFootballRace = transform.Find("Mapa/Bandera American Football Race").GetComponent<MapaBandera>();
            banderaRunAndGol = transform.Find("Mapa/Bandera Run and Gol").GetComponent<MapaBandera>();
            banderaRacingKarts = transform.Find("Mapa/Bandera Racing Karts").GetComponent<MapaBandera>();
            banderaSnowCross = transform.Find("Mapa/Bandera Snow Cross").GetComponent<MapaBandera>();
            banderaStreetLuge = transform.Find("Mapa/Bandera StreetLuge").GetComponent<MapaBandera>();
            banderaXtremeFlight = transform.Find("Mapa/Bandera Xtreme Flight").GetComponent<MapaBandera>();
            banderaHovercraft = transform.Find("Mapa/Bandera Hovercraft").GetComponent<MapaBandera>();
            banderaXtremeSurfers = transform.Find("Mapa/Bandera Xtreme Surfers").GetComponent<MapaBandera>();
            banderaUrbanRoller = transform.Find("Mapa/Bandera Urban Roller").GetComponent<MapaBandera>();
            banderaSnowbike = transform.Find("Mapa/Bandera Snowbike").GetComponent<MapaBandera>();
            banderaKitesurf = transform.Find("Mapa/Bandera Kitesurf").GetComponent<MapaBandera>();
            banderaBuggy = transform.Find("Mapa/Bandera Buggy").GetComponent<MapaBandera>();
            banderaSkateFreestyle = transform.Find("Mapa/Bandera Skate Freestyle").GetComponent<MapaBandera>();
            banderaXtreetFootball = transform.Find("Mapa/Bandera XtreetFootball").GetComponent<MapaBandera>();
            banderaSkiCross = transform.Find("Mapa/Bandera SkiCross").GetComponent<MapaBandera>();
            banderaSkateboard = transform.Find("Mapa/Bandera Skateboard").GetComponent<MapaBandera>();
            banderaSnowboard = transform.Find("Mapa/Bandera Snowboard").GetComponent<MapaBandera>();
            banderaBMX = transform.Find("Mapa/Bandera BMX").GetComponent<MapaBandera>();
            banderaMXSpeedRace = transform.Find("Mapa/Bandera MX Speed Race").GetComponent<MapaBandera>();
            banderaRacingQuads = transform.Find("Mapa/Bandera Racing Quads").GetComponent<MapaBandera>();
        }

        private void Start()
        {
            ConfiguraAcciones();
        }

        private void Update()
        {
            // The map follows the drag zone rather than the pointer, which gives the drag a
            // smoothed trailing motion.
            if (rectTransformMapa.anchoredPosition != rectTransformZonaArrastable.anchoredPosition)
            {
                // Each frame covers 10% of the remaining gap: a gap of 100 becomes 90, then 81,
                // and so on.
                rectTransformMapa.anchoredPosition = Vector2.Lerp(rectTransformMapa.anchoredPosition, rectTransformZonaArrastable.anchoredPosition, 0.1f);
                // Without this snap the geometric approach never reaches the target exactly, and
                // the inequality above would stay true forever.
                if (Vector2.Distance(rectTransformMapa.anchoredPosition, rectTransformZonaArrastable.anchoredPosition) < 0.5)
                {
                    rectTransformMapa.anchoredPosition = rectTransformZonaArrastable.anchoredPosition;
                }
            }
        }

        private void ConfiguraAcciones()
        {
            // Read here rather than in Awake, since it runs only once the object is active.
            // Example: a 1000-wide container and a 2500-wide map give an x limit of -1500, so the
            // map can scroll from 0 to -1500.
            limiteNatural = new Vector2(rectTransform.rect.width - rectTransformMapa.rect.width, rectTransform.rect.height - rectTransformMapa.rect.height);
            // The clouds are laid out over the full map size, not just the visible container.
            mapaNubes.InicializaNubes(new Vector2(rectTransformMapa.rect.width, rectTransformMapa.rect.height));
            // Every flag gets the same handler: it does nothing during a slide or with no listener
            // set, and otherwise looks up the flag's DatosJuego at click time and passes its Datos
            // on.
            banderaMotorSpeed.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaMotorSpeed.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaGalaxy.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaGalaxy.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaMaracao.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaMaracao.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaSupermarketRace.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaSupermarketRace.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaOperacionRescate.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaOperacionRescate.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaAmericanFootballRace.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaAmericanFootballRace.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaRunAndGol.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaRunAndGol.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaRacingKarts.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaRacingKarts.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaSnowCross.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaSnowCross.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaStreetLuge.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaStreetLuge.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaXtremeFlight.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaXtremeFlight.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaHovercraft.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaHovercraft.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaXtremeSurfers.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaXtremeSurfers.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaUrbanRoller.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaUrbanRoller.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaSnowbike.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaSnowbike.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaKitesurf.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaKitesurf.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaBuggy.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaBuggy.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaSkateFreestyle.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaSkateFreestyle.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaXtreetFootball.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaXtreetFootball.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaSkiCross.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaSkiCross.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaSkateboard.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaSkateboard.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaSnowboard.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaSnowboard.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaBMX.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaBMX.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaMXSpeedRace.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaMXSpeedRace.GetComponent<DatosJuego>().Datos);
                }
            };
            banderaRacingQuads.Click = () =>
            {
                if (!animando && callbackClickJuego != null)
                {
                    callbackClickJuego(banderaRacingQuads.GetComponent<DatosJuego>().Datos);
                }
            };
        }

        public void OcultaIsla()
        {
            OcultaIsla(null);
        }

        /// <summary>
        /// Runs only when the island is shown and idle; a call in any other state is dropped, and
        /// its callback is never invoked.
        /// </summary>
        public void OcultaIsla(Action callback)
        {
            if (!animando && visible)
            {
                animando = true;
                visible = false;
                // Kept in a field because iTween calls the completion method by name, with no way
                // to pass the callback along.
                callbackOculta = callback;
                // The onupdate and oncomplete methods are named as strings, so renaming either
                // method silently breaks the tween. The value runs from 0 to 1 over one second of
                // unscaled time, so the slide still plays while the game is paused.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutCirc, "onupdate", "OcultaIslaUpdate", "oncomplete", "OcultaIslaComplete"));
            }
        }

        private void OcultaIslaUpdate(float paso)
        {
            // Maps step 0 to x = 0 (on screen) and step 1 to minus half the screen width. Example:
            // with AnchoPantalla 1920, step 0.5 gives x = -480.
            rectTransform.anchoredPosition = new Vector2(paso * (Core.AnchoPantalla / 2f) * -1f, 0f);
        }
        
        private void OcultaIslaComplete()
        {
            animando = false;
            if (callbackOculta != null)
            {
                // The callback runs while the object is still active; deactivation follows right
                // after it.
                callbackOculta();
            }
            // Deactivating the island leaves nothing on it active until the next MuestraIsla.
            gameObject.SetActive(false);
        }

        public void MuestraIsla()
        {
            MuestraIsla(null);
        }

        public void MuestraIsla(Action callback)
        {
            // Only a running animation blocks this; visible is not checked.
            if (!animando)
            {
                animando = true;
                callbackMuestra = callback;
                // Activated before the tween starts so the island is drawn while it slides in; on
                // the first call this also triggers Start.
                gameObject.SetActive(true);
                // Runs the hide curve in reverse, from step 1 (off screen) to step 0 (on screen),
                // and uses the same string-named callback scheme as OcultaIsla.
                iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutCirc, "onupdate", "MuestraIslaUpdate", "oncomplete", "MuestraIslaComplete"));
            }
        }

        private void MuestraIslaUpdate(float paso)
        {
            rectTransform.anchoredPosition = new Vector2(paso * (Core.AnchoPantalla / 2f) * -1f, 0f);
        }

        private void MuestraIslaComplete()
        {
            animando = false;
            // visible becomes true only when the slide finishes, so OcultaIsla is refused for the
            // whole second of the show animation.
            visible = true;
            if (callbackMuestra != null)
            {
                callbackMuestra();
            }
        }

        /// <summary>
        /// Public with a BaseEventData parameter so it can be bound as a drag handler in the
        /// editor. It moves only the drag zone, and Update then brings the map after it.
        /// </summary>
        public void OnDrag(BaseEventData eventData)
        {
            if (!animando)
            {
                // A direct cast: a null eventData gets through to the check below, but a
                // non-pointer event throws here.
                PointerEventData pointerEventData = (PointerEventData)eventData;
                if (pointerEventData == null || rectTransform == null)
                {
                    return;
                }
                Vector2 posicionZona = rectTransformZonaArrastable.anchoredPosition;
                // Pointer delta is added to the current zone position, and each axis is then
                // clamped to the range limiteNatural to 0. Example: with x limit -1500, x = -1480
                // and delta -50 gives -1530, clamped to -1500; x = -10 and delta +20 gives 10,
                // clamped to 0.
                posicionZona.x += pointerEventData.delta.x;
                if (posicionZona.x > 0f)
                {
                    posicionZona.x = 0f;
                }
                if (posicionZona.x < limiteNatural.x)
                {
                    posicionZona.x = limiteNatural.x;
                }
                posicionZona.y += pointerEventData.delta.y;
                if (posicionZona.y > 0f)
                {
                    posicionZona.y = 0f;
                }
                if (posicionZona.y < limiteNatural.y)
                {
                    posicionZona.y = limiteNatural.y;
                }
                rectTransformZonaArrastable.anchoredPosition = posicionZona;
            }
        }

        /// <summary>
        /// Write-only; assigning it replaces any earlier listener. It only takes effect once
        /// ConfiguraAcciones has wired the flags.
        /// </summary>
        public Action<Core.DefinicionJuego> ClickJuego
        {
            set
            {
                callbackClickJuego = value;
            }
        }
    }
}
