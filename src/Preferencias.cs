/*
 * Loads the stored user profile and the sound and music flags from PlayerPrefs into
 * UsuarioLocal.Usuario and static fields, using a default for each missing key. Loading runs on
 * Awake and can also be called directly, since CargaPreferencias is static. The Sonidos and Musica
 * setters write to PlayerPrefs and raise Core.OnCambioPreferencias. Those writes reach disk only
 * when GuardaPreferencias calls PlayerPrefs.Save.
 */
using UnityEngine;

namespace CyvaRex.SportsParty
{
    public class Preferencias : MonoBehaviour
    {

        private void Awake()
        {
            CargaPreferencias();
        }

        public static void CargaPreferencias()
        {
            // leemos los campos del usuario
            UsuarioLocal.Usuario.IdUsuario = PlayerPrefs.HasKey("sp_usuario") ? PlayerPrefs.GetInt("sp_usuario") : -1;
            UsuarioLocal.Usuario.PasswordUsuario = PlayerPrefs.HasKey("sp_password") ? PlayerPrefs.GetString("sp_password") : string.Empty;        
            // EsAnonimo is stored as an int: any positive value reads as true, while zero, a
            // negative value or a missing key reads as false.
            UsuarioLocal.Usuario.EsAnonimo = PlayerPrefs.HasKey("sp_anonimo") ? (PlayerPrefs.GetInt("sp_anonimo") > 0 ? true : false) : false;
            UsuarioLocal.Usuario.NombreUsuario = PlayerPrefs.HasKey("sp_nombre_usuario") ? PlayerPrefs.GetString("sp_nombre_usuario") : string.Empty;
            UsuarioLocal.Usuario.Email = PlayerPrefs.HasKey("sp_email") ? PlayerPrefs.GetString("sp_email") : string.Empty;
            // Seven avatar values, each defaulting to 1 on its own, so a missing sp_avatar_c3
            // gives 1 at index 2 while the other indexes keep their stored values.
            UsuarioLocal.Usuario.CaracteristicasAvatar = new int[]
            {
                PlayerPrefs.HasKey("sp_avatar_c1") ? PlayerPrefs.GetInt("sp_avatar_c1") : 1,
                PlayerPrefs.HasKey("sp_avatar_c2") ? PlayerPrefs.GetInt("sp_avatar_c2") : 1,
                PlayerPrefs.HasKey("sp_avatar_c3") ? PlayerPrefs.GetInt("sp_avatar_c3") : 1,
                PlayerPrefs.HasKey("sp_avatar_c4") ? PlayerPrefs.GetInt("sp_avatar_c4") : 1,
                PlayerPrefs.HasKey("sp_avatar_c5") ? PlayerPrefs.GetInt("sp_avatar_c5") : 1,
                PlayerPrefs.HasKey("sp_avatar_c6") ? PlayerPrefs.GetInt("sp_avatar_c6") : 1,
                PlayerPrefs.HasKey("sp_avatar_c7") ? PlayerPrefs.GetInt("sp_avatar_c7") : 1,
            };
            // XP defaults to 1, unlike the counters below, which default to 0.
            UsuarioLocal.Usuario.XP = PlayerPrefs.HasKey("sp_xp") ? PlayerPrefs.GetInt("sp_xp") : 1;
            UsuarioLocal.Usuario.Monedas = PlayerPrefs.HasKey("sp_monedas") ? PlayerPrefs.GetInt("sp_monedas") : 0;
            UsuarioLocal.Usuario.Puntos = PlayerPrefs.HasKey("sp_puntos") ? PlayerPrefs.GetInt("sp_puntos") : 0;
            UsuarioLocal.Usuario.PacksPequenos = PlayerPrefs.HasKey("sp_packs_pequenos") ? PlayerPrefs.GetInt("sp_packs_pequenos") : 0;
            UsuarioLocal.Usuario.PacksGrandes = PlayerPrefs.HasKey("sp_packs_grandes") ? PlayerPrefs.GetInt("sp_packs_grandes") : 0;
            UsuarioLocal.Usuario.LastBloqueEnergiaCual = PlayerPrefs.HasKey("sp_last_bloque_cual") ? PlayerPrefs.GetInt("sp_last_bloque_cual") : 5;
            // A missing timestamp key takes Core.UnixTime at the moment of loading, so a fresh
            // install records the current time rather than zero.
            UsuarioLocal.Usuario.LastBloqueEnergiaCuando = PlayerPrefs.HasKey("sp_last_bloque_cuando") ? PlayerPrefs.GetInt("sp_last_bloque_cuando") : Core.UnixTime;
            // The offline counterparts read separate sp_off_ keys and use the same defaults as the
            // fields above.
            UsuarioLocal.Usuario.OfflineMonedas = PlayerPrefs.HasKey("sp_off_monedas") ? PlayerPrefs.GetInt("sp_off_monedas") : 0;
            UsuarioLocal.Usuario.OfflinePuntos = PlayerPrefs.HasKey("sp_off_puntos") ? PlayerPrefs.GetInt("sp_off_puntos") : 0;
            UsuarioLocal.Usuario.OfflinePacksPequenos = PlayerPrefs.HasKey("sp_off_packs_pequenos") ? PlayerPrefs.GetInt("sp_off_packs_pequenos") : 0;
            UsuarioLocal.Usuario.OfflinePacksGrandes = PlayerPrefs.HasKey("sp_off_packs_grandes") ? PlayerPrefs.GetInt("sp_off_packs_grandes") : 0;
            UsuarioLocal.Usuario.OfflineLastBloqueEnergiaCual = PlayerPrefs.HasKey("sp_off_last_bloque_cual") ? PlayerPrefs.GetInt("sp_off_last_bloque_cual") : 5;
            UsuarioLocal.Usuario.OfflineLastBloqueEnergiaCuando = PlayerPrefs.HasKey("sp_off_last_bloque_cuando") ? PlayerPrefs.GetInt("sp_off_last_bloque_cuando") : Core.UnixTime;

            // leemos los campos de las preferencias
            sonidos = PlayerPrefs.HasKey("sp_sonidos") ? PlayerPrefs.GetInt("sp_sonidos") == 1 : true;
            // Only a stored value of exactly 1 counts as true here, unlike the >0 test for
            // sp_anonimo, and a missing key means enabled. Writing the backing fields directly
            // means Core.OnCambioPreferencias is not raised while loading.
            musica = PlayerPrefs.HasKey("sp_musica") ? PlayerPrefs.GetInt("sp_musica") == 1 : true;
        }

        public static void GuardaPreferencias()
        {
            PlayerPrefs.SetInt("sp_sonidos", sonidos ? 1 : 0);
            PlayerPrefs.SetInt("sp_musica", musica ? 1 : 0);

            // Save commits every pending PlayerPrefs write, including those made by the setters
            // and by any other code, not only the two flags above.
            PlayerPrefs.Save();
        }

        private static bool sonidos;
        public static bool Sonidos
        {
            set
            {
                sonidos = value;
                // The value is written to PlayerPrefs right away but is persisted only after a
                // later PlayerPrefs.Save.
                PlayerPrefs.SetInt("sp_sonidos", sonidos ? 1 : 0);
                // The null check skips the call when nothing is subscribed. The event fires even
                // when the assigned value equals the current one.
                if (Core.OnCambioPreferencias != null)
                    Core.OnCambioPreferencias();
            }
            get { return sonidos; }
        }

        private static bool musica;
        public static bool Musica
        {
            set
            {
                musica = value;
                // Same write-then-notify order as Sonidos.
                PlayerPrefs.SetInt("sp_musica", musica ? 1 : 0);
                if (Core.OnCambioPreferencias != null)
                    Core.OnCambioPreferencias();
            }
            get { return musica; }
        }

    }
}
