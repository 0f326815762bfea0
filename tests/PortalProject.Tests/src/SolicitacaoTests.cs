/*
 * Walks the requests screens: listing by state in the tabs reached through the fechada.png,
 * finalizada.png and atendimento.png images, opening a request's history, registering with and
 * without an attachment, returning a closed request and finishing one with an assessment. Each
 * test starts a fresh Aplicativo, logs in online and opens SOLICITAÇÕES through AbrirSolicitacoes.
 * Registration tests fill the form with PreencherRegistro, and the attachment ones go through
 * RegistrarComProva first. Results are checked both on screen and in
 * app.Servidor.Dados.Solicitacoes, which starts with five requests, so a count of 5 after a test
 * means nothing was registered.
 */
using Launcher;
using PortalProject.Paginas.UniSolicitacaoPaginas;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// Requests (menu SOLICITAÇÕES): the tabs by state, the history, registering with and without
    /// attachments, returning a closed request and finishing one, and the checks the pages make.
    /// </summary>
    public class SolicitacaoTests
    {
        private static void AbrirSolicitacoes(Aplicativo app)
        {
            app.EntrarESalvar(true);
            Tela.TocarMenu("SOLICITAÇÕES");
        }

        private static void PreencherRegistro(string setor, string tipo, string assunto, string descricao)
        {
            // The sector is chosen before the type: SetorSemTiposNaoLevaOTipoDoSetorAnterior shows
            // that changing the sector drops a type already chosen.
            Tela.Tocar("Registro Solicitação");
            Tela.Escolher("pkSetor", setor);
            Tela.Escolher("pkTipoSolicitacao", tipo);
            Tela.Digitar("txtAssunto", assunto);
            Tela.Digitar("edtDescricao", descricao);
        }

        /// <summary>From the start: fills a request of Secretaria Acadêmica and adds the file prova2.pdf.</summary>
        private static void RegistrarComProva(Aplicativo app)
        {
            AbrirSolicitacoes(app);
            PreencherRegistro("Secretaria Acadêmica", "Revisão de nota", "Revisão da P2", "Segue a prova.");
            Tela.Tocar("Salvar Com Anexo");
            var caminho = Path.Combine(app.Pasta, "prova2.pdf");
            // Five fixed bytes that RegistraComAnexoDoSeletorDeArquivos expects back, unchanged,
            // in the stored attachment.
            File.WriteAllBytes(caminho, new byte[] { 37, 80, 68, 70, 45 });
            // The file chooser must hold a path before Adicionar Arquivo; with none chosen the
            // page reports a missing permission instead.
            Tela.EscolherArquivo(caminho);
            Tela.Tocar("Adicionar Arquivo");
        }

        [Fact]
        public void ListaCadaSituacaoNaSuaAbaEOHistorico()
        {
            using (var app = new Aplicativo())
            {
                AbrirSolicitacoes(app);
                // The first tab shown holds requests in service: the stage declaration appears
                // there, while the plain DECLARAÇÃO DE MATRÍCULA and any REVISÃO must not.
                var emAtendimento = Tela.Texto();
                Assert.Contains("- DECLARAÇÃO DE MATRÍCULA PARA ESTÁGIO | 12/03/2018 10:15", emAtendimento);
                Assert.DoesNotContain("- DECLARAÇÃO DE MATRÍCULA |", emAtendimento);
                Assert.DoesNotContain("REVISÃO", emAtendimento);

                Tela.Tocar("fechada.png");
                // The closed tab lists these two requests in this order, checked as one block
                // joined by "\n".
                Assert.Contains("- SEGUNDA VIA DO BOLETO DE FEVEREIRO | 20/02/2018 11:30\n- REVISÃO DA PROVA 1 DE BANCO DE DADOS II | 01/03/2018 09:00", Tela.Texto());
                Tela.Tocar("finalizada.png");
                Assert.Contains("- RENOVAÇÃO DE EMPRÉSTIMO | Atendeu plenamente | 05/02/2018 14:00", Tela.Texto());

                // Back to the closed tab to open a request's history; the row shows who answered,
                // when the service ended and the answer.
                Tela.Tocar("fechada.png");
                Tela.Tocar("REVISÃO DA PROVA 1 DE BANCO DE DADOS II");
                Assert.IsType<UniSolicitacaoDetalhePage>(Tela.Pagina);
                Assert.Contains("- Responsável:  | Marcos Antônio Pereira | Data Fim:  | 08/03/2018 16:40 | Resposta:  | A questão foi revista e a nota mantida.", Tela.Texto());
            }
        }

        [Fact]
        public void RegistraSemAnexoEmAtendimento()
        {
            using (var app = new Aplicativo())
            {
                AbrirSolicitacoes(app);
                PreencherRegistro("Financeiro", "Segunda via de boleto", "Parcelamento", "Quero parcelar a mensalidade.");
                Tela.Tocar("Salvar Sem Anexo");

                Assert.Equal("Solicitação registrada com sucesso.", app.UltimoAlerta);
                var nova = app.Servidor.Dados.Solicitacoes.Last();
                // The stored request holds the student id, situation, sector and type ids, the
                // typed subject and description, and "N" for no attachment.
                Assert.Equal(new object[] { 5821, 1, 2, 22, "Parcelamento", "Quero parcelar a mensalidade.", "N" },
                    new object[] { nova.IdUsuarioSolicitante, nova.IdSituacao, nova.IdSetor, nova.IdTipoSolicitacao, nova.Assunto, nova.Descricao, nova.IndicadorAnexo });
                // After saving, the current page sits inside UniSolicitacaoPage, and the new
                // request is listed there with its subject in upper case.
                Assert.IsType<UniSolicitacaoPage>(Tela.Pagina.Parent);
                Assert.Contains("- PARCELAMENTO |", Tela.Texto());
            }
        }

        [Fact]
        public void RegistraComAnexoDoSeletorDeArquivos()
        {
            using (var app = new Aplicativo())
            {
                RegistrarComProva(app);
                Assert.Contains("- prova2.pdf", Tela.Texto());
                Tela.Tocar("Salvar");

                Assert.Equal("Solicitação registrada com sucesso.", app.UltimoAlerta);
                var nova = app.Servidor.Dados.Solicitacoes.Last();
                // With an attachment the indicator is "S", and the page stays on the registration
                // form after the success alert.
                Assert.Equal(new object[] { "Revisão da P2", 1, 12, "S" }, new object[] { nova.Assunto, nova.IdSetor, nova.IdTipoSolicitacao, nova.IndicadorAnexo });
                Assert.Equal(new byte[] { 37, 80, 68, 70, 45 }, nova.Anexos.Single().ArquivoBytes);
                Assert.IsType<UniSolicitacaoRegistroPage>(Tela.Pagina);
            }
        }

        [Fact]
        public void AnexoQueFalhaEEnviadoDeNovoSemRegistrarOutraVez()
        {
            using (var app = new Aplicativo())
            {
                RegistrarComProva(app);
                // Recusadas makes the server refuse this path, so the request is registered but
                // the attachment upload fails with the server's reason in the alert.
                app.Servidor.Recusadas.Add("UniSolicitacaoService/UniSolicitacao/Anexo");
                Tela.Tocar("Salvar");
                Assert.Equal("Erro ao anexar arquivos a solicitação: Serviço indisponível.", app.UltimoAlerta);
                app.Servidor.Recusadas.Clear();
                // The second Salvar only resends the attachment: the total ends at 6, the five
                // seeded plus one, and that request is marked "S".
                Tela.Tocar("Salvar");

                Assert.Equal("Solicitação registrada com sucesso.", app.UltimoAlerta);
                Assert.Equal(6, app.Servidor.Dados.Solicitacoes.Count);
                Assert.Equal("S", app.Servidor.Dados.Solicitacoes.Last().IndicadorAnexo);
            }
        }

        [Fact]
        public void CampoFaltandoRecebeOAlertaDaPagina()
        {
            using (var app = new Aplicativo())
            {
                AbrirSolicitacoes(app);
                Tela.Tocar("Registro Solicitação");
                // Each missing field has its own alert, checked in form order (sector, type,
                // subject, description), whichever save button is tapped.
                Tela.Tocar("Salvar Sem Anexo");
                Assert.Equal("Selecione o setor de destino.", app.UltimoAlerta);
                Tela.Escolher("pkSetor", "Ouvidoria");
                Tela.Tocar("Salvar Sem Anexo");
                Assert.Equal("Selecione o tipo de solicitação.", app.UltimoAlerta);
                Tela.Escolher("pkSetor", "Biblioteca");
                Tela.Tocar("Salvar Com Anexo");
                Assert.Equal("O campo assunto é obrigatório.", app.UltimoAlerta);
                Tela.Digitar("txtAssunto", "Renovação");
                Tela.Tocar("Salvar Sem Anexo");
                Assert.Equal("O campo descrição é obrigatório.", app.UltimoAlerta);

                Assert.IsType<UniSolicitacaoRegistroPage>(Tela.Pagina);
                Assert.Equal(5, app.Servidor.Dados.Solicitacoes.Count);
            }
        }

        [Fact]
        public void SetorSemTiposNaoLevaOTipoDoSetorAnterior()
        {
            using (var app = new Aplicativo())
            {
                AbrirSolicitacoes(app);
                PreencherRegistro("Financeiro", "Segunda via de boleto", "Ouvidoria", "Reclamação.");
                // Ouvidoria is expected to offer no types, so the type chosen under Financeiro
                // must not carry over and saving is refused.
                Tela.Escolher("pkSetor", "Ouvidoria");
                Tela.Tocar("Salvar Sem Anexo");

                Assert.Equal("Selecione o tipo de solicitação.", app.UltimoAlerta);
                Assert.Equal(5, app.Servidor.Dados.Solicitacoes.Count);
            }
        }

        [Fact]
        public void AnexoRecusaNenhumArquivoArquivoVazioEArquivoDe15MB()
        {
            using (var app = new Aplicativo())
            {
                AbrirSolicitacoes(app);
                PreencherRegistro("Biblioteca", "Renovação de empréstimo", "Renovação", "Renovar o livro.");
                Tela.Tocar("Salvar Com Anexo");
                Tela.Tocar("Salvar");
                Assert.Equal("Nenhum arquivo foi anexado.", app.UltimoAlerta);

                // Without a chosen file the permission alert appears, matched by its start only.
                Tela.Tocar("Adicionar Arquivo");
                Assert.StartsWith("O aplicativo não tem permissão para pegar o arquivo", app.UltimoAlerta);

                // A unique name in the temp folder so the large file cannot collide with another
                // run; finally deletes it even when a tap throws.
                var grande = Path.Combine(Path.GetTempPath(), "anexo-grande-" + Guid.NewGuid().ToString("N") + ".bin");
                try
                {
                    // Exactly 15 × 1024 × 1024 = 15,728,640 bytes is already refused, so accepted
                    // files must be smaller.
                    File.WriteAllBytes(grande, new byte[15 * 1024 * 1024]);
                    Tela.EscolherArquivo(grande);
                    Tela.Tocar("Adicionar Arquivo");
                }
                finally
                {
                    File.Delete(grande);
                }
                Assert.Equal("O Arquivo é muito grande. Tamanho suportado: até 15 MB.", app.UltimoAlerta);
                // The refused file is not added to the list, and nothing is registered.
                Assert.DoesNotContain("- anexo-grande", Tela.Texto());
                Assert.Equal(5, app.Servidor.Dados.Solicitacoes.Count);
            }
        }

        [Fact]
        public void RetornaFechadaAoAtendimento()
        {
            using (var app = new Aplicativo())
            {
                AbrirSolicitacoes(app);
                Tela.Tocar("fechada.png");
                // TocarNaLinha taps the retorna.png image in the row that contains this text,
                // opening the return form.
                Tela.TocarNaLinha("REVISÃO DA PROVA 1", "retorna.png");
                Tela.Tocar("Salvar");
                Assert.Equal("O campo resposta é obrigatório.", app.UltimoAlerta);
                Tela.Digitar("edtMensagem", "Discordo da correção.");
                Tela.Tocar("Salvar");

                Assert.Equal("Solicitação retornada com sucesso.", app.UltimoAlerta);
                // Returning puts request 1002 back at situation 1 with the typed answer as its
                // last service entry, moving it from the closed tab to the one reached by
                // atendimento.png.
                var solicitacao = app.Servidor.Dados.Solicitacoes.Single(s => s.IdSolicitacao == 1002);
                Assert.Equal(1, solicitacao.IdSituacao);
                Assert.Equal("Discordo da correção.", solicitacao.Atendimentos.Last().Resposta);
                Assert.DoesNotContain("REVISÃO", Tela.Texto());
                Tela.Tocar("atendimento.png");
                Assert.Contains("- REVISÃO DA PROVA 1 DE BANCO DE DADOS II |", Tela.Texto());
            }
        }

        [Fact]
        public void FinalizaComAvaliacao()
        {
            using (var app = new Aplicativo())
            {
                AbrirSolicitacoes(app);
                Tela.Tocar("fechada.png");
                Tela.TocarNaLinha("SEGUNDA VIA DO BOLETO", "finaliza.png");
                Tela.Tocar("Salvar");
                // Saving without an assessment type is refused before anything is sent.
                Assert.Equal("Selecione um tipo de avaliação.", app.UltimoAlerta);
                Tela.Escolher("pkAvaliacao", "Atendeu parcialmente");
                Tela.Digitar("edtComentario", "Demorou.");
                Tela.Tocar("Salvar");

                Assert.Equal("Solicitação finalizada com sucesso.", app.UltimoAlerta);
                var solicitacao = app.Servidor.Dados.Solicitacoes.Single(s => s.IdSolicitacao == 1003);
                // The server stores situation 5, result type 2, the chosen assessment and the
                // comment for request 1003, which then appears in the finished tab with its
                // assessment.
                Assert.Equal(new object[] { 5, 2, "Atendeu parcialmente", "Demorou." }, new object[] { solicitacao.IdSituacao, solicitacao.IdTipoResultadoAvaliacao, solicitacao.Avaliacao, solicitacao.Comentario });
                Tela.Tocar("finalizada.png");
                Assert.Contains("- SEGUNDA VIA DO BOLETO DE FEVEREIRO | Atendeu parcialmente | 20/02/2018 11:30", Tela.Texto());
            }
        }
    }
}
