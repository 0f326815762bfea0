/*
 * Drives the app through the launcher's screen to check grades, activities, attendance, timetable
 * and the class roster, each test inside its own Aplicativo that is disposed at the end of its
 * using block. Most tests log in with EntrarESalvar, online or offline, tap a menu entry and
 * compare the rows NaTela.Linhas reads from the screen text with fixed expectations. The
 * grade-colour and roster tests instead call the application layer through FactoryApplication
 * after Iniciar. NaTela turns expected decimals into the separator of the app's main thread and
 * finds the colour of a label inside a list's cells. Tests that loop over both modes build a fresh
 * Aplicativo on each pass, so nothing carries over from one mode to the other.
 */
using Android.App;
using Launcher;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Data.Business;
using PortalProject.Paginas.AtividadePaginas;
using PortalProject.Paginas.AulaPaginas;
using PortalProject.Paginas.FrequenciaPaginas;
using PortalProject.Paginas.NotaPaginas;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// What the tests of grades, activities, attendance and timetable read off the screen.
    /// </summary>
    static class NaTela
    {
        /// <summary>The rows and group headers of the lists on view, as the launcher prints them.</summary>
        public static string[] Linhas()
        {
            // The text is split on Environment.NewLine and only lines starting with "- " (a row)
            // or "# " (a header) are kept, so titles and loose labels on the page never enter the
            // comparison.
            return Tela.Texto().Split(new[] { Environment.NewLine }, StringSplitOptions.None).Where(l => l.StartsWith("- ") || l.StartsWith("# ")).ToArray();
        }

        /// <summary>The text with the decimal separator of the app's main thread, where the pages format numbers.</summary>
        public static string Cultura(string texto)
        {
            string separador = null;
            // CultureInfo.CurrentCulture is set per thread, so reading it on the test thread could
            // give a different separator from the one the pages format with.
            Sistema.Principal.Executar(() => separador = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            // Every "." is replaced, not only decimal points: with a comma separator "15.75"
            // becomes "15,75", and any other dot in the line would change too.
            return texto.Replace(".", separador);
        }

        /// <summary>The colour of the label that shows this text in a row of the named list.</summary>
        public static Color Cor(string lista, string texto)
        {
            // The cast to ITemplatedItemsView<Cell> exposes the cells the ListView has built from
            // its template; only ViewCell entries are searched, since only they hold a View with
            // labels.
            var celulas = ((ITemplatedItemsView<Cell>)Tela.Pagina.FindByName<ListView>(lista)).TemplatedItems.OfType<ViewCell>();
            // First throws InvalidOperationException when no label has exactly this text, which
            // fails the test; if two labels match, the colour of the first one found is returned.
            return celulas.SelectMany(c => Rotulos(c.View)).First(r => r.Text == texto).TextColor;
        }

        private static IEnumerable<Label> Rotulos(View vista)
        {
            // Depth-first walk: a Label yields itself, a Layout<View> yields the labels of all its
            // children, and any other view yields none.
            return vista is Label rotulo ? new[] { rotulo } : vista is Layout<View> layout ? layout.Children.SelectMany(Rotulos) : Enumerable.Empty<Label>();
        }
    }

    /// <summary>
    /// Grades: the totals per discipline and a discipline's assessments, online and offline, and
    /// the colour band of the offline totals.
    /// </summary>
    public class NotaTests
    {
        /// <summary>
        /// Online and offline format the same values differently: online keeps two decimals (30.00,
        /// 7.50), offline drops trailing zeros (30, 7.5, 9), and a zero mark shows as 0 in both.
        /// Only strings that contain a decimal point go through Cultura, so the offline Engenharia
        /// line is compared exactly as written.
        /// </summary>
        [Fact]
        public void NotasEAvaliacoesDaDisciplinaOnlineEOffline()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                Tela.TocarMenu("NOTAS");
                Assert.Equal(new[] { NaTela.Cultura("- Banco de Dados II | Total obtido:  | 15.75 | Total distribuído:  | 30.00"),
                    NaTela.Cultura("- Engenharia de Software | Total obtido:  | 9.00 | Total distribuído:  | 10.00") }, NaTela.Linhas());

                Tela.Tocar("Banco de Dados II");
                Assert.IsType<NotaDetalhePage>(Tela.Pagina);
                Assert.Contains("DISCIPLINA: Banco de Dados II", Tela.Texto());
                Assert.Equal(new[] { "- Prova 1 | Nota:  | 7.50 | Valor:  | 10.00", "- Trabalho prático | Nota:  | 8.25 | Valor:  | 10.00",
                    "- Prova 2 | Nota:  | 0 | Valor:  | 10.00" }.Select(NaTela.Cultura), NaTela.Linhas());
            }
            // A second Aplicativo for the offline pass, so nothing from the online session is
            // reused.
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(false);
                Tela.TocarMenu("NOTAS");
                Assert.Equal(new[] { NaTela.Cultura("- Banco de Dados II | Total obtido:  | 15.75 | Total distribuído:  | 30"),
                    "- Engenharia de Software | Total obtido:  | 9 | Total distribuído:  | 10" }, NaTela.Linhas());
                // Offline rows also colour the obtained total: 15.75 is expected green and 9 blue,
                // each label found by its formatted text in lista_notas.
                Assert.Equal(Color.Green, NaTela.Cor("lista_notas", NaTela.Cultura("15.75")));
                Assert.Equal(Color.Blue, NaTela.Cor("lista_notas", "9"));

                Tela.Tocar("Banco de Dados II");
                Assert.IsType<NotaDetalhePage>(Tela.Pagina);
                Assert.Equal(new[] { "- Prova 1 | Nota:  | 7.5 | Valor:  | 10", "- Trabalho prático | Nota:  | 8.25 | Valor:  | 10",
                    "- Prova 2 | Nota:  | 0 | Valor:  | 10" }.Select(NaTela.Cultura), NaTela.Linhas());
            }
        }

        /// <summary>
        /// Each key k inserts a discipline with code k and two grades of k/2 out of 5, giving k
        /// obtained out of 10 distributed; for "8" that is 4 + 4 = 8 of 10, expected #00acbf. Key
        /// "11" obtains more than is distributed and is expected to get an empty colour.
        /// </summary>
        [Fact]
        public void RetornaNotasDaACorPelaFaixaDoObtido()
        {
            using (var app = new Aplicativo())
            {
                app.Iniciar();
                var esperado = new Dictionary<string, string> { { "0", "Red" }, { "4", "Green" }, { "6", "Black" }, { "8", "#00acbf" }, { "9", "Blue" }, { "10", "Blue" }, { "11", "" } };
                foreach (var obtido in esperado.Keys)
                {
                    app.Banco.Insert(new Disciplina { CodigoDisciplina = obtido, NomeDisciplina = "Disciplina " + obtido });
                    app.Banco.Insert(new Nota { CodigoDisciplina = obtido, ValorAlunoD = decimal.Parse(obtido) / 2, ValorAvaliacaoD = 5 });
                    app.Banco.Insert(new Nota { CodigoDisciplina = obtido, ValorAlunoD = decimal.Parse(obtido) / 2, ValorAvaliacaoD = 5 });
                }

                var notas = FactoryApplication.GetInstance().getNotaApplication().RetornaNotas();

                // ToDictionary throws on a repeated code, so this also checks that RetornaNotas
                // yields one entry per discipline; dictionary equality then needs exactly the
                // seven codes, each with its colour.
                Assert.Equal(esperado, notas.ToDictionary(n => n.CodigoDisciplina, n => n.CorValorAluno));
            }
        }
    }

    /// <summary>
    /// Activities: the switch between those "Em andamento." and all of them, and one activity's
    /// detail, online and offline.
    /// </summary>
    public class AtividadeTests
    {
        /// <summary>
        /// Both modes must show the same screens: by default only activities "Em andamento." are
        /// listed, and toggling mySwitch lists all four, compared by the title before the first
        /// '|'.
        /// </summary>
        [Fact]
        public void AtividadesEmAndamentoTodasEDetalheOnlineEOffline()
        {
            foreach (var online in new[] { true, false })
                using (var app = new Aplicativo())
                {
                    app.EntrarESalvar(online);
                    Tela.TocarMenu("ATIVIDADES");
                    Assert.Contains("Atividades Em Andamento", Tela.Texto());
                    Assert.Equal(new[] { "- Lista de exercícios de SQL | Banco de Dados II | Entrega:  | 30/03/2018 | Em andamento.",
                        "- Documento de requisitos | Engenharia de Software | Entrega:  | 06/04/2018 | Em andamento." }, NaTela.Linhas());

                    Tela.Alternar("mySwitch");
                    Assert.Equal(new[] { "- Documento de requisitos", "- Lista de exercícios de SQL", "- Modelo ER da loja", "- Resenha crítica" },
                        NaTela.Linhas().Select(l => l.Split('|')[0].Trim()));

                    Tela.Tocar("Modelo ER da loja");
                    Assert.IsType<AtividadeDetalhePage>(Tela.Pagina);
                    var tela = Tela.Texto();
                    // The detail shows the deadline unpadded and with a time (9/3/2018 23:59:00),
                    // unlike the dd/MM/yyyy of the list rows; a closed activity has a red
                    // situation label and its participation "S" in green.
                    Assert.Contains("DISCIPLINA: Banco de Dados II\nMODELO ER DA LOJA\n9/3/2018 23:59:00\nEntregar o diagrama ER do estudo de caso.\nEncerrada.\nS\n", tela);
                    Assert.Equal(Color.Red, Tela.Pagina.FindByName<Label>("lbSituacaoAtividade").TextColor);
                    Assert.Equal(Color.Green, Tela.Pagina.FindByName<Label>("lbParticipacao").TextColor);
                }
        }
    }

    /// <summary>
    /// Attendance: classes, absences and their share with its colour per discipline; a
    /// discipline's absences and the lesson of one, online and offline.
    /// </summary>
    public class FrequenciaTests
    {
        [Fact]
        public void FrequenciaFaltasEAulaOnlineEOffline()
        {
            foreach (var online in new[] { true, false })
                using (var app = new Aplicativo())
                {
                    app.EntrarESalvar(online);
                    Tela.TocarMenu("FREQUÊNCIA");
                    // Only online percentages take the main thread's separator; offline rows are
                    // expected with a literal "." whatever the culture, hence the conditional.
                    Func<string, string> cultura = texto => online ? NaTela.Cultura(texto) : texto;
                    Assert.Equal(new[] { "- Banco de Dados II | Aulas:  | 16 | Faltas:  | 3 | Faltas (%):  | 18.75",
                        "- Engenharia de Software | Aulas:  | 4 | Faltas:  | 0 | Faltas (%):  | 0.00" }.Select(cultura), NaTela.Linhas());
                    // 3 absences in 16 classes give 18.75%, expected in #d6bd00; 0.00% is expected
                    // in green.
                    Assert.Equal(Color.FromHex("#d6bd00"), NaTela.Cor("lista_frequencia", cultura("18.75")));
                    Assert.Equal(Color.Green, NaTela.Cor("lista_frequencia", cultura("0.00")));

                    Tela.Tocar("Engenharia de Software");
                    // A discipline with no absences only raises this alert, and the list page
                    // stays current.
                    Assert.Equal("Você não possui faltas nessa disciplina.", app.UltimoAlerta);
                    Assert.IsType<FrequenciaPage>(Tela.Pagina);

                    Tela.Tocar("Banco de Dados II");
                    Assert.IsType<FrequenciaDetalhePage>(Tela.Pagina);
                    Assert.Equal(new[] { "- Normalização até a 3FN | 05/03/2018 | Faltas:  | 2", "- Aula de reposição | 10/03/2018 | Faltas:  | 1" }, NaTela.Linhas());

                    // An absence whose lesson is missing from the plan alerts instead of
                    // navigating, while one that is in the plan opens AulaPage with the lesson's
                    // content.
                    Tela.Tocar("Aula de reposição");
                    Assert.Equal("Aula ainda não disponível no Plano de Aula da disciplina.", app.UltimoAlerta);
                    Tela.Tocar("Normalização até a 3FN");
                    Assert.IsType<AulaPage>(Tela.Pagina);
                    Assert.Contains("Normalizar um esquema até a 3FN.", Tela.Texto());
                }
        }
    }

    /// <summary>
    /// Timetable: the term's classes grouped by weekday, the same online and offline.
    /// </summary>
    public class HorarioTests
    {
        [Fact]
        public void HorarioAgrupadoPorDiaOnlineEOffline()
        {
            // Each "# " weekday header is followed by its rows; a discipline meeting on two days,
            // such as Banco de Dados II, appears under each of them.
            var esperado = new[] { "# Segunda-feira", "- Banco de Dados II | 19:00 | - | 20:40", "- Engenharia de Software | 20:50 | - | 22:30",
                "# Quarta-feira", "- Ética e Legislação em Informática | 19:00 | - | 22:30", "# Quinta-feira", "- Banco de Dados II | 19:00 | - | 20:40",
                "# Sexta-feira", "- Engenharia de Software | 19:00 | - | 20:40" };
            // The one expected list serves both modes, so online and offline must print identical
            // rows.
            foreach (var online in new[] { true, false })
                using (var app = new Aplicativo())
                {
                    app.EntrarESalvar(online);
                    Tela.TocarMenu("HORÁRIO");
                    Assert.Equal(esperado, NaTela.Linhas());
                }
        }
    }

    /// <summary>
    /// AlunoApplication, which no page calls yet: a class's roster from the server, and whether a
    /// classmate is a local contact.
    /// </summary>
    public class AlunoTests
    {
        [Fact]
        public void AlunosDaTurmaDoServidorEContatoNaTabelaLocal()
        {
            using (var app = new Aplicativo())
            {
                app.Iniciar();
                var alunos = FactoryApplication.GetInstance().getAlunoApplication();
                // Only the student's RA is filled in; it is all these roster requests carry
                // besides the class id.
                var autenticacao = new Autenticacao { NumRegistroRM = Aplicativo.RA };

                Assert.Equal(new[] { "Ana Beatriz Costa", "Bruno Alves Martins" },
                    alunos.RetornaAlunosTurma(new AlunoRequest { Autenticacao = autenticacao, IdTurmaDisc = "4301" }).Select(a => a.NomeUsuario));
                // An unknown class must give an empty sequence; Assert.Empty throws on null, so a
                // null result would also fail.
                Assert.Empty(alunos.RetornaAlunosTurma(new AlunoRequest { Autenticacao = autenticacao, IdTurmaDisc = "9999" }));

                // VerificaContato answers from the local table: false before Add, true after it,
                // and false for an RM that was never added.
                Assert.False(alunos.VerificaContato("2018100311"));
                alunos.Add(new Aluno { NumRegistroRM = "2018100311" });
                Assert.True(alunos.VerificaContato("2018100311"));
                Assert.False(alunos.VerificaContato("2018100422"));
            }
        }
    }
}
