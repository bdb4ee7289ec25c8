/*
 * Bridges Unity to a native Android helper class by making static JNI calls through
 * AndroidJavaClass, passing the cached current activity (unityO) as the first argument each time.
 * unityO and unityJC are filled only by CompruebaJuegos, so the other calls pass whatever it last
 * cached, or null before it has run. CompruebaJuegos then asks the native side about each bundle
 * already listed in juegosDisponibles and rebuilds DebugInfo from the results. LanzaCartela needs
 * the instance registered by Awake, because the native side answers by sending a Unity message to
 * that GameObject, which lands in LanzaCartelaCallback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyvaRex.SportsParty
{
    public class AndroidUtils : MonoBehaviour
    {
        static AndroidJavaClass unityJC = null;
        static AndroidJavaObject unityO = null;

        const string utilsClass = "com.cyvarex.androidutils.Utils";
        const string uriCartela = "http://www.brand.example/videos/cortinilla.mp4";

        /// <summary>
        /// Maps a bundle name to whether CompruebaApp reported it; CompruebaJuegos only refreshes
        /// keys already present and never adds any.
        /// </summary>
        public static Dictionary<string, bool> juegosDisponibles = new Dictionary<string, bool>();

        public static string DebugInfo = string.Empty;

        /// <summary>
        /// Set by Awake, so with several components the last one to wake receives every
        /// LanzaCartela reply.
        /// </summary>
        static AndroidUtils instancia = null;

        /// <summary>
        /// Holds only the most recent callback; a second LanzaCartela before the reply replaces the
        /// first.
        /// </summary>
        private Action<int> lanzaCartelaCallback;

        void Awake()
        {
            instancia = this;
        }

        public static void LanzaCartela(Action<int> callback)
        {
            if (instancia == null)
            {
                return;
            }

            instancia.lanzaCartelaCallback = callback;
            using (AndroidJavaClass utils = new AndroidJavaClass(utilsClass))
            {
                // The GameObject name and the method name "LanzaCartelaCallback" let the native
                // side reply through a Unity message, so renaming that method or the object breaks
                // the reply.
                utils.CallStatic("muestraVideo", unityO, uriCartela, instancia.gameObject.name, "LanzaCartelaCallback");
            }
        }

        public void LanzaCartelaCallback(string resultado)
        {
            if (lanzaCartelaCallback != null)
            {
                // The reply arrives as text; int.Parse throws FormatException if it is not a whole
                // number, e.g. "1" passes 1 to the callback.
                lanzaCartelaCallback(int.Parse(resultado));
            }
        }

        public static void CompruebaJuegos()
        {
            // Looks up UnityPlayer.currentActivity once and reuses it on later calls until either
            // field is null again.
            if (unityJC == null || unityO == null)
            {
                unityJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                unityO = unityJC.GetStatic<AndroidJavaObject>("currentActivity");
            }

            // Iterates a copy of the keys, since assigning through the indexer while enumerating
            // Keys directly would throw InvalidOperationException.
            List<string> bundles = new List<string>(juegosDisponibles.Keys);
            foreach (string bundle in bundles)
            {
                juegosDisponibles[bundle] = CompruebaApp(bundle);
            }

            DebugInfo = string.Empty;
            foreach (KeyValuePair<string, bool> juego in juegosDisponibles)
            {
                // Each entry adds a line such as "com.x.y : True" followed by a newline.
                DebugInfo += juego.Key + " : " + juego.Value + "\n";
            }
        }

        public static bool DisponibleJuego(string bundle)
        {
            // A bundle that was never registered reads as unavailable rather than throwing
            // KeyNotFoundException.
            if (juegosDisponibles == null || !juegosDisponibles.ContainsKey(bundle))
            {
                return false;
            }
            return juegosDisponibles[bundle];
        }

        public static bool CompruebaApp(string bundle)
        {
            using (AndroidJavaClass utils = new AndroidJavaClass(utilsClass))
            {
                return utils.CallStatic<bool>("compruebaApp", unityO, bundle);
            }
        }

        public static void AbreApp(string bundle)
        {
            using (AndroidJavaClass utils = new AndroidJavaClass(utilsClass))
            {
                utils.CallStatic("abreApp", unityO, bundle);
            }
        }

        public static void AbreMarket(string bundle)
        {
            using (AndroidJavaClass utils = new AndroidJavaClass(utilsClass))
            {
                utils.CallStatic("abreMarketApp", unityO, bundle);
            }
        }

        public static void Comparte(string asunto, string cuerpo)
        {
            using (AndroidJavaClass utils = new AndroidJavaClass(utilsClass))
            {
                utils.CallStatic("comparteMensaje", unityO, asunto, cuerpo);
            }
        }
    }
}
