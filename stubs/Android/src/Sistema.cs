// The Android stand-in's OS: installs the app on a files folder, starts its activities and
// services on the app's main thread, keeps the notifications, delivers push messages and token
// refreshes. Not part of the Android API; the launcher and the tests drive the device through it.
using Android.Content;
using Android.Gms.Gcm;
using Android.Gms.Iid;
using Android.OS;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.App
{
    public static class Sistema
    {
        private static Assembly aplicativo;

        public static ThreadPrincipal Principal { get; } = new ThreadPrincipal();

        internal static List<Activity> Atividades { get; } = new List<Activity>();
        internal static NotificationManager GerenciadorNotificacoes { get; } = new NotificationManager();

        public static Dictionary<int, Notification> Notificacoes { get; } = new Dictionary<int, Notification>();
        public static Notification UltimaNotificacao { get; internal set; }

        /// <summary>
        /// Installs the app whose activities are in the given assembly on a files folder, and
        /// starts its MainLauncher activity on the main thread, as a tap on its icon would.
        /// </summary>
        public static void Iniciar(Assembly app, string pasta)
        {
            aplicativo = app;
            Principal.Executar(() =>
            {
                // A new process: no popup of an earlier run is left on view.
                while (PopupNavigation.Pilha.Count > 0)
                    PopupNavigation.PopAsync();
            });
            Atividades.Clear();
            Notificacoes.Clear();
            UltimaNotificacao = null;
            Application.Context = new Context { Pasta = pasta };
            System.Environment.SetEnvironmentVariable("ANDROID_FILES_DIR", Application.Context.FilesDir.AbsolutePath);
            var lancador = aplicativo.GetTypes().Single(tipo => tipo.GetCustomAttributes<ActivityAttribute>().Any(a => a.MainLauncher));
            Principal.Executar(() => Application.Context.StartActivity(lancador));
        }

        /// <summary>A message from the GCM service, handed to the app's listener service.</summary>
        public static void EntregarMensagem(string de, Bundle dados)
        {
            foreach (var servico in Servicos<GcmListenerService>())
                Principal.Executar(() => servico.OnMessageReceived(de, dados));
        }

        /// <summary>Google Play services renews the app's token and tells its listener service.</summary>
        public static void RenovarToken()
        {
            InstanceID.NovoToken();
            foreach (var servico in Servicos<InstanceIDListenerService>())
                Principal.Executar(servico.OnTokenRefresh);
        }

        private static IEnumerable<T> Servicos<T>()
        {
            return aplicativo.GetTypes()
                .Where(tipo => typeof(T).IsAssignableFrom(tipo) && !tipo.IsAbstract)
                .Select(tipo => (T)Activator.CreateInstance(tipo, true));
        }

        internal static void IniciarAtividade(Intent intent)
        {
            var atividade = (Activity)Activator.CreateInstance(intent.Tipo, true);
            atividade.Intent = intent;
            Atividades.RemoveAll(anterior => anterior.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true);
            Atividades.Add(atividade);
            atividade.Iniciar();
        }

        internal static void IniciarServico(Intent intent)
        {
            var servico = Activator.CreateInstance(intent.Tipo, true) as IntentService;
            servico?.Tratar(intent);
        }
    }
}
