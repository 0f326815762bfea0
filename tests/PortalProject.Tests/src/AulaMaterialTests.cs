/*
 * Checks the lesson flow of one discipline in both storage modes. Each theory runs once online,
 * reading from the replacement server, and once offline, reading from the local tables that the
 * offline save fills. The tests reach the lesson screens through the UI helpers, then compare the
 * screen text, the server's student record and, offline, the local rows. The last three facts
 * cover the error paths: a sync that cannot reach the server, an empty note, and a lesson the
 * server no longer has.
 */
using Launcher;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Data.Business;
using PortalProject.Paginas.AulaPaginas;
using PortalProject.Paginas.MaterialPaginas;
using PortalServer;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// A discipline's lessons, watching a lesson and the notes on a video, online (from the server)
    /// and offline (from the local tables the sync filled).
    /// </summary>
    public class AulaMaterialTests
    {
        /// <summary>
        /// Finds the server-side student whose RM number matches the test user, so a test can check
        /// what the UI changed on the server. First throws if the replacement server has no such
        /// student.
        /// </summary>
        private static AlunoPortal Aluno(Aplicativo app)
        {
            return app.Servidor.Dados.Alunos.First(a => a.NumRegistroRM == Aplicativo.RA);
        }

        /// <summary>From the start: saves the course online or offline and opens Banco de Dados II.</summary>
        private static void AbrirBancoDeDados(Aplicativo app, bool online)
        {
            app.EntrarESalvar(online);
            Tela.Tocar("Banco de Dados II");
        }

        /// <summary>
        /// The parameter picks the save mode, so one body covers both the server path and the
        /// local-table path.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AulasDaDisciplinaVemDoPlanoOnlineOuDaTabelaLocalOffline(bool online)
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(online);
                // Offline, the lessons must come from the local table: the network is down.
                Tela.ModoAviao(!online);
                Tela.Tocar("Banco de Dados II");

                // The expected block is joined with Environment.NewLine, so the match also depends
                // on the screen text using the same line separator. Seen lessons come before
                // unseen ones, each group in date order.
                Assert.Contains(string.Join(Environment.NewLine,
                    "DISCIPLINA: Banco de Dados II",
                    "# AULAS VISTAS",
                    "- Modelagem relacional revisada | 26/02/2018",
                    "- Normalização até a 3FN | 05/03/2018",
                    "# AULAS NÃO VISTAS",
                    "- Transações e concorrência | 12/03/2018",
                    "- Índices e desempenho | 19/03/2018"), Tela.Texto());
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AssistirAulaNaoVistaRegistraOAcessoAbreOLinkEOMaterial(bool online)
        {
            using (var app = new Aplicativo())
            {
                AbrirBancoDeDados(app, online);
                // This lesson is in the unseen group, so opening it is its first access.
                Tela.Tocar("Transações e concorrência");

                Assert.IsType<AulaPage>(Tela.Pagina);
                Assert.Contains("Propriedades ACID, bloqueios e níveis de isolamento.", Tela.Texto());
                // The server counts exactly one access for lesson 51003 in both modes. Offline,
                // the local row also carries the access indicator "S".
                Assert.Equal(1, Aluno(app).AcessosAula[51003]);
                if (!online)
                    Assert.Equal("S", app.Banco.Find<Aula>(51003).IndicadorAcesso);

                // Tapping the download icon on the lesson's row opens the material's link. The
                // test reads only the last opened address, so earlier openings don't affect the
                // check.
                Tela.TocarNaLinha("Transações", "download.png");
                Assert.Equal("https://drive.google.com/file/d/0B7mR2aLx4VqZVHJhbnNhY29lcw/preview", Plataforma.EnderecosAbertos.Last().ToString());

                Tela.Tocar("Transações");
                // Tapping the title opens the material page modally, so it must be on the modal
                // stack rather than the navigation stack.
                var material = Assert.IsType<MaterialPage>(Tela.Pagina);
                Assert.Contains(material, Application.Current.MainPage.Navigation.ModalStack);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnotacoesDoVideoSaoListadasIncluidasAlteradasERemovidas(bool online)
        {
            using (var app = new Aplicativo())
            {
                AbrirBancoDeDados(app, online);
                // The first tap opens the lesson and the second opens its material, whose note
                // list shows each note followed by its Alterar and Remover actions.
                Tela.Tocar("Modelagem relacional revisada");
                Tela.Tocar("Modelagem relacional");
                Assert.Contains("- Revisar chaves estrangeiras antes da prova. {Alterar, Remover}", Tela.Texto());

                // The note text goes into the txtAnotacao field, and Enviar inserts it through the
                // server or the local table, depending on the mode.
                Tela.Digitar("txtAnotacao", "Rever o exemplo da loja");
                Tela.Tocar("Enviar");
                Assert.Contains("- Rever o exemplo da loja {Alterar, Remover}", Tela.Texto());
                if (!online)
                {
                    Assert.Contains(app.Banco.Table<Anotacao>(), n => n.Descricao == "Rever o exemplo da loja");
                    // The sync after the insert keeps another material's note.
                    Assert.Contains(app.Banco.Table<Anotacao>(), n => n.Descricao == "Slide 12: exemplo da loja.");
                }

                // The old note is edited first and the new one removed afterwards. This leaves
                // exactly one note, the edited one, to compare against below.
                Tela.TocarNaLinha("Revisar chaves", "Alterar");
                Tela.Digitar("txtAnotacao", "Chaves estrangeiras revistas");
                Tela.Tocar("Enviar");
                Tela.TocarNaLinha("Rever o exemplo", "Remover");

                var tela = Tela.Texto();
                Assert.Contains("- Chaves estrangeiras revistas {Alterar, Remover}", tela);
                Assert.DoesNotContain("Rever o exemplo", tela);
                var esperadas = new[] { "Chaves estrangeiras revistas" };
                // Assert.Equal over sequences checks count and order, so both the removed note and
                // the old text of the edited one must be gone from material 61001 on the server.
                Assert.Equal(esperadas, Aluno(app).Materiais().First(m => m.CodigoMaterial == 61001).Anotacoes.Select(n => n.Descricao));
                if (!online)
                    Assert.Equal(esperadas, app.Banco.Table<Anotacao>().Where(n => n.CodigoMaterial == 61001).Select(n => n.Descricao));
            }
        }

        [Fact]
        public void SincronismoDasAnotacoesQueFalhaMantemAsLocais()
        {
            using (var app = new Aplicativo())
            {
                // The offline save stores the course's notes locally before the server goes down.
                app.EntrarESalvar(false);
                app.Servidor.Parar();

                // The nested initializer sets NumRegistroRM on the autenticacao object the request
                // already holds. It does not create one, so a null autenticacao would throw here.
                var pedido = new AnotacaoRequest { autenticacao = { NumRegistroRM = Aplicativo.RA } };
                // When the server is unreachable, the sync returns this message instead of
                // throwing.
                Assert.Equal("Não houve nenhum retorno", FactoryApplication.GetInstance().getSincronizarAnotacaoApplication().SincronizarDadosAnotacao(pedido));
                // The two notes stored by the offline save are still there, so a failed sync does
                // not empty the local table.
                Assert.Equal(2, app.Banco.Table<Anotacao>().Count());
            }
        }

        [Fact]
        public void AnotacaoVaziaNaoEEnviada()
        {
            using (var app = new Aplicativo())
            {
                AbrirBancoDeDados(app, true);
                Tela.Tocar("Modelagem relacional revisada");
                Tela.Tocar("Modelagem relacional");
                // Enviar is tapped without typing anything into the note field.
                Tela.Tocar("Enviar");

                Assert.Equal("Nenhum texto foi digitado.", app.UltimoAlerta);
                // Only the note already on the server remains, so the empty text never reached it.
                Assert.Single(Aluno(app).Materiais().First(m => m.CodigoMaterial == 61001).Anotacoes);
            }
        }

        [Fact]
        public void AcessoRecusadoPeloServidorMostraSuaMensagem()
        {
            using (var app = new Aplicativo())
            {
                AbrirBancoDeDados(app, true);
                // The lesson leaves the plan after the list was shown.
                Aluno(app).Disciplinas().First(d => d.IdTurmaDisc == "4301").Aulas.RemoveAll(a => a.CodigoAula == 51003);
                // The row is still on screen, but the server no longer finds the lesson when asked
                // for it.
                Tela.Tocar("Transações e concorrência");

                // The alert shows the server's refusal text, and the lesson's description is never
                // rendered.
                Assert.Equal("Aula não encontrada.", app.UltimoAlerta);
                Assert.DoesNotContain("Propriedades ACID", Tela.Texto());
            }
        }
    }
}
