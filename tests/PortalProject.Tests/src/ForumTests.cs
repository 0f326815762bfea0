/*
 * Checks the forum screens against the replacement server. Tests go from the discipline list to a
 * topic's replies, then add a reply, reply to a reply, edit one and submit the form twice. Each
 * write is checked in the server's topic list, whose six seeded entries give the expected counts.
 * The attachment upload is called directly through the application layer.
 */
using Android.App;
using Launcher;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ViewModel;
using PortalProject.Paginas.ForumPaginas;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// The forum (menu FORUM): disciplines, topics, a topic with its replies, a new reply, an edit
    /// and the attachment call, against the replacement server.
    /// </summary>
    public class ForumTests
    {
        /// <summary>From the start to the replies of topic 1 of Banco de Dados II.</summary>
        private static void AbrirTopico(Aplicativo app)
        {
            app.EntrarESalvar(true);
            Tela.TocarMenu("FORUM");
            Tela.Tocar("Banco de Dados II");
            Tela.Tocar("DÚVIDA SOBRE A 3FN");
        }

        [Fact]
        public void LeDisciplinasTopicosERespostasSemHtml()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                Tela.TocarMenu("FORUM");
                Assert.IsType<ForumPage>(Tela.Pagina);
                // The forum lists disciplines from the other course too, not only from the chosen
                // one.
                Assert.Contains("- Arquitetura de Software | Curso:  | Especialização em Engenharia de Software | Turma:  | EP1A", Tela.Texto());

                Tela.Tocar("Banco de Dados II");
                var topicos = Tela.Texto();
                Assert.Contains("- DÚVIDA SOBRE A 3FN | Ana Beatriz Costa", topicos);
                Assert.Contains("- MATERIAL DA AULA DE TRANSAÇÕES | João Pedro da Silva", topicos);
                Assert.DoesNotContain("GRUPOS DO DOCUMENTO", topicos);

                Tela.Tocar("DÚVIDA SOBRE A 3FN");
                Assert.IsType<TopicoDetalhePage>(Tela.Pagina);
                // Only the reply rows, those starting with "- ", are kept, with any trailing
                // carriage return removed before the compare.
                var linhas = Tela.Texto().Split('\n').Where(l => l.StartsWith("- ")).ToList();
                // Replies appear in posting order, each as author and text. The second shows two
                // sentences joined with no space, which is what is left once its markup is
                // stripped.
                Assert.Equal(new[]
                {
                    "- Ana Beatriz Costa | Alguém pode explicar quando uma tabela está na terceira forma normal?",
                    "- Marcos Antônio Pereira | Quando está na 2FN e nenhum atributo não chave depende de outro atributo não chave.Vejam o exercício 4.",
                    "- João Pedro da Silva | Obrigado, professor! O exercício 4 ajudou bastante."
                }, linhas.Select(l => l.TrimEnd('\r')));
            }
        }

        [Fact]
        public void RespondeRetornaEEditaAPropriaMensagem()
        {
            using (var app = new Aplicativo())
            {
                AbrirTopico(app);
                // The add button opens the reply page, titled Responder.
                Tela.Tocar("Adicionar Topico");
                Assert.Equal("Responder", Tela.Pagina.Title);
                Tela.Digitar("edtMensagem", "Nova resposta do João");
                Tela.Tocar("Enviar");

                var resposta = app.Servidor.Dados.Topicos.Last();
                // A direct reply has the topic itself, id 1, as its parent, and carries the
                // signed-in user's id and the discipline's class code.
                Assert.Equal(new object[] { 1, 5821, "4301", "Nova resposta do João" }, new object[] { resposta.Parente, resposta.IdUsuario, resposta.IdTurmaDisc, resposta.Mensagem });
                Assert.IsType<TopicoDetalhePage>(Tela.Pagina);
                Assert.Contains("- João Pedro da Silva | Nova resposta do João", Tela.Texto());

                // The reply icon on a row answers that message, so the new entry's parent is that
                // reply's id, 3.
                Tela.TocarNaLinha("Obrigado, professor!", "retornab.png");
                Tela.Digitar("edtMensagem", "Resposta à resposta");
                Tela.Tocar("Enviar");
                Assert.Equal(3, app.Servidor.Dados.Topicos.Last().Parente);

                // The edit icon fills the field with the message's current text.
                Tela.TocarNaLinha("Obrigado, professor!", "editar.png");
                Assert.Contains("[edtMensagem: Obrigado, professor! O exercício 4 ajudou bastante.]", Tela.Texto());
                Tela.Digitar("edtMensagem", "Obrigado, editado.");
                Tela.Tocar("Enviar");

                Assert.Equal("Obrigado, editado.", app.Servidor.Dados.Topicos.Single(t => t.IdTopico == 3).Mensagem);
                Assert.Contains("- João Pedro da Silva | Obrigado, editado.", Tela.Texto());
                // 6 seeded entries plus the two new replies make 8. The edit changed entry 3 in
                // place without adding one.
                Assert.Equal(8, app.Servidor.Dados.Topicos.Count);
            }
        }

        [Fact]
        public void DoisToquesEmEnviarMandamUmaSoResposta()
        {
            using (var app = new Aplicativo())
            {
                AbrirTopico(app);
                Tela.Tocar("Adicionar Topico");
                Tela.Digitar("edtMensagem", "Resposta com dois toques");
                var enviar = Tela.Pagina.FindByName<Button>("btnEnviar");
                // The second tap comes before the answer to the first.
                Sistema.Principal.Executar(() => { ((IButtonController)enviar).SendClicked(); ((IButtonController)enviar).SendClicked(); });
                // The test waits for pending work to finish so that the counts below are final.
                Plataforma.Aguardar();

                // 6 seeded entries plus one: the second click adds nothing.
                Assert.Equal(7, app.Servidor.Dados.Topicos.Count);
                Assert.IsType<TopicoDetalhePage>(Tela.Pagina);
            }
        }

        [Fact]
        public void MensagemVaziaRecebeOAlertaDaPagina()
        {
            using (var app = new Aplicativo())
            {
                AbrirTopico(app);
                Tela.Tocar("Adicionar Topico");
                Tela.Tocar("Enviar");

                // The page's own alert stops the send, and the user stays on the reply form.
                Assert.Equal("Campo Resposta obrigatório.", app.UltimoAlerta);
                Assert.IsType<RespostaPage>(Tela.Pagina);
                Assert.Equal(6, app.Servidor.Dados.Topicos.Count);
            }
        }

        [Fact]
        public void InserirAnexoEnviaOArquivoAoServidor()
        {
            using (var app = new Aplicativo())
            {
                app.EntrarESalvar(true);
                // The bytes are arbitrary content, used only to check that they arrive unchanged.
                var arquivo = new MArquivo { NomeArquivo = "exercicio4.pdf", ArquivoBytes = new byte[] { 37, 80, 68, 70 } };

                var retorno = FactoryApplication.GetInstance().getForumApplication().InserirAnexo(new ComentarioAnexoRequest { Arquivo = arquivo, IdUsuario = 5821, CodigoCurso = "SI", PeriodoLetivo = "2018/1" });

                Assert.Equal("Sucesso", retorno.Mensagem);
                var anexo = app.Servidor.Dados.AnexosForum.Single();
                Assert.Equal("exercicio4.pdf", anexo.Arquivo.NomeArquivo);
                // Assert.Equal compares arrays element by element, so every byte must reach the
                // server.
                Assert.Equal(arquivo.ArquivoBytes, anexo.Arquivo.ArquivoBytes);
                Assert.Equal(5821, anexo.IdUsuario);
            }
        }
    }
}
