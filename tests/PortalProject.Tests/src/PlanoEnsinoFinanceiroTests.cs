/*
 * Checks the teaching plan and payment slip pages, which ask for confirmation, download a PDF from
 * app.Servidor into app.Pasta/Download and hand the saved file to the platform to open. Baixado
 * reads a saved file back or returns null when it does not exist, so a null result is how each
 * test shows that nothing was saved. The plan test also covers a discipline without a plan, a
 * declined confirmation and a stopped server, and the last test covers airplane mode, where
 * neither the page nor the menu goes on.
 */
using Launcher;
using PortalProject.Paginas.PlanoEnsinoPaginas;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// The teaching plan and the payment slips: the server's PDF lands in the device's downloads folder and is opened.
    /// </summary>
    public class PlanoEnsinoFinanceiroTests
    {
        /// <summary>The text of a file saved in the downloads folder (the server writes its PDFs in Latin-1).</summary>
        private static string Baixado(Aplicativo app, string arquivo)
        {
            var caminho = Path.Combine(app.Pasta, "Download", arquivo);
            // Decoding the raw bytes with a single-byte encoding keeps each byte as one char, so
            // PDF operators and accented words can be matched with Contains.
            return File.Exists(caminho) ? Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(caminho)) : null;
        }

        [Fact]
        public void PlanoDeEnsinoSalvaOPdfDaDisciplinaEscolhida()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                Tela.TocarMenu("PLANO DE ENSINO");
                Assert.Contains("- Banco de Dados II | Turma:  | SI3N", Tela.Texto());

                Tela.Tocar("Banco de Dados II");
                // The prompt is the last alert, and the file exists right after it, so the
                // launcher accepted the confirmation here.
                Assert.Equal("Deseja baixar o Plano de Ensino referente a disciplina Banco de Dados II?", app.UltimoAlerta);
                var pdf = Baixado(app, "PlanoDeEnsino_7301.pdf");
                // The last address handed to the platform is the saved file itself, so the PDF is
                // opened from the downloads folder rather than from the server.
                Assert.Equal(Path.Combine(app.Pasta, "Download", "PlanoDeEnsino_7301.pdf"), Plataforma.EnderecosAbertos.Last().LocalPath);
                Assert.StartsWith("%PDF-1.4", pdf);
                // Each expected line is a PDF text operation, "(text) Tj", which can be matched
                // because the stream is readable as plain text.
                Assert.Contains("(Disciplina: SI301 - Banco de Dados II) Tj", pdf);
                Assert.Contains("(Professores: Marcos Antônio Pereira) Tj", pdf);
                Assert.Contains("(26/02/2018 - Modelagem relacional revisada) Tj", pdf);

                Tela.Tocar("Ética e Legislação em Informática");
                Assert.Equal("Plano de ensino não disponível para essa disicplina.", app.UltimoAlerta);

                // Declining the confirmation must leave the Engenharia de Software plan unsaved.
                Plataforma.Responder(false);
                Tela.Tocar("Engenharia de Software");
                Assert.Null(Baixado(app, "PlanoDeEnsino_7302.pdf"));

                // The server gone: the page shows the request's error and saves nothing.
                app.Servidor.Parar();
                Tela.Tocar("Engenharia de Software");
                Assert.Contains("Exception", app.UltimoAlerta);
                Assert.Null(Baixado(app, "PlanoDeEnsino_7302.pdf"));
                Assert.IsType<PlanoEnsinoPage>(Tela.Pagina);
            }
        }

        [Fact]
        public void FinanceiroListaOsBoletosESalvaOPdfDoEscolhido()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                Tela.TocarMenu("FINANCEIRO");
                var tela = Tela.Texto();
                // The row lists issue date, due date, reference, term, original value and
                // discount, with amounts written as 1.250,00 and 125,00.
                Assert.Contains("- Mensalidade de março de 2018 | Data da emissão:  | 20/02/2018 | Data do vencimento:  | 10/03/2018 | Referência:  | 300101"
                    + " | Período:  | 2018/1 | Valor Original:  | 1.250,00 | Valor do Desconto:  | 125,00", tela);
                Assert.Contains("- Mensalidade de abril de 2018", tela);

                Tela.Tocar("Mensalidade de março de 2018");
                Assert.Equal("Deseja baixar o boleto referente a Mensalidade de março de 2018?", app.UltimoAlerta);
                var pdf = Baixado(app, "Boleto_300101.pdf");
                Assert.Equal(Path.Combine(app.Pasta, "Download", "Boleto_300101.pdf"), Plataforma.EnderecosAbertos.Last().LocalPath);
                Assert.StartsWith("%PDF-1.4", pdf);
                Assert.Contains("(Referência: 300101 - Mensalidade de março de 2018) Tj", pdf);
                Assert.Contains("(Valor do documento: R$ 1.250,00    Desconto: R$ 125,00) Tj", pdf);
                // The digitable line is compared as an exact string from the saved PDF.
                Assert.Contains("(Linha digitável: 00190.00009 01756.789009 00300.101179 1 74660000112500) Tj", pdf);
                // Only the chosen slip is downloaded; the April one stays absent.
                Assert.Null(Baixado(app, "Boleto_300102.pdf"));
            }
        }

        [Fact]
        public void SemConexaoOMenuEAPaginaAvisamENadaESalvo()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                Tela.TocarMenu("PLANO DE ENSINO");
                // Airplane mode is switched on after the plan list has loaded, so the list is on
                // screen while every later action finds no connection.
                Tela.ModoAviao(true);

                Tela.Tocar("Banco de Dados II");
                Assert.Equal("Sem conexão com a internet.", app.UltimoAlerta);
                Tela.TocarMenu("FINANCEIRO");
                Assert.Equal("Sem conexão com a internet.", app.UltimoAlerta);

                // The FINANCEIRO entry did not navigate: the plan page is still current, and
                // nothing was saved.
                Assert.IsType<PlanoEnsinoPage>(Tela.Pagina);
                Assert.Null(Baixado(app, "PlanoDeEnsino_7301.pdf"));
            }
        }
    }
}
