/*
 * Reads and writes the user's session values through the cross-platform settings plugin, one key
 * per property. Each getter falls back to its default when the key was never written. Each setter
 * writes straight through to the platform store, so values survive app restarts. The password
 * setter is the exception: it stores a salted PBKDF2 hash, so reading Senha returns that hash
 * string, never the value that was assigned.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Security.Cryptography;

namespace PortalProject.Appli.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Resolved on every access rather than cached, so each property reads
        /// CrossSettings.Current at call time.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        /// <summary>
        /// Storage keys; renaming one orphans any value already saved under the old key.
        /// </summary>
        private const string TokenKey = "token";
        private const string UsuarioKey = "usuario";
        private const string SenhaKey = "senha";
        private const string PrimeiroAcessoKey = "primeiroAcesso";
        private const string SicronizarKey = "sincronizar";
        private const string IdAplicativoKey = "IdAplicativo";

        /// <summary>
        /// Values returned when a key has nothing stored: the strings default to empty and
        /// IdAplicativo to zero.
        /// </summary>
        private static readonly string TokenDefault = string.Empty;
        private static readonly string UsuarioDefault = string.Empty;
        private static readonly string SenhaDefault = string.Empty;
        private static readonly string PrimeiroAcessoDefault = string.Empty;
        private static readonly string SicronizarDefault = string.Empty;
        private static readonly int IdAplicativoDefault = 0;

        #endregion


        public static string Usuario
        {
            get
            {
                return AppSettings.GetValueOrDefault(UsuarioKey, UsuarioDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(UsuarioKey, value);
            }
        }

        /// <summary>
        /// Only a salted hash of the password is kept in the platform settings (salt and hash in
        /// Base64, joined by ':'), never the password itself.
        /// </summary>
        public static string Senha
        {
            get
            {
                // Returns the stored salt:hash text. To check a password, split it at ':', decode
                // the salt, and re-derive with the same 10000 iterations and 32-byte length.
                return AppSettings.GetValueOrDefault(SenhaKey, SenhaDefault);
            }
            set
            {
                // A fresh random 16-byte salt is drawn on each assignment, so setting the same
                // password twice stores two different values.
                var sal = new byte[16];
                using (var gerador = RandomNumberGenerator.Create()) gerador.GetBytes(sal);
                // Rfc2898DeriveBytes is PBKDF2, run here for 10000 iterations. The 16 salt bytes
                // give 24 Base64 characters and the 32 hash bytes give 44, so the stored value is
                // 69 characters long.
                using (var derivacao = new Rfc2898DeriveBytes(value, sal, 10000))
                    AppSettings.AddOrUpdateValue(SenhaKey, Convert.ToBase64String(sal) + ":" + Convert.ToBase64String(derivacao.GetBytes(32)));
            }
        }

        public static string Token
        {
            get
            {
                return AppSettings.GetValueOrDefault(TokenKey, TokenDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(TokenKey, value);
            }
        }

        public static string PrimeiroAcesso
        {
            get
            {
                return AppSettings.GetValueOrDefault(PrimeiroAcessoKey, PrimeiroAcessoDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(PrimeiroAcessoKey, value);
            }
        }

        public static string Sincronizar
        {
            get
            {
                return AppSettings.GetValueOrDefault(SicronizarKey, SicronizarDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SicronizarKey, value);
            }
        }

        public static int IdAplicativo
        {
            get
            {
                // Uses the generic int overload, so the value is stored as a number and reads back
                // as 0 when it was never set.
                return AppSettings.GetValueOrDefault<int>(IdAplicativoKey, IdAplicativoDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<int>(IdAplicativoKey, value);
            }
        }
    }
}
