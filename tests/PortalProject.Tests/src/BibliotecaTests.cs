/*
 * Checks the library screens. The search form needs a term, then moves to the result page, where
 * the search ends in an error alert. Saved searches are seeded through the application layer and
 * then listed, removed one at a time, or cleared after a confirmation prompt. A last check covers
 * the platform service that strips accents.
 */
using Launcher;
using PortalProject.Appli.Factory;
using PortalProject.Biblioteca;
using PortalProject.Data.Business;
using PortalProject.Paginas.BibliotecaPaginas;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// The library: the search form, whose search ends in its page's error alert since the
    /// service's XML names stay hidden, and the saved searches.
    /// </summary>
    public class BibliotecaTests
    {
        /// <summary>
        /// The term is checked before anything else: an empty field only raises an alert.
        /// </summary>
        [Fact]
        public void ConsultaPedeOTermoEPassaAoResultadoQueTerminaEmAlertaDeErro()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                Tela.TocarMenu("BIBLIOTECA");
                Tela.Tocar("Consultar");
                Assert.Equal("Digite o termo antes de consultar.", app.UltimoAlerta);

                // The search type is chosen by its label in the pkBusca picker. The term keeps an
                // accent so that it passes through as typed.
                Tela.Escolher("pkBusca", "Autor");
                Tela.Digitar("txtTermo", "Machado de Assís");
                Tela.Tocar("Consultar");

                // The result page is reached even though the search itself fails.
                Assert.IsType<ConsultaResultadoPage>(Tela.Pagina);
                // The last recorded alert is the error one, titled "Erro", and its message carries
                // the exception type name.
                Assert.Equal("Erro", Plataforma.Alertas[Plataforma.Alertas.Count - 1].Title);
                Assert.Contains("NotSupportedException", app.UltimoAlerta);
            }
        }

        [Fact]
        public void ConsultasSalvasListaRemoveUmaELimpaTodasDepoisDaConfirmacao()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                // Two saved searches are stored directly through the application layer, so the
                // list has known rows without running a search.
                var acervos = FactoryApplication.GetInstance().getAcervoApplication();
                acervos.Add(new Acervo { Cod_acervo = "101", Referencia = "Dom Casmurro", Desc_tipo_obra = "Livro" });
                acervos.Add(new Acervo { Cod_acervo = "102", Referencia = "Memórias Póstumas", Desc_tipo_obra = "Livro" });
                Tela.TocarMenu("BIBLIOTECA");
                // The result icon opens the list of saved searches, whose header counts the rows.
                Tela.Tocar("result.png");
                Assert.Contains("2 consultas salvas.", Tela.Texto());

                // The row's delete icon removes only the search on that row.
                Tela.TocarNaLinha("Dom Casmurro", "excluir.png");
                Assert.Contains("1 consultas salvas.", Tela.Texto());
                Assert.DoesNotContain("Dom Casmurro", Tela.Texto());

                // The next confirmation prompt is answered "no", so the first clear must leave the
                // table untouched.
                Plataforma.Responder(false);
                Tela.Tocar("apagar.png");
                Assert.Single(app.Banco.Table<Acervo>());

                // The second tap clears the table, so the declined answer only covered the first
                // prompt. The prompt text is the last alert shown.
                Tela.Tocar("apagar.png");
                Assert.Equal("Deseja realmente limpar sua lista de consultas salvas?", app.UltimoAlerta);
                Assert.Empty(app.Banco.Table<Acervo>());
                Assert.Contains("Nenhuma consulta salva.", Tela.Texto());
            }
        }

        [Fact]
        public void RemoverAcentoTiraOsAcentos()
        {
            using (var app = new Aplicativo())
            {
                // The app is started first because the IBiblioteca implementation is looked up
                // through DependencyService. Each accented letter and ç becomes its plain letter,
                // and spaces are kept.
                app.Iniciar();
                Assert.Equal("Titulo Descricao Ficcao Memorias", DependencyService.Get<IBiblioteca>().RemoverAcento("Título Descrição Ficção Memórias"));
            }
        }
    }
}
