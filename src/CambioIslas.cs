/*
 * Switches the menu between two islands with a cloud curtain, and slides two switch buttons in and
 * out. Awake finds the children and shows only the button that leads to the other island. Start
 * wires the buttons, which only report the requested island through the ClickBoton callback. The
 * switch itself runs through CreaCortinillaDerecha or CreaCortinillaIzquierda: clouds slide in
 * over one second, the given callback runs while they cover the screen, and the clouds slide out
 * the far side. Only then does islaActiva change and the cloud container get destroyed. The tweens
 * all ignore Time.timeScale.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
    public class CambioIslas : MonoBehaviour
    {
        /// <summary>
        /// The two islands. islaActiva holds one of them and decides which switch button is shown
        /// and which click is acted on.
        /// </summary>
        public enum Isla
        {
            SPORTS_CLASSIC,
            SPORTS_PARTY
        }

        /// <summary>
        /// Set by each curtain call and run once the clouds fully cover the screen, halfway through
        /// the transition.
        /// </summary>
        Action callbackCambia;
        /// <summary>
        /// Receives the island the player asked to switch to. A click does not change islaActiva by
        /// itself.
        /// </summary>
        Action<Isla> callbackClickBoton;
        /// <summary>
        /// Anchors for the warning bubbles created by AvisoIslaClassic and AvisoIslaSportsParty.
        /// </summary>
        public PuntoBocadillo puntoBocadilloClassic;
        public PuntoBocadillo puntoBocadilloSportsParty;

        /// <summary>
        /// The warning bubble currently shown, or null. It is destroyed when a switch button acts
        /// or a new warning replaces it, and the callback passed to Bocadillo.Crea clears the
        /// field.
        /// </summary>
        Bocadillo bocadilloAviso;
        Button botonCambioASportsClassic;
        Button botonCambioASportsParty;
        RectTransform rectTransformCambioASportsClassic;
        RectTransform rectTransformCambioASportsParty;
        RectTransform rectTransformZonaNubes;
        /// <summary>
        /// Number of horizontal sections, computed in ConfiguraAcciones at Start; until then it is
        /// 0. The curtain draws one more column of clouds than this.
        /// </summary>
        int seccionesHorizontales;
        /// <summary>
        /// Number of vertical sections. The 720-unit height split into 6 gives a 120-unit row step,
        /// and the curtain draws 7 rows.
        /// </summary>
        int seccionesVerticales = 6;
        /// <summary>
        /// Target column width: a 1280-wide screen gives 1280 / 140 = 9 sections, so 10 cloud
        /// columns.
        /// </summary>
        int espacioHorizontal = 140;
        /// <summary>
        /// Container for the clouds of the curtain in progress. Each curtain call replaces it, and
        /// the closing handler destroys it together with every cloud parented to it.
        /// </summary>
        RectTransform centroNubes;
        /// <summary>
        /// Background moved in step with the clouds. It is kept between curtains and left off
        /// screen after each one.
        /// </summary>
        RectTransform fondoNubes;
        bool animando;

        /// <summary>
        /// Applied by PonModo in Awake, so the scene opens on Sports Party with only the button to
        /// Sports Classic active.
        /// </summary>
        Isla islaActiva = Isla.SPORTS_PARTY;

        // *************************************************************************************
        void Awake()
        {
            // Referencias
            botonCambioASportsClassic = transform.Find("Boton Cambia a Sports Classic").GetComponent<Button>();
            botonCambioASportsParty = transform.Find("Boton Cambia a Sports Party").GetComponent<Button>();
            rectTransformCambioASportsClassic = botonCambioASportsClassic.GetComponent<RectTransform>();
            rectTransformCambioASportsParty = botonCambioASportsParty.GetComponent<RectTransform>();
            // Children are looked up by name, so renaming them in the hierarchy makes Awake fail
            // on a null reference.
            rectTransformZonaNubes = transform.Find("Zona Nubes").GetComponent<RectTransform>();
            fondoNubes = transform.Find("Zona Nubes/Fondo").GetComponent<RectTransform>();

            // Estado inicial
            PonModo(islaActiva);
        }

        // *************************************************************************************
        void Start()
        {
            ConfiguraAcciones();
        }

        // *************************************************************************************
        void ConfiguraAcciones()
        {
            // The cast truncates the width before the integer division: 1280 / 140 gives 9, and
            // the remainder is dropped.
            seccionesHorizontales = (int)Core.AnchoPantalla / espacioHorizontal;

            // Acts only while Sports Party is active, so the click does nothing in the other
            // state. It removes any warning bubble before reporting Sports Classic as the target.
            botonCambioASportsClassic.onClick.AddListener(() =>
            {
                if (islaActiva == Isla.SPORTS_PARTY)
                {
                    if (bocadilloAviso != null)
                    {
                        Destroy(bocadilloAviso.gameObject);
                        bocadilloAviso = null;
                    }
                    if (callbackClickBoton != null)
                    {
                        callbackClickBoton(Isla.SPORTS_CLASSIC);
                    }
                }
            });

            // Mirror of the other listener: acts only from Sports Classic and reports Sports
            // Party.
            botonCambioASportsParty.onClick.AddListener(() =>
            {
                if (islaActiva == Isla.SPORTS_CLASSIC)
                {
                    if (bocadilloAviso != null)
                    {
                        Destroy(bocadilloAviso.gameObject);
                        bocadilloAviso = null;
                    }
                    if (callbackClickBoton != null)
                    {
                        callbackClickBoton(Isla.SPORTS_PARTY);
                    }
                }
            });
        }

        // *************************************************************************************
        public void CreaCortinillaDerecha(Action callback)
        {
            // Stored for CortinillaDerechaAbreComplete. A later curtain call overwrites it.
            callbackCambia = callback;

            // Creamos contenedor de nubes
            centroNubes = new GameObject().AddComponent<RectTransform>();
            centroNubes.name = "Nubes";
            centroNubes.SetParent(rectTransformZonaNubes);
            centroNubes.localScale = Vector3.one;
            centroNubes.localPosition = Vector3.zero;
            // Starts fully off screen to the left, 350 units beyond the screen width. For a width
            // of 1280 that is -1630.
            centroNubes.anchoredPosition = new Vector2(-350f - Core.AnchoPantalla, 0f);
            // Zero size. The container only serves as a pivot that moves all the clouds at once.
            centroNubes.sizeDelta = Vector3.zero;
            // The background covers the screen width and the fixed 720-unit height, and it starts
            // at the same offset so it travels with the clouds.
            fondoNubes.sizeDelta = new Vector2(Core.AnchoPantalla, 720f);
            fondoNubes.anchoredPosition = new Vector2(-350f - Core.AnchoPantalla, 0f);

            // The grid is (seccionesHorizontales + 1) by 7 so both edges are covered. With 9
            // sections that is 10 columns by 7 rows, or 70 clouds.
            for (int i = 0; i < seccionesHorizontales + 1; i++)
            {
                for (int j = 0; j < seccionesVerticales + 1; j++)
                {
                    // Random.Range on ints excludes the upper bound, so each cloud is one of the
                    // prefabs Nube 1 to Nube 3 loaded from Resources.
                    RectTransform nubeTemp = (Instantiate(Resources.Load("Nube " + UnityEngine.Random.Range(1, 4).ToString())) as GameObject).GetComponent<RectTransform>();
                    nubeTemp.name = "Nube " + (j + i * seccionesVerticales).ToString();
                    nubeTemp.GetComponent<MapaNube>().Estatico = true;
                    nubeTemp.SetParent(centroNubes);
                    nubeTemp.localScale = Vector3.one;
                    // x runs from W/2 down to -W/2 in steps of W/sections, and y runs from 360
                    // down to -360 in steps of 120. For W = 1280 and 9 sections, column 0 sits at
                    // 640 and column 9 at about -640.
                    nubeTemp.anchoredPosition = new Vector2(Core.AnchoPantalla / 2f - i * (Core.AnchoPantalla / seccionesHorizontales), 360f - j * (720f / seccionesVerticales));
                }
            }

            // The animation starts as soon as the clouds exist.
            CortinillaDerechaAbre();
        }

        // *************************************************************************************
        void CortinillaDerechaAbre()
        {
            // iTween calls the onupdate and oncomplete methods by name on this GameObject, so
            // renaming those methods breaks the transition without a compile error.
            // ignoretimescale keeps it running when Time.timeScale is 0.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutCirc, "onupdate", "CortinillaDerechaAbreUpdate", "oncomplete", "CortinillaDerechaAbreComplete"));
        }

        // *************************************************************************************
        void CortinillaDerechaAbreUpdate(float paso)
        {
            // Moves from -(350 + W) at paso 0 to 0 at paso 1, ending with the clouds centred over
            // the screen.
            centroNubes.anchoredPosition = new Vector2(-350f - Core.AnchoPantalla + (350f + Core.AnchoPantalla) * paso, 0f);
            fondoNubes.anchoredPosition = new Vector2(-350f - Core.AnchoPantalla + (350f + Core.AnchoPantalla) * paso, 0f);
        }

        // *************************************************************************************
        void CortinillaDerechaAbreComplete()
        {
            // The callback runs while the screen is covered, so whatever it swaps is hidden. The
            // closing tween starts right after the callback returns.
            if (callbackCambia != null)
            {
                callbackCambia();
            }
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutCirc, "onupdate", "CortinillaDerechaCierraUpdate", "oncomplete", "CortinillaDerechaCierraComplete"));
        }

        // *************************************************************************************
        void CortinillaDerechaCierraUpdate(float paso)
        {
            // Continues right from 0 to 350 + W, uncovering the screen.
            centroNubes.anchoredPosition = new Vector2((350f + Core.AnchoPantalla) * paso, 0f);
            fondoNubes.anchoredPosition = new Vector2((350f + Core.AnchoPantalla) * paso, 0f);
        }

        // *************************************************************************************
        void CortinillaDerechaCierraComplete()
        {
            // The active island changes only now, after the clouds have left.
            islaActiva = Isla.SPORTS_CLASSIC;
            Destroy(centroNubes.gameObject);
        }

        // *************************************************************************************
        public void CreaCortinillaIzquierda(Action callback)
        {
            // Mirror of CreaCortinillaDerecha: the curtain enters from the right, leaves to the
            // left and ends on Sports Party.
            callbackCambia = callback;

            // Creamos contenedor de nubes
            centroNubes = new GameObject().AddComponent<RectTransform>();
            centroNubes.name = "Nubes";
            centroNubes.SetParent(rectTransformZonaNubes);
            centroNubes.localScale = Vector3.one;
            centroNubes.localPosition = Vector3.zero;
            // Starts off screen to the right, at 350 + W.
            centroNubes.anchoredPosition = new Vector2(350f + Core.AnchoPantalla, 0f);
            centroNubes.sizeDelta = Vector3.zero;
            fondoNubes.sizeDelta = new Vector2(Core.AnchoPantalla, 720f);
            fondoNubes.anchoredPosition = new Vector2(350f + Core.AnchoPantalla, 0f);

            for (int i = 0; i < seccionesHorizontales + 1; i++)
            {
                for (int j = 0; j < seccionesVerticales + 1; j++)
                {
                    RectTransform nubeTemp = (Instantiate(Resources.Load("Nube " + UnityEngine.Random.Range(1, 4).ToString())) as GameObject).GetComponent<RectTransform>();
                    nubeTemp.name = "Nube " + (j + i * seccionesVerticales).ToString();
                    nubeTemp.GetComponent<MapaNube>().Estatico = true;
                    nubeTemp.SetParent(centroNubes);
                    nubeTemp.localScale = Vector3.one;
                    nubeTemp.anchoredPosition = new Vector2(Core.AnchoPantalla / 2f - i * (Core.AnchoPantalla / seccionesHorizontales), 360f - j * (720f / seccionesVerticales));
                }
            }

            CortinillaIzquierdaAbre();
        }

        // *************************************************************************************
        void CortinillaIzquierdaAbre()
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutCirc, "onupdate", "CortinillaIzquierdaAbreUpdate", "oncomplete", "CortinillaIzquierdaAbreComplete"));
        }

        // *************************************************************************************
        void CortinillaIzquierdaAbreUpdate(float paso)
        {
            // Moves from 350 + W at paso 0 to 0 at paso 1.
            centroNubes.anchoredPosition = new Vector2(350f + Core.AnchoPantalla - (350f + Core.AnchoPantalla) * paso, 0f);
            fondoNubes.anchoredPosition = new Vector2(350f + Core.AnchoPantalla - (350f + Core.AnchoPantalla) * paso, 0f);
        }

        // *************************************************************************************
        void CortinillaIzquierdaAbreComplete()
        {
            if (callbackCambia != null)
            {
                callbackCambia();
            }
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutCirc, "onupdate", "CortinillaIzquierdaCierraUpdate", "oncomplete", "CortinillaIzquierdaCierraComplete"));
        }

        // *************************************************************************************
        void CortinillaIzquierdaCierraUpdate(float paso)
        {
            // Moves from 0 to -(350 + W), leaving to the left.
            centroNubes.anchoredPosition = new Vector2((-350f - Core.AnchoPantalla) * paso, 0f);
            fondoNubes.anchoredPosition = new Vector2((-350f - Core.AnchoPantalla) * paso, 0f);
        }

        // *************************************************************************************
        void CortinillaIzquierdaCierraComplete()
        {
            // Sports Party becomes active only after the curtain has gone.
            islaActiva = Isla.SPORTS_PARTY;
            Destroy(centroNubes.gameObject);
        }

        // *************************************************************************************
        public void BotonASportsClassicMuestra()
        {
            // The button is placed at its hidden x before it is activated, so it never shows at a
            // stale position.
            rectTransformCambioASportsClassic.anchoredPosition = new Vector2(-100f, 0f);
            botonCambioASportsClassic.gameObject.SetActive(true);

            // The update maps paso 0..1 to x = -100 + 125·paso, so the button bounces in from -100
            // to 25.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", Config.tiempoBotonesIslasMuestra, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "BotonASportsClassicUpdate", "oncomplete", "BotonASportsClassicMuestraComplete"));
        }

        // *************************************************************************************
        public void BotonASportsClassicOculta()
        {
            // Hiding starts from the shown x and runs the tween backwards from 1 to 0, returning
            // the button to -100.
            rectTransformCambioASportsClassic.anchoredPosition = new Vector2(25f, 0f);
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", Config.tiempoBotonesIslasOculta, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutSine, "onupdate", "BotonASportsClassicUpdate", "oncomplete", "BotonASportsClassicOcultaComplete"));
        }

        // *************************************************************************************
        void BotonASportsClassicUpdate(float paso)
        {
            // Shared by the show and hide tweens; only the direction of paso differs.
            rectTransformCambioASportsClassic.anchoredPosition = new Vector2(-100f + 125 * paso, 0f);
        }

        // *************************************************************************************
        void BotonASportsClassicMuestraComplete()
        {
        }

        // *************************************************************************************
        void BotonASportsClassicOcultaComplete()
        {
            // Deactivated only after the hide tween ends, so the slide-out stays visible.
            botonCambioASportsClassic.gameObject.SetActive(false);
        }

        // *************************************************************************************
        public void BotonASportsPartyMuestra()
        {
            // Mirror of the Classic button on the other side: x runs from 100 at paso 0 to -25 at
            // paso 1.
            rectTransformCambioASportsParty.anchoredPosition = new Vector2(100f, 0f);
            botonCambioASportsParty.gameObject.SetActive(true);

            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", Config.tiempoBotonesIslasMuestra, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "BotonASportsPartyUpdate", "oncomplete", "BotonASportsPartyMuestraComplete"));
        }

        // *************************************************************************************
        public void BotonASportsPartyOculta()
        {
            // Hiding starts at -25 and tweens back to 100 before the button is deactivated.
            rectTransformCambioASportsParty.anchoredPosition = new Vector2(-25f, 0f);
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", Config.tiempoBotonesIslasOculta, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutSine, "onupdate", "BotonASportsPartyUpdate", "oncomplete", "BotonASportsPartyOcultaComplete"));
        }

        // *************************************************************************************
        void BotonASportsPartyUpdate(float paso)
        {
            rectTransformCambioASportsParty.anchoredPosition = new Vector2(100f - 125 * paso, 0f);
        }

        // *************************************************************************************
        void BotonASportsPartyMuestraComplete()
        {
        }

        // *************************************************************************************
        void BotonASportsPartyOcultaComplete()
        {
            botonCambioASportsParty.gameObject.SetActive(false);
        }

        // *************************************************************************************
        public void AvisoIslaClassic()
        {
            // Any earlier warning is destroyed first, so at most one bubble is shown. The new
            // bubble's callback clears the field when it goes away.
            if (bocadilloAviso != null)
            {
                Destroy(bocadilloAviso.gameObject);
            }
            bocadilloAviso = Bocadillo.Crea(puntoBocadilloClassic, "¡Descubre más juegos en la Isla Classic!", Bocadillo.Tipo.PROMO, true, () => { bocadilloAviso = null; });
        }

        // *************************************************************************************
        public void AvisoIslaSportsParty()
        {
            if (bocadilloAviso != null)
            {
                Destroy(bocadilloAviso.gameObject);
            }
            // Same flow as AvisoIslaClassic, at the Sports Party anchor.
            bocadilloAviso = Bocadillo.Crea(puntoBocadilloSportsParty, "Test Mensaje Sports Party", Bocadillo.Tipo.PROMO, true, () => { bocadilloAviso = null; });
        }

        // *************************************************************************************
        public void PonModo(Isla modo)
        {
            // Sets the island at once, without a curtain. Only the button leading to the other
            // island stays active.
            islaActiva = modo;
            botonCambioASportsClassic.gameObject.SetActive(islaActiva == Isla.SPORTS_PARTY);
            botonCambioASportsParty.gameObject.SetActive(islaActiva == Isla.SPORTS_CLASSIC);
        }

        // *************************************************************************************
        public Action<Isla> ClickBoton
        {
            // Write-only. If it is left null, the switch buttons only remove the warning bubble.
            set { callbackClickBoton = value; }
        }

        // *************************************************************************************
        public Isla IslaActiva
        {
            // Changes only through PonModo or at the end of a curtain.
            get { return islaActiva; }
        }
    }
}
