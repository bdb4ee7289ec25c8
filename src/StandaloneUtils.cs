/*
 * StandaloneUtilsVideoPlayer is an empty component that only forces an AudioSource and a RawImage
 * onto its GameObject. StandaloneUtils keeps a static reference to its last awakened instance and
 * a static, settable video player reference.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace CyvaRex.SportsParty
{
    /// <summary>
    /// Unity adds these components automatically when the player component is added in the editor.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(RawImage))]
    public class StandaloneUtilsVideoPlayer : MonoBehaviour
    {

    }

    public class StandaloneUtils : MonoBehaviour
    {

        private Action<int> lanzaCartelaCallback;
        private static StandaloneUtilsVideoPlayer videoPlayer;
        private static StandaloneUtils instancia = null;

        private void Awake()
        {
            // Each Awake overwrites the field, so the last instance to wake wins.
            instancia = this;
        }

        public static void LanzaCartela(Action<int> callback)
        {
        }

        /// <summary>
        /// Shared by all instances; it stays null until assigned.
        /// </summary>
        public static StandaloneUtilsVideoPlayer VideoPlayer
        {
            set { videoPlayer = value; }
            get { return videoPlayer; }
        }
    }
}
