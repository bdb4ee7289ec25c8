/*
 * Holds global settings as mutable static fields with no instance state. These cover the target
 * platform and debug switches, store identifiers, share-message texts, the API base URL and its
 * timeout, and per-platform store URL templates. It also sets animation durations in seconds
 * paired with iTween ease types, the allowed characters and length limits for names and passwords,
 * and the RGBA colors for speech bubbles. Any code can overwrite these values at run time, and the
 * change is then seen everywhere the field is read. AppsFlyerUtils reads spAndroidBundle as its
 * app ID.
 */
using UnityEngine;

namespace CyvaRex.SportsParty {
public class Config
{ 
    /// <summary>
    /// DESCONOCIDA is the first member, so it is the enum's default value when a Plataforma is not
    /// assigned.
    /// </summary>
    public enum Plataforma
    {
        DESCONOCIDA,
        ANDROID,
        IOS,
        WEB_PLUGIN,
        WEB_GL,
        STANDALONE_WINDOWS,
        STANDALONE_OSX        
    }

    /// <summary>
    /// debugPosible and debugEnabled are separate switches; the second starts off.
    /// </summary>
    public static bool debugPosible = true;
    public static bool debugEnabled = false;

    /// <summary>
    /// Starts as ANDROID regardless of the build target, and editor starts false, until code
    /// changes them.
    /// </summary>
    public static Plataforma plataforma = Plataforma.ANDROID;
    public static bool editor = false;

    public static string spAndroidBundle = "com.cyvarex.sportsparty";
    public static string spIOSId = "YOUR_IOS_APP_ID";

    public static string compartirAsunto = "Entra en CyvaRex Sports Party";
    /// <summary>
    /// The message text ends with the same address held in compartirUri.
    /// </summary>
    public static string compartirCuerpo = "Entra en CyvaRex Sports Party y juega a Crazy Race, SnowCross, American Football Race, Racing karts, Xtreet Football y demás videojuegos. Además podrás desbloquear logros. premios y conseguir energia mientras juegas. http://www.brand.example/juegos/sportsparty/";
    public static string compartirUri = "http://www.brand.example/juegos/sportsparty/";
    
    public static string uriSPapi = "http://sp.brand.example";
    /// <summary>
    /// Seconds, the same unit as the other durations here.
    /// </summary>
    public static float timeoutSPapi = 5f;
    
    /// <summary>
    /// These templates hold a literal {{juego}} token; replacing it with "com.a.b" in the Android
    /// template gives "...details?id=com.a.b&amp;hl=es".
    /// </summary>
    public static string uriJuegosDesktop = "http://www.brand.example/zona-juegos/{{juego}}";
    public static string uriJuegosAndroid = "https://play.google.com/store/apps/details?id={{juego}}&hl=es";
    public static string uriJuegosIOS = "https://itunes.apple.com/es/app/{{juego}}?mt=8";
    
    /// <summary>
    /// Spaces in the PDF file name are already percent-encoded as %20.
    /// </summary>
    public static string uriCondicionesLegales = "http://www.brand.example/juegos/sportsparty/pdfs/Condiciones%20de%20Participacion%20y%20privacidad%20Sports%20Party%20v3.pdf";
    
    /// <summary>
    /// 600 seconds is ten minutes per unit of energy.
    /// </summary>
    public static int segundosParaNuevaEnergia = 600;

    public static float velocidadFadeAudio = 0.5f;

    public static float tiempoBotonesIslasMuestra = 0.5f;
    public static float tiempoBotonesIslasOculta = 0.35f;
    
    public static float tiempoEntradaAnimaciones = 0.25f;
    public static float tiempoEntradaAnimacionesFlecha = 0.25f;

    /// <summary>
    /// Ease types come from the iTween library and pair with the matching tiempo* duration in
    /// seconds.
    /// </summary>
    public static iTween.EaseType easeEntradaAnimacion = iTween.EaseType.linear;
    public static iTween.EaseType easeEntradaGiroFlecha = iTween.EaseType.linear;

    /// <summary>
    /// Shows the editor in 1 second with a bouncing ease and hides it in 0.25 seconds, so hiding is
    /// four times faster.
    /// </summary>
    public static float tiempoEditorMostrar = 1f;
    public static float tiempoEditorOcultar = 0.25f;
    public static iTween.EaseType easeEditorMostrar = iTween.EaseType.easeOutBounce;
    public static iTween.EaseType easeEditorOcultar = iTween.EaseType.easeInSine;
    
