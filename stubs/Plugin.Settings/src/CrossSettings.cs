// Stand-in for Xam.Plugins.Settings (not served): only the members the app calls.
// Values are kept in Settings.json in the app's files folder, which the Android stand-in names in
// the ANDROID_FILES_DIR variable, so they persist across runs of the app as preferences do.
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new ArquivoSettings();
    }

    class ArquivoSettings : ISettings
    {
        static readonly object trava = new object();

        static string Arquivo
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("ANDROID_FILES_DIR") ?? ".", "Settings.json"); }
        }

        static Dictionary<string, string> Ler()
        {
            return File.Exists(Arquivo)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Arquivo))
                : new Dictionary<string, string>();
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (trava)
            {
                string valor;
                return Ler().TryGetValue(key, out valor) ? (T)Convert.ChangeType(valor, typeof(T)) : defaultValue;
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (trava)
            {
                var valores = Ler();
                valores[key] = Convert.ToString(value);
                File.WriteAllText(Arquivo, JsonConvert.SerializeObject(valores));
                return true;
            }
        }
    }
}
