using Android.App;
using Launcher;
using Plugin.Connectivity;
using PortalProject.Appli.Utils;
using PortalProject.Data.BancoDeDados;
using PortalServer;
using SQLite;
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

// The app's pages, the Android stand-in and Xamarin.Forms keep process-wide state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PortalProject.Tests
{
    /// <summary>
    /// The app as the launcher starts it, on a fresh files folder, against the replacement server
    /// on a free loopback port. The student in dados.json is joao.silva.
    /// </summary>
    public sealed class Aplicativo : IDisposable
    {
        public const string Usuario = "joao.silva";
        public const string Senha = "portal123";
        public const string RA = "2018100234";

        public Aplicativo()
        {
            Servidor = new ServidorPortal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dados.json"));
            URLUtils.UrlServidor = Servidor.Iniciar(0);
            Pasta = Path.Combine(Path.GetTempPath(), "portal-teste-" + Guid.NewGuid().ToString("N"));
            CrossConnectivity.ModoAviao = false;
            Plataforma.Alertas.Clear();
            Sistema.Principal.Erros.Clear();
        }

        public ServidorPortal Servidor { get; private set; }
        public string Pasta { get; private set; }

        /// <summary>The app's own local database.</summary>
        public SQLiteConnection Banco
        {
            get { return DependencyService.Get<IBancoDeDados>().DbConnection(); }
        }

        /// <summary>The message of the last alert the app showed.</summary>
        public string UltimoAlerta
        {
            get { return Plataforma.Alertas.LastOrDefault()?.Message; }
        }

        /// <summary>Starts the app as a tap on its icon does, and waits until its first page is up.</summary>
        public void Iniciar()
        {
            Sistema.Iniciar(typeof(PortalProject.Droid.MainActivity).Assembly, Pasta);
            Plataforma.Aguardar();
        }

        /// <summary>From the start: signs in as the student.</summary>
        public void Entrar()
        {
            Iniciar();
            Tela.Digitar("txtUsuario", Usuario);
            Tela.Digitar("txtSenha", Senha);
            Tela.Tocar("Entrar");
        }

        /// <summary>From the start: signs in and saves the first course and term, online or offline.</summary>
        public void EntrarESalvar(bool online)
        {
            Entrar();
            if (!online)
                Tela.Alternar("swOffline");
            Tela.Tocar("Salvar");
        }

        public void Dispose()
        {
            Servidor.Parar();
            Directory.Delete(Pasta, true);
            Assert.Empty(Sistema.Principal.Erros);
        }
    }
}
