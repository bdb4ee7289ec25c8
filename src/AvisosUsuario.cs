/*
 * Persists a set of one-time user notice flags in PlayerPrefs, each stored as an integer under its
 * own key. Reads default to 0 when the key is missing, so an unset notice reads false, and any
 * stored value other than 1 also reads false. Writes store 1 for true and 0 for false. ResetAvisos
 * writes 0 to all twelve keys, which reads the same as never having set them. PlayerPrefs keeps
 * these writes in memory until PlayerPrefs.Save runs or the application quits normally, so a crash
 * can lose recent changes. The class has no instance state; the MonoBehaviour base is not used by
 * the shown members.
 */
using UnityEngine;

namespace CyvaRex.SportsParty
{
    public class AvisosUsuario : MonoBehaviour
    {
        /// <summary>
        /// Writes false to each property in turn; a new property must be added here too or it will
        /// survive a reset.
        /// </summary>
        public static void ResetAvisos()
        {
            // Each setter stores 0 rather than deleting the key, so the getter still returns
            // false.
            AvisoInvitado = false;
            AvisoDiario = false;
            AvisoIslaClassic = false;
            AvisoTiempoEnergia = false;
            AvisoRankingSemanal = false;
            AvisoCrazyRace = false;
            AvisoBoteCyvaRex = false;
            AvisoControles = false;
            AvisoPowerUpBomba = false;
            AvisoPowerUpTurbo = false;
            AvisoPowerUpGranito = false;
            AvisoPowerUpEspacio = false;
        }

        public static bool AvisoInvitado
        {
            get
            {
                return PlayerPrefs.GetInt("aviso_invitado", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_invitado", value ? 1 : 0);
            }
        }

        public static bool AvisoDiario
        {
            get
            {
                return PlayerPrefs.GetInt("aviso_diario", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_diario", value ? 1 : 0);
            }
        }

        public static bool AvisoIslaClassic
        {
            get
            {
                return PlayerPrefs.GetInt("aviso_classic", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_classic", value ? 1 : 0);
            }
        }

        public static bool AvisoTiempoEnergia
        {
            get
            {
                return PlayerPrefs.GetInt("aviso_tiempo_energia", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_tiempo_energia", value ? 1 : 0);
            }
        }

        public static bool AvisoRankingSemanal
        {
            get
            {
                return PlayerPrefs.GetInt("aviso_ranking_semanal", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_ranking_semanal", value ? 1 : 0);
            }
        }

        public static bool AvisoCrazyRace
        {
            get
            {
                // "aviso_cr" is a separate key from the longer "aviso_cr_..." keys below;
                // PlayerPrefs matches keys exactly, not by prefix.
                return PlayerPrefs.GetInt("aviso_cr", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_cr", value ? 1 : 0);
            }
        }

        public static bool AvisoBoteCyvaRex
        {
            get
            {
                return PlayerPrefs.GetInt("aviso_bote_cyvarex", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_bote_cyvarex", value ? 1 : 0);
            }
        }

        public static bool AvisoControles
        {
            get
            {
                // This key shares the "aviso_cr_" prefix with the power-up keys, yet ResetAvisos
                // clears each one explicitly.
                return PlayerPrefs.GetInt("aviso_cr_controles", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_cr_controles", value ? 1 : 0);
            }
        }

        /// <summary>
        /// The four power-up keys follow the pattern "aviso_cr_pup_" plus the power-up name.
        /// </summary>
        public static bool AvisoPowerUpTurbo
        {
            get
            {
                return PlayerPrefs.GetInt("aviso_cr_pup_turbo", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_cr_pup_turbo", value ? 1 : 0);
            }
        }

        public static bool AvisoPowerUpGranito
        {
            get
            {
                return PlayerPrefs.GetInt("aviso_cr_pup_granito", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_cr_pup_granito", value ? 1 : 0);
            }
        }

        public static bool AvisoPowerUpBomba
        {
            get
            {
                return PlayerPrefs.GetInt("aviso_cr_pup_bomba", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_cr_pup_bomba", value ? 1 : 0);
            }
        }

        public static bool AvisoPowerUpEspacio
        {
            get
            {
                return PlayerPrefs.GetInt("aviso_cr_pup_espacio", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("aviso_cr_pup_espacio", value ? 1 : 0);
            }
        }
    }
}
