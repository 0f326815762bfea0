using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Security.Cryptography;

namespace Diplomado.Appli.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Keys are the names values are stored under, so renaming one drops the value already
        /// saved under the old name.
        /// </summary>
        private const string TokenKey = "token";
        private static readonly string TokenDefault = string.Empty;

        private const string UsuarioKey = "usuario";
        private static readonly string UsuarioDefault = string.Empty;

        private const string IdDiplomadoKey = "idDiplomado";
        /// <summary>
        /// Zero is returned while nothing is stored, so an unset id reads the same as a stored
        /// zero.
        /// </summary>
        private static readonly int IdDiplomadoDefault = 0;

        private const string SenhaKey = "senha";
        private static readonly string SenhaDefault = string.Empty;

        private const string PrimeiroAcessoKey = "primeiroAcesso";
        /// <summary>
        /// The text flags read as an empty string, never null, until something is written.
        /// </summary>
        private static readonly string PrimeiroAcessoDefault = string.Empty;

        private const string SicronizarKey = "sincronizar";
        private static readonly string SicronizarDefault = string.Empty;

        /// <summary>
        /// This key differs in casing from the others, and lookups match it exactly.
        /// </summary>
        private const string IdAplicativoKey = "IdAplicativo";
        private static readonly int IdAplicativoDefault = 0;

        private const string EnviarCompraKey = "EnviarCompra";
        /// <summary>
        /// Reads as false until a value is first written.
        /// </summary>
        private static readonly bool EnviarCompraDefault = false;


        /// <summary>
        /// Every property goes through the platform settings store on each access, so values
        /// survive app restarts and are never cached here.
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
        /// Atributo Id do Diplomado
        /// </summary>
        public static int IdDiplomado
        {
            get
            {
                return AppSettings.GetValueOrDefault(IdDiplomadoKey, IdDiplomadoDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(IdDiplomadoKey, value);
            }
        }

        /// <summary>
        /// Atributo Usuario
        /// </summary>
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
        /// Atributo Senha do Usuario: só um hash com sal da senha é guardado (sal e hash em Base64,
        /// unidos por ':'), nunca a senha.
        /// </summary>
        public static string Senha
        {
            get
            {
                return AppSettings.GetValueOrDefault(SenhaKey, SenhaDefault);
            }
            set
            {
                var sal = new byte[16];
                using (var gerador = RandomNumberGenerator.Create()) gerador.GetBytes(sal);
                using (var derivacao = new Rfc2898DeriveBytes(value, sal, 10000))
                    AppSettings.AddOrUpdateValue(SenhaKey, Convert.ToBase64String(sal) + ":" + Convert.ToBase64String(derivacao.GetBytes(32)));
            }
        }

        /// <summary>
        /// Atributo Token do Usuario
        /// </summary>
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

        /// <summary>
        /// Atributo Primeiro acesso
        /// </summary>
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

        /// <summary>
        /// Atributo Sicronizar (No Primeiro Acesso)
        /// </summary>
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

        /// <summary>
        /// Atributo enviarCompra
        /// </summary>
        public static bool EnviarCompra
        {
            get
            {
                return AppSettings.GetValueOrDefault(EnviarCompraKey, EnviarCompraDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(EnviarCompraKey, value);
            }
        }

        /// <summary>
        /// Set do Aplicativo no qual Foi Instalado
        /// </summary>
        public static int IdAplicativo
        {
            get
            {
                // Reads 0 until the platform entry point writes the installed app's id.
                return AppSettings.GetValueOrDefault(IdAplicativoKey, IdAplicativoDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(IdAplicativoKey, value);
            }
        }

        #endregion

    }
}
