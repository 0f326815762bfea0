/*
 * Checks the sign-in against the replacement server. A successful sign-in stores the user and
 * opens Configurações with the server's courses and terms. An empty field and a wrong password
 * each stop on the login page with an alert.
 */
using Launcher;
using PortalProject.Appli.Helpers;
using PortalProject.Data.Business;
using PortalProject.Paginas;
using PortalProject.Paginas.ConfiguracaoPaginas;
using System.IO;
using System.Linq;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// The sign-in against the replacement server, and its two error paths.
    /// </summary>
    public class LoginTests
    {
        [Fact]
        public void EntrarGuardaOUsuarioEAbreConfiguracoesComOsCursosDoServidor()
        {
            using (var app = new Aplicativo())
            {
                // Entrar signs in with the test credentials but does not save a course choice.
                app.Entrar();

                var usuario = app.Banco.Table<Usuario>().Single();
                Assert.Equal(5821, usuario.ID_Usuario);
                Assert.Equal(Aplicativo.RA, usuario.NumRegistroRM);
                Assert.Equal(Aplicativo.Usuario, Settings.Usuario);
                // The user name is kept in settings, but the password must not appear in the
                // settings file.
                Assert.DoesNotContain(Aplicativo.Senha, File.ReadAllText(Path.Combine(app.Pasta, "Settings.json")));
                Assert.IsType<ConfiguracaoPage>(Tela.Pagina);
                var tela = Tela.Texto();
                Assert.Contains("Olá João, seja bem-vindo(a)!", tela);
                // Each picker shows its selected item, then the items it offers.
                Assert.Contains("[pkCurso: Sistemas de Informação de Sistemas de Informação, Especialização em Engenharia de Software]", tela);
                Assert.Contains("[pkPeriodo: 1º SEMESTRE DE 2018 de 1º SEMESTRE DE 2018, 2º SEMESTRE DE 2017]", tela);
            }
        }

        [Fact]
        public void CampoVazioRecebeOAlertaDaPagina()
        {
            using (var app = new Aplicativo())
            {
                app.Iniciar();
                Tela.Digitar("txtUsuario", Aplicativo.Usuario);
                Tela.Tocar("Entrar");

                // An empty password is caught on the page before any call to the server.
                Assert.Equal("Favor preencher o campo senha", app.UltimoAlerta);
                Assert.IsType<LoginPage>(Tela.Pagina);
            }
        }

        [Fact]
        public void SenhaErradaMostraOAlertaENaoGuardaUsuario()
        {
            using (var app = new Aplicativo())
            {
                app.Iniciar();
                Tela.Digitar("txtUsuario", Aplicativo.Usuario);
                Tela.Digitar("txtSenha", "errada");
                Tela.Tocar("Entrar");

                Assert.Equal("Dados Inválidos.", app.UltimoAlerta);
                // The server rejects the password, and no user row is written.
                Assert.Empty(app.Banco.Table<Usuario>());
                Assert.IsType<LoginPage>(Tela.Pagina);
            }
        }
    }
}
