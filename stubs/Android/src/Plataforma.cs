// Stand-in for Xamarin.Forms.Platform.Android (not served): Forms.Init, FormsAppCompatActivity and
// LoadApplication, with a headless platform in place of the renderers. Pages are not drawn: the
// platform keeps track of the pages on view, enables them, sends them Appearing and Disappearing
// and gives them a phone's size as the renderers would, and hands the alerts to whoever drives the
// device.
using Android.App;
using Android.Content;
using Android.OS;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static bool iniciado;

        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new ServicosPlataforma();
            Device.SetIdiom(TargetIdiom.Phone);
            if (iniciado)
                return;
            iniciado = true;
            DependencyService.Register<ISystemResourcesProvider, RecursosSistema>();
            // Alerts are answered at once by Plataforma.MostrarAlerta and no dialog is shown,
            // where Xamarin.Forms on Android opens an AlertDialog and waits for a tap.
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (pagina, alerta) => Plataforma.MostrarAlerta(alerta));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            // Only Application.Current is set here, whereas Xamarin.Forms on Android also builds
            // the platform and renderers for the main page and sets them as the activity's
            // content.
            Application.Current = application;
        }
    }

    /// <summary>The headless platform: the pages on view, the alerts and the addresses opened.</summary>
    public static class Plataforma
    {
        private static readonly HashSet<Page> visiveis = new HashSet<Page>();
        private static readonly Queue<bool> respostas = new Queue<bool>();

        public static readonly TimeSpan Limite = TimeSpan.FromSeconds(60);

        public static List<AlertArguments> Alertas { get; } = new List<AlertArguments>();
        public static List<Uri> EnderecosAbertos { get; } = new List<Uri>();

        /// <summary>The page the user sees: the top modal page, else the top popup, else the current page.</summary>
        public static Page PaginaNaTela
        {
            get
            {
                var principal = Application.Current?.MainPage;
                if (principal == null)
                    return null;
                var modais = principal.Navigation.ModalStack;
                if (modais.Count > 0)
                    return Folha(modais.Last());
                var popups = PopupNavigation.Pilha;
                return popups.Count > 0 ? popups.Last() : Folha(principal);
            }
        }

        /// <summary>The next question alert is answered with its accept button (true) or its cancel button.</summary>
        public static void Responder(bool aceitar)
        {
            respostas.Enqueue(aceitar);
        }

        /// <summary>
        /// Waits until the app is done: its work finished and the pages on view have appeared. A page
        /// put on view appears while its work still runs, as on a device, so an alert it awaits shows.
        /// </summary>
        public static void Aguardar()
        {
            var fim = DateTime.UtcNow + Limite;
            while (true)
            {
                try
                {
                    Sistema.Principal.AguardarOcioso(TimeSpan.FromSeconds(1));
                }
                catch (TimeoutException)
                {
                    if (DateTime.UtcNow >= fim)
                        throw new TimeoutException("O aplicativo não terminou o que fazia em " + Limite.TotalSeconds + " s.");
                    AtualizarVisiveis();
                    continue;
                }
                if (!AtualizarVisiveis())
                    return;
            }
        }

        private static Page Folha(Page pagina)
        {
            if (pagina is MasterDetailPage mestreDetalhe)
                return Folha(mestreDetalhe.Detail);
            if (pagina is NavigationPage navegacao)
                return Folha(navegacao.CurrentPage);
            if (pagina is TabbedPage abas && abas.CurrentPage != null)
                return Folha(abas.CurrentPage);
            return pagina;
        }

        private static bool AtualizarVisiveis()
        {
            var mudou = false;
            Sistema.Principal.Executar(() =>
            {
                var agora = new HashSet<Page>();
                var principal = Application.Current?.MainPage;
                if (principal != null)
                {
                    if (principal is MasterDetailPage mestreDetalhe)
                        agora.Add(mestreDetalhe.Master);
                    var modais = principal.Navigation.ModalStack;
                    agora.Add(Folha(modais.Count > 0 ? modais.Last() : principal));
                    agora.UnionWith(PopupNavigation.Pilha);
                }
                foreach (var pagina in visiveis.Except(agora).ToList())
                    pagina.SendDisappearing();
                foreach (var pagina in agora.Except(visiveis).ToList())
                {
                    for (Element elemento = pagina; elemento != null; elemento = elemento.Parent)
                        if (elemento is VisualElement visual)
                            visual.IsPlatformEnabled = true;
                    pagina.SendAppearing();
                    // As a renderer does once the page is on screen: it gets the phone's size.
                    pagina.Layout(new Rectangle(0, 0, 360, 640));
                }
                mudou = !agora.SetEquals(visiveis);
                visiveis.Clear();
                visiveis.UnionWith(agora);
            });
            return mudou;
        }

        internal static void MostrarAlerta(AlertArguments alerta)
        {
            Alertas.Add(alerta);
            Console.WriteLine("[alerta] " + alerta.Title + ": " + alerta.Message
                + (alerta.Accept != null ? " [" + alerta.Accept + "/" + alerta.Cancel + "]" : " [" + alerta.Cancel + "]"));
            var aceitar = respostas.Count > 0 ? respostas.Dequeue() : true;
            alerta.SetResult(alerta.Accept != null && aceitar);
        }

        internal static void AbrirEndereco(Uri endereco)
        {
            EnderecosAbertos.Add(endereco);
            Console.WriteLine("[abrir] " + endereco);
        }
    }

    class ServicosPlataforma : IPlatformServices
    {
        public bool IsInvokeRequired
        {
            get { return !Sistema.Principal.NaThread; }
        }

        public OSAppTheme RequestedTheme
        {
            // The theme is always Light here, whatever the device's setting, unlike Xamarin.Forms,
            // which reads the night mode.
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            Sistema.Principal.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            // No ticker is made, unlike Xamarin.Forms on Android, whose ticker drives animations.
            return null;
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }

        public string GetMD5Hash(string input)
        {
            return GetHash(input);
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // Every named size is 14 in this stub, whereas Xamarin.Forms on Android gives each
            // NamedSize its own value.
            return 14;
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view measures as zero here, where Xamarin.Forms asks the native view for its
            // size.
            return new SizeRequest(Size.Zero);
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            // Nothing is downloaded and the stream is always null, unlike Xamarin.Forms, which
            // fetches the address over HTTP.
            return Task.FromResult<Stream>(null);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new ArmazenamentoAplicativo(global::Android.App.Application.Context.FilesDir.AbsolutePath);
        }

        public void OpenUriAction(Uri uri)
        {
            Plataforma.AbrirEndereco(uri);
        }

        public void QuitApplication()
        {
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer relogio = null;
            relogio = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                    relogio.Dispose();
            }), null, interval, interval);
        }
    }

    /// <summary>The app's own storage (the image cache), in its files folder.</summary>
    class ArmazenamentoAplicativo : IIsolatedStorageFile
    {
        private readonly string raiz;

        public ArmazenamentoAplicativo(string raiz)
        {
            this.raiz = raiz;
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Path.Combine(raiz, path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Path.Combine(raiz, path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Path.Combine(raiz, path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(raiz, path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Path.Combine(raiz, path), mode, access, share));
        }
    }

    class RecursosSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
