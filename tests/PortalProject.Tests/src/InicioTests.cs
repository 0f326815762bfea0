/*
 * Checks that the first page shown depends on what is stored. With no user the login page opens,
 * and with a user but no course choice the app opens Configurações. With both, it opens the
 * discipline list. The rows are added through the application layer between restarts of the same
 * app.
 */
using Launcher;
using PortalProject.Appli.Factory;
using PortalProject.Data.Business;
using PortalProject.Paginas;
using PortalProject.Paginas.ConfiguracaoPaginas;
using PortalProject.Paginas.DisciplinaPaginas;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// The start: the first page depends on what the app has stored.
    /// </summary>
    public class InicioTests
    {
        [Fact]
        public void AbreLoginConfiguracoesOuDisciplinasConformeOQueEstaGuardado()
        {
            using (var app = new Aplicativo())
            {
                // Nothing is stored yet, so the login form shows empty fields and the Entrar
                // button.
                app.Iniciar();
                Assert.IsType<LoginPage>(Tela.Pagina);
                Assert.Contains("[txtUsuario: ]", Tela.Texto());
                Assert.Contains("[txtSenha: ]", Tela.Texto());
                Assert.Contains("<Entrar>", Tela.Texto());

                // Storing a user without a course choice sends the next start to Configurações.
                FactoryApplication.GetInstance().getUsuarioApplication().Add(new Usuario { ID_Usuario = 5821, IdeUsuario = Aplicativo.Usuario, NumRegistroRM = Aplicativo.RA, NomeUsuario = "João Pedro da Silva" });
                app.Iniciar();
                Assert.IsType<ConfiguracaoPage>(Tela.Pagina);
                Assert.StartsWith("== Configurações ==", Tela.Texto());

                // Adding the choice, with online mode, makes the next start list the disciplines
                // from the server.
                FactoryApplication.GetInstance().getCursoPeriodoApplication().Add(new CursoPeriodo { CodigoCurso = "SI", NomeCurso = "Sistemas de Informação", CodigoPeriodoLetivo = "2018/1", IdPerlet = 181, ControleOnline = "On" });
                app.Iniciar();
                Assert.IsType<DisciplinaPage>(Tela.Pagina);
                Assert.Contains("- Banco de Dados II", Tela.Texto());
            }
        }
    }
}
