/*
 * Checks the choice of course and term, and what each save mode stores. An online save keeps only
 * the choice row, while an offline save copies the whole term into the local tables. The sync
 * popup on a page and the Configurações page both change the choice: offline with a confirmation
 * and a full reload, online silently. Failed syncs must keep what is stored, and the menu, the
 * offline warnings, the logoff and the online/offline switches are covered too. Tests that stop
 * the server check that earlier local data survives.
 */
using Launcher;
using PortalProject.Data.Business;
using PortalProject.Paginas;
using PortalProject.Paginas.AtividadePaginas;
using PortalProject.Paginas.BibliotecaPaginas;
using PortalProject.Paginas.ConfiguracaoPaginas;
using PortalProject.Paginas.DisciplinaPaginas;
using PortalProject.Paginas.FinanceiroPaginas;
using PortalProject.Paginas.ForumPaginas;
using PortalProject.Paginas.FrequenciaPaginas;
using PortalProject.Paginas.HorarioPaginas;
using PortalProject.Paginas.NotaPaginas;
using PortalProject.Paginas.NotificacaoPaginas;
using PortalProject.Paginas.PlanoEnsinoPaginas;
using PortalProject.Paginas.UniSolicitacaoPaginas;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// The choice of course and term (online or offline), the sync popup, the menu and the logoff.
    /// </summary>
    public class CursoPeriodoTests
    {
        /// <summary>
        /// Reads the page currently shown in the master-detail's Detail. The cast assumes Detail is
        /// a NavigationPage and throws otherwise. The menu tests use it to see which page an entry
        /// opened.
        /// </summary>
        private static Page PaginaDoDetalhe
        {
            get { return ((NavigationPage)App.MasterDetail.Detail).CurrentPage; }
        }

        /// <summary>From the start: saves offline, opens the sync popup on NOTAS and picks the other course.</summary>
        private static void EscolherEPNoSincronismoDasNotas(Aplicativo app)
        {
            app.EntrarESalvar(false);
            Tela.TocarMenu("NOTAS");
            Tela.Tocar("sincronizacao.png");
            Tela.Escolher("pkCurso", "Especialização em Engenharia de Software");
        }

        [Fact]
        public void SalvarOnlineGuardaAEscolhaMostraOMenuELista()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);

                // Single asserts that saving keeps exactly one choice row, replacing any earlier
                // one.
                var escolha = app.Banco.Table<CursoPeriodo>().Single();
                Assert.Equal(new[] { "SI", "2018/1", "On" }, new[] { escolha.CodigoCurso, escolha.CodigoPeriodoLetivo, escolha.ControleOnline });
                Assert.Equal(181, escolha.IdPerlet);
                // Carriage returns are stripped so that the match does not depend on the
                // platform's line ending.
                Assert.Contains("João Pedro da Silva\nSistemas de Informação - 2018/1\n- HOME\n", Tela.TextoMenu().Replace("\r", ""));
                Assert.IsType<DisciplinaPage>(Tela.Pagina);
                Assert.Contains("- Banco de Dados II | Cursando\n- Engenharia de Software | Cursando\n- Ética e Legislação em Informática | Cursando", Tela.Texto().Replace("\r", ""));
                // Online, the disciplines come from the server and none are written to the local
                // table.
                Assert.Empty(app.Banco.Table<Disciplina>());
            }
        }

        [Fact]
        public void SalvarOfflineGuardaOPeriodoInteiroEListaDoBancoComOsProfessores()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(false);

                Assert.Equal("Off", app.Banco.Table<CursoPeriodo>().Single().ControleOnline);
                // The counts are compared in the order the tables are listed: 3 disciplines, 4
                // professors, 6 lessons, 6 materials, 2 notes, 6 attendance rows, 4 grades, 4
                // activities and 5 schedule rows.
                Assert.Equal(new[] { 3, 4, 6, 6, 2, 6, 4, 4, 5 }, new[] { app.Banco.Table<Disciplina>().Count(), app.Banco.Table<Professor>().Count(),
                    app.Banco.Table<Aula>().Count(), app.Banco.Table<Material>().Count(), app.Banco.Table<Anotacao>().Count(),
                    app.Banco.Table<AulaFrequencia>().Count(), app.Banco.Table<Nota>().Count(), app.Banco.Table<Atividade>().Count(), app.Banco.Table<Horario>().Count() });
                // The grades come as pt-BR text ("7,5", "" for none) and are stored as decimals too.
                var notas = app.Banco.Table<Nota>().OrderBy(n => n.CodigoNota).ToList();
                Assert.Equal(new[] { 7.5m, 8.25m, 0m, 9m }, notas.Select(n => n.ValorAlunoD));
                Assert.All(notas, n => Assert.Equal(10m, n.ValorAvaliacaoD));

                // With the network off, the HOME list can only come from the local tables. A
                // discipline's professors are joined by a comma with no space.
                Tela.ModoAviao(true);
                Tela.TocarMenu("HOME");
                var tela = Tela.Texto();
                Assert.Contains("- Banco de Dados II | Cursando | Marcos Antônio Pereira", tela);
                Assert.Contains("- Engenharia de Software | Cursando | Carla Mendes Rocha,Paulo Henrique Souza", tela);
                // Listing offline raises no connection warning.
                Assert.Empty(Plataforma.Alertas);
            }
        }

        [Fact]
        public void SincronismoOfflinePerguntaTrocaOPeriodoEVoltaParaAPagina()
        {
            using (var app = new Aplicativo())
            {
                EscolherEPNoSincronismoDasNotas(app);
                // Offline, Salvar in the popup asks for confirmation, because it reloads the whole
                // term.
                Tela.Tocar("Salvar");

                Assert.Equal("Deseja realmente sincronizar os dados? Pode levar até 30 segundos.", app.UltimoAlerta);
                // After the sync the popup closes, and the page it was opened from is shown again.
                Assert.IsType<NotaPage>(Tela.Pagina);
                var escolha = app.Banco.Table<CursoPeriodo>().Single();
                Assert.Equal(new[] { "EP", "2018/2", "Off" }, new[] { escolha.CodigoCurso, escolha.CodigoPeriodoLetivo, escolha.ControleOnline });
                // The three disciplines of the earlier term are gone, replaced by the single
                // discipline of the chosen course.
                Assert.Equal("EP101", app.Banco.Table<Disciplina>().Single().CodigoDisciplina);
                Assert.Contains("Especialização em Engenharia de Software - 2018/2", Tela.TextoMenu());
            }
        }

        [Fact]
        public void SincronismoQueNaoAlcancaOServidorMantemOsDadosGuardados()
        {
            using (var app = new Aplicativo())
            {
                EscolherEPNoSincronismoDasNotas(app);
                // The server stops after the popup has loaded the course list, so only the save
                // itself fails.
                app.Servidor.Parar();
                Tela.Tocar("Salvar");

                Assert.Equal("Nenhum dado retornado.", app.UltimoAlerta);
                // The three stored disciplines survive the failed sync.
                Assert.Equal(3, app.Banco.Table<Disciplina>().Count());

                // The course list fails too: Configurações keeps the stored courses and terms.
                Tela.TocarMenu("CONFIGURAÇÕES");
                Assert.Equal("Nenhum dado retornado.", app.UltimoAlerta);
                // The 2 stored courses and 3 terms stay available to the pickers.
                Assert.Equal(new[] { 2, 3 }, new[] { app.Banco.Table<Curso>().Count(), app.Banco.Table<PeriodoLetivo>().Count() });
            }
        }

        [Fact]
        public void SincronismoOnlineTrocaOPeriodoSemPerguntarNemGuardarDados()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                Tela.TocarMenu("HORÁRIO");
                Tela.Tocar("sincronizacao.png");
                // The term is picked by its label, and the choice row stores that term's code.
                Tela.Escolher("pkPeriodo", "2º SEMESTRE DE 2017");
                Tela.Tocar("Salvar");

                // Online, the change asks nothing and shows no alert.
                Assert.Empty(Plataforma.Alertas);
                Assert.IsType<HorarioPage>(Tela.Pagina);
                Assert.Equal("2017/2", app.Banco.Table<CursoPeriodo>().Single().CodigoPeriodoLetivo);
                // The online save writes no schedule rows locally.
                Assert.Empty(app.Banco.Table<Horario>());
                Assert.Contains("Sistemas de Informação - 2017/2", Tela.TextoMenu());
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AbertaSemConexaoESalvaOfflineComConexaoSincronizaOPeriodo(bool popup)
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(false);
                Tela.ModoAviao(true);
                Tela.TocarMenu(popup ? "NOTAS" : "CONFIGURAÇÕES");
                if (popup)
                    Tela.Tocar("sincronizacao.png");
                Tela.ModoAviao(false);
                Tela.Escolher("pkCurso", "Especialização em Engenharia de Software");
                Tela.Tocar("Salvar");

                // The popup returns to the page it came from, while Configurações moves on to the
                // discipline list.
                Assert.IsType(popup ? typeof(NotaPage) : typeof(DisciplinaPage), Tela.Pagina);
                Assert.Equal("EP", app.Banco.Table<CursoPeriodo>().Single().CodigoCurso);
                Assert.Equal("EP101", app.Banco.Table<Disciplina>().Single().CodigoDisciplina);
            }
        }

        [Fact]
        public void SincronismoOfflineQueFalhaDevolveOFormulario()
        {
            using (var app = new Aplicativo())
            {
                // Only the sign-in is done here, so no course choice is stored yet.
                app.Entrar();
                Tela.Alternar("swOffline");
                app.Servidor.Parar();
                Tela.Tocar("Salvar");

                var tela = Tela.Texto();
                // The form stays on screen, with the offline switch still on and the Salvar button
                // still there, so the user can retry.
                Assert.Contains("[swOffline: ligado]", tela);
                Assert.Contains("<Salvar>", tela);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SemCursosDoServidorSalvarAvisaENaoApagaAEscolha(bool popup)
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                // The server is down: the sync of the course list brings none.
                app.Servidor.Parar();
                Tela.TocarMenu(popup ? "NOTAS" : "CONFIGURAÇÕES");
                if (popup)
                    Tela.Tocar("sincronizacao.png");
                Tela.Tocar("Salvar");

                // With no courses loaded, the pickers are empty, and Salvar only warns.
                Assert.Equal("Selecione o curso e o período letivo.", app.UltimoAlerta);
                // The earlier choice is still stored.
                Assert.Equal("SI", app.Banco.Table<CursoPeriodo>().Single().CodigoCurso);
            }
        }

        [Fact]
        public void CadaEntradaDoMenuAbreSuaPaginaESemConexaoAsDaRedeAvisam()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                // Each menu label is paired with the page type it must open. HOME comes last, so
                // the detail ends on the discipline list.
                var entradas = new[] {
                    Tuple.Create("NOTAS", typeof(NotaPage)), Tuple.Create("ATIVIDADES", typeof(AtividadePage)),
                    Tuple.Create("FREQUÊNCIA", typeof(FrequenciaPage)), Tuple.Create("BIBLIOTECA", typeof(BibliotecaPage)),
                    Tuple.Create("PLANO DE ENSINO", typeof(PlanoEnsinoPage)), Tuple.Create("FINANCEIRO", typeof(FinanceiroPage)),
                    Tuple.Create("HORÁRIO", typeof(HorarioPage)), Tuple.Create("SOLICITAÇÕES", typeof(UniSolicitacaoPage)),
                    Tuple.Create("FORUM", typeof(ForumPage)), Tuple.Create("NOTIFICAÇÕES", typeof(NotificacaoPage)),
                    Tuple.Create("CONFIGURAÇÕES", typeof(ConfiguracaoPage)), Tuple.Create("HOME", typeof(DisciplinaPage)) };
                foreach (var entrada in entradas)
                {
                    Tela.TocarMenu(entrada.Item1);
                    Assert.IsType(entrada.Item2, PaginaDoDetalhe);
                }

                Tela.ModoAviao(true);
                // Alerts are cleared so that only the warnings raised by the loop below are
                // counted.
                Plataforma.Alertas.Clear();
                // These five entries need the network. Without it, each one leaves the detail on
                // the discipline list that the first loop ended on.
                foreach (var entrada in new[] { "NOTIFICAÇÕES", "PLANO DE ENSINO", "SOLICITAÇÕES", "FINANCEIRO", "FORUM" })
                {
                    Tela.TocarMenu(entrada);
                    Assert.IsType<DisciplinaPage>(PaginaDoDetalhe);
                }
                // Each of the five taps raises exactly one connection warning.
                Assert.Equal(5, Plataforma.Alertas.Count(a => a.Message == "Sem conexão com a internet."));
            }
        }

        [Fact]
        public void LogoffLimpaOBancoEsvaziaOMenuEMostraOLogin()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(false);
                Tela.TocarMenu("CONFIGURAÇÕES");
                Tela.Tocar("Logoff");

                // Logoff returns to the login page after clearing the user, the choice, the course
                // list and the offline data tables.
                Assert.IsType<LoginPage>(Tela.Pagina);
                Assert.Empty(app.Banco.Table<Usuario>());
                Assert.Empty(app.Banco.Table<CursoPeriodo>());
                Assert.Empty(app.Banco.Table<Curso>());
                Assert.Empty(app.Banco.Table<Disciplina>());
                Assert.Empty(app.Banco.Table<Nota>());
                // The menu text is empty, so no user or course header remains.
                Assert.Equal("", Tela.TextoMenu());
            }
        }

        [Fact]
        public void ChavesOnlineEOfflineSeAlternamEGuardamOModo()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                Tela.TocarMenu("CONFIGURAÇÕES");
                Assert.Contains("[swOnline: ligado]", Tela.Texto());

                // The two switches are exclusive: turning one off turns the other on, and the
                // reverse holds as well.
                Tela.Alternar("swOnline");
                Assert.Contains("[swOffline: ligado]", Tela.Texto());
                Tela.Alternar("swOffline");
                Assert.Contains("[swOnline: ligado]", Tela.Texto());
                Assert.Contains("[swOffline: desligado]", Tela.Texto());

                Tela.Alternar("swOnline");
                // Saving with the offline switch on stores "Off", and reopening Configurações
                // reads the switches back from the stored choice.
                Tela.Tocar("Salvar");
                Assert.Equal("Off", app.Banco.Table<CursoPeriodo>().Single().ControleOnline);
                Tela.TocarMenu("CONFIGURAÇÕES");
                Assert.Contains("[swOnline: desligado]", Tela.Texto());
                Assert.Contains("[swOffline: ligado]", Tela.Texto());
            }
        }
    }
}
