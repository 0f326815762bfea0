/*
 * Covers the notifications list and its detail, the GCM token registration, and how a delivered
 * push is shown and then opened, each test in its own Aplicativo. The registration test runs
 * Iniciar twice on one app and then renews the token, checking that the file gcm_token in
 * app.Pasta, Settings.Token and the Settings.Sincronizar flag change together.
 */
using Android.App;
using Launcher;
using PortalProject.Appli.Helpers;
using PortalProject.Paginas.NotificacaoPaginas;
using System.IO;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// The notifications page, the GCM registration and a push message.
    /// </summary>
    public class NotificacaoTests
    {
        [Fact]
        public void NotificacoesListaAsDoAlunoEAbreODetalhe()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                Tela.TocarMenu("NOTIFICAÇÕES");
                var tela = Tela.Texto();
                Assert.Contains("- Prova de Banco de Dados II | Data de envio:  | 12/03/2018", tela);
                Assert.Contains("- Boas-vindas ao semestre | Data de envio:  | 19/02/2018", tela);

                Tela.Tocar("Prova de Banco de Dados II");
                Assert.IsType<NotificacaoDetalhePage>(Tela.Pagina);
                // Carriage returns are stripped so the comparison does not depend on the line
                // endings of Tela.Texto; the detail is the title between == marks followed by the
                // body.
                Assert.Equal("== Prova de Banco de Dados II ==\nA Prova 2 de Banco de Dados II será em 09/04, no laboratório 3.\n", Tela.Texto().Replace("\r", ""));
            }
        }

        [Fact]
        public void RegistroGuardaOTokenEPedeSincronismoSoQuandoEleMuda()
        {
            using (var app = new Aplicativo())
            {
                var arquivoToken = Path.Combine(app.Pasta, "gcm_token");
                app.Iniciar();
                var token = File.ReadAllText(arquivoToken);
                Assert.Equal(token, Settings.Token);
                Assert.Equal("true", Settings.Sincronizar);

                // Clearing Sincronizar before the second Iniciar shows whether registration sets
                // it again: with the token unchanged it must stay empty.
                Settings.Sincronizar = "";
                app.Iniciar();
                Assert.Equal(token, Settings.Token);
                Assert.Equal("", Settings.Sincronizar);

                // A renewed token differs from the old one, is written both to the file and to
                // Settings, and sets Sincronizar back to "true".
                Tela.RenovarToken();
                Assert.NotEqual(token, Settings.Token);
                Assert.Equal(File.ReadAllText(arquivoToken), Settings.Token);
                Assert.Equal("true", Settings.Sincronizar);
            }
        }

        [Fact]
        public void PushMostraANotificacaoEOToqueAbreAsNotificacoes()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                Tela.EntregarPush("Aviso", "Aula cancelada hoje");
                Assert.Equal("Aviso", Sistema.UltimaNotificacao.Titulo);
                Assert.Equal("Aula cancelada hoje", Sistema.UltimaNotificacao.Texto);

                // Tapping the system notification must open the notifications page, whose list
                // includes the seeded messages.
                Tela.TocarNotificacao();
                Assert.IsType<NotificacaoPage>(Tela.Pagina);
                Assert.Contains("- Boas-vindas ao semestre", Tela.Texto());
            }
        }
    }
}