    public static float tiempoEditorIntercambiar = 0.25f;
    public static iTween.EaseType easeEditorIntercambiar = iTween.EaseType.easeInOutCubic;

    public static float tiempoOpcionesMostrar = 0.5f;
    public static float tiempoOpcionesOcultar = 0.3f;
    public static iTween.EaseType easeOpcionesMostrar = iTween.EaseType.easeOutBounce;
    public static iTween.EaseType easeOpcionesOcultar = iTween.EaseType.easeOutCirc;

    public static float tiempoAvisoMostrar = 0.5f;
    public static float tiempoAvisoOcultar = 0.3f;
    public static iTween.EaseType easeAvisoMostrar = iTween.EaseType.easeOutBounce;
    public static iTween.EaseType easeAvisoOcultar = iTween.EaseType.easeOutCirc;

    public static float tiempoFichaCocheMostrar = 0.5f;
    public static float tiempoFichaCocheOcultar = 0.3f;
    public static iTween.EaseType easeFichaCocheMostrar = iTween.EaseType.easeOutBounce;
    public static iTween.EaseType easeFichaCocheOcultar = iTween.EaseType.easeOutCirc;
    
    /// <summary>
    /// Duration in seconds for adding one block to the car sheet.
    /// </summary>
    public static float tiempoFichaCocheAnadirBloque = 0.3f;

    /// <summary>
    /// Off means names are meant to compare without regard to letter case.
    /// </summary>
    public static bool caseSensitive = false;
    /// <summary>
    /// 64 allowed characters: 10 digits, 26 uppercase, 26 lowercase, underscore and hyphen; valid
    /// lengths run from 4 to 12 inclusive.
    /// </summary>
    public static string nombreCaracteresValidos = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_-";
    public static int nombreLongitudMinima = 4;
    public static int nombreLongitudMaxima = 12;

    /// <summary>
    /// Adds punctuation and non-ASCII characters such as ñ and € to the name set; lengths run from
    /// 6 to 12.
    /// </summary>
    public static string passwordCaracteresValidos = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_-!|@#$%&()[]<>=?¡¿:;çñÇÑ€ºª~¬";
    public static int passwordLongitudMinima = 6;
    public static int passwordLongitudMaxima = 12;

    public static float tiempoBocadilloMuestra = 1f;
    public static float tiempoBocadilloOculta = 0.25f;
    /// <summary>
    /// A speech bubble hides by itself after 3 seconds.
    /// </summary>
    public static float tiempoBocadilloAutoOculta = 3f;

    /// <summary>
    /// Channels are written as 0-255 values divided by 255 to fit Unity's 0-1 range, e.g. 138/255 ≈
    /// 0.541; alpha 1 is fully opaque.
    /// </summary>
    public static Color colorBocadilloGris = new Color(138f / 255f, 139f / 255f, 141f / 255f, 1f);
    public static Color colorBocadilloRojo = new Color(238f / 255f, 3f / 255f, 3f / 255f, 1f);
    public static Color colorBocadilloAzul = new Color(16f / 255f, 41f / 255f, 81f / 255f, 1f);

    public static float tiempoRetoDiarioDiaMuestra = 1f;
    public static float tiempoRetoDiarioDiaOculta = 0.25f;

    /// <summary>
    /// The shorter between-days times separate the steps when several daily-challenge days animate
    /// in sequence.
    /// </summary>
    public static float tiempoRetoDiarioEntreDiasMuestra = 0.1f;
    public static float tiempoRetoDiarioEntreDiasOculta = 0.025f;

    public static float tiempoRetoDiarioSumaMonedas = 0.75f;
    public static float tiempoRetoDiarioSalidaMonedas = 0.35f;

    public static float tiempoEnergiaBloqueMuestra = 0.5f;
    public static float tiempoEnergiaBloqueOculta = 0.25f;

    public static float tiempoEnergiaTiempoMuestra = 0.5f;
    public static float tiempoEnergiaTiempoOculta = 0.5f;

    /// <summary>
    /// Pop-up windows take 0.75 seconds to appear and 0.25 seconds to close.
    /// </summary>
    public static float tiempoVentanaEmergenteMuestra = 0.75f;
    public static float tiempoVentanaEmergenteOculta = 0.25f;
}
}
