// Stand-in for Android.App (Mono.Android), not served: only the members the head calls.
// A device and its OS are not rebuilt: activities and services are created and run in this
// process, on the app's main thread (Sistema), as Android would start them.
using Android.Content;
using Android.OS;
using System;
using System.Collections.Generic;

namespace Android.App
{
    public class Application
    {
        /// <summary>The app's context, made when the launcher installs the app on a files folder.</summary>
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnResume() { }

        /// <summary>
        /// Finish only drops the activity from Sistema's list, whereas Android would also run
        /// OnPause, OnStop and OnDestroy.
        /// </summary>
        public void Finish()
        {
            Sistema.Atividades.Remove(this);
        }

        internal void Iniciar()
        {
            // Android calls OnStart between OnCreate and OnResume, but this stub skips it and
            // never passes saved state.
            OnCreate(null);
            OnResume();
        }
    }

    public class Service : Context
    {
    }

    public abstract class IntentService : Service
    {
        protected IntentService(string name) { }

        protected abstract void OnHandleIntent(Intent intent);

        internal void Tratar(Intent intent)
        {
            OnHandleIntent(intent);
        }
    }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, UpdateCurrent = 134217728 }

    public class Notification
    {
        public string Titulo { get; private set; }
        public string Texto { get; private set; }
        public PendingIntent ContentIntent { get; private set; }

        public class Builder
        {
            private readonly Notification notificacao = new Notification();

            public Builder(Context context) { }

            /// <summary>
            /// The icon, auto-cancel, sound and defaults setters keep nothing here, unlike
            /// Android's builder, which puts them on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon) { return this; }
            public Builder SetContentTitle(string title) { notificacao.Titulo = title; return this; }
            public Builder SetContentText(string text) { notificacao.Texto = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { return this; }
            public Builder SetSound(Android.Net.Uri sound) { return this; }
            public Builder SetContentIntent(PendingIntent intent) { notificacao.ContentIntent = intent; return this; }
            public Builder SetDefaults(NotificationDefaults defaults) { return this; }
            public Notification Build() { return notificacao; }
        }
    }

    /// <summary>Keeps the notifications posted, by id, and prints each one.</summary>
    public class NotificationManager
    {
        public void Notify(int id, Notification notification)
        {
            Sistema.Notificacoes[id] = notification;
            Sistema.UltimaNotificacao = notification;
            Console.WriteLine("[notificação] " + notification.Titulo + ": " + notification.Texto);
        }
    }

    public class PendingIntent
    {
        private readonly Intent intent;
        private readonly PendingIntentFlags flags;
        private bool enviado;

        private PendingIntent(Intent intent, PendingIntentFlags flags)
        {
            this.intent = intent;
            this.flags = flags;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(intent, flags);
        }

        /// <summary>The user's tap: starts the intent's activity; a OneShot intent fires once.</summary>
        public void Send()
        {
            // A second send of a OneShot intent returns quietly here, where Android throws
            // PendingIntent.CanceledException.
            if (enviado && flags.HasFlag(PendingIntentFlags.OneShot))
                return;
            enviado = true;
            Application.Context.StartActivity(intent);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
    }
}
