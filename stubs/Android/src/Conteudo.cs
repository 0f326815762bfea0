// Stand-in for Android.Content, Android.OS, Android.Util, Android.Media, Android.Net, Android.Provider
// and Java.IO (Mono.Android), not served: only the members the head calls.
using Android.App;
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 268435456, ClearTop = 67108864 }

    public class Context
    {
        public const string NotificationService = "notification";

        internal string Pasta { get; set; }

        /// <summary>The app's files folder.</summary>
        public Java.IO.File FilesDir
        {
            get { return new Java.IO.File(Application.Context.Pasta); }
        }

        public ContentResolver ContentResolver
        {
            get { return new ContentResolver(); }
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public void StartActivity(Intent intent)
        {
            Sistema.IniciarAtividade(intent);
        }

        public ComponentName StartService(Intent intent)
        {
            Sistema.IniciarServico(intent);
            return new ComponentName();
        }

        public object GetSystemService(string name)
        {
            // Any name but the notification service gives null in this stub, unlike Android, which
            // serves many system services.
            return name == NotificationService ? Sistema.GerenciadorNotificacoes : null;
        }
    }

    public class ComponentName
    {
    }

    public class ContentResolver
    {
    }

    public class Intent
    {
        public Intent(Context context, Type type)
        {
            Tipo = type;
        }

        internal Type Tipo { get; private set; }
        internal ActivityFlags Flags { get; private set; }

        public Android.OS.Bundle Extras { get; private set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtras(Android.OS.Bundle extras)
        {
            Extras = extras;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
}

namespace Android.OS
{
    public class Bundle
    {
        private readonly Dictionary<string, string> valores = new Dictionary<string, string>();

        public void PutString(string key, string value)
        {
            valores[key] = value;
        }

        public string GetString(string key)
        {
            string valor;
            return valores.TryGetValue(key, out valor) ? valor : null;
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>A public folder of the device's storage, kept in the folder the app runs on.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(Path.Combine(Application.Context.Pasta, type));
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>The device's id: made once and kept with the device's storage.</summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                // Any setting name gets a random 16-hex-digit value, made on first read and kept
                // in a dot-named file, unlike Android, which returns the stored setting or null.
                var arquivo = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory("").AbsolutePath, "." + name);
                if (!File.Exists(arquivo))
                    File.WriteAllText(arquivo, Guid.NewGuid().ToString("N").Substring(0, 16));
                return File.ReadAllText(arquivo);
            }
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static void Debug(string tag, string message) { Console.Error.WriteLine(tag + ": " + message); }
        public static void Info(string tag, string message) { Console.Error.WriteLine(tag + ": " + message); }
    }
}

namespace Android.Net
{
    public class Uri
    {
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) { return new Android.Net.Uri(); }
    }
}

namespace Java.IO
{
    /// <summary>A folder of the device, which exists as it would on a device.</summary>
    public class File
    {
        public File(string path)
        {
            AbsolutePath = Path.GetFullPath(path);
            // The folder is created on disk here, unlike java.io.File, whose constructor only
            // records the path.
            Directory.CreateDirectory(AbsolutePath);
        }

        public string AbsolutePath { get; private set; }
    }
}
