/*
 * Points the app's service calls at a local HttpListener that answers every request with one fixed
 * status and body, then checks that each application call reports the problem in its message
 * instead of throwing. Servico rewrites the static URLUtils.UrlServidor, which the calls made
 * within its using block then use. The theory runs twice: an OK whose body is the JSON null, and a
 * 500 with an empty object.
 */
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.Utils;
using PortalServer;
using System;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// The service calls when the service answers a body of null, or an error status: each call
    /// returns its response with the reason in Mensagem (or Message) instead of throwing.
    /// </summary>
    public class RespostaDoServicoTests
    {
        /// <summary>A loopback service that answers every request with this status and body.</summary>
        private static HttpListener Servico(HttpStatusCode status, string corpo)
        {
            // ServidorPortal.PortaLivre supplies the port; the same string is both the base URL
            // and the listener prefix, and its trailing '/' is required by HttpListener prefixes.
            URLUtils.UrlServidor = "http://127.0.0.1:" + ServidorPortal.PortaLivre() + "/";
            var ouvinte = new HttpListener();
            ouvinte.Prefixes.Add(URLUtils.UrlServidor);
            ouvinte.Start();
            // A background thread serves one request at a time and never keeps the test process
            // alive.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // GetContext blocks until a request arrives; once the using block disposes
                        // the listener it throws, and the empty catch ends the loop.
                        var contexto = ouvinte.GetContext();
                        contexto.Response.StatusCode = (int)status;
                        // The same status and body whatever the path, so every call below sees an
                        // identical answer.
                        var bytes = Encoding.UTF8.GetBytes(corpo);
                        contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        contexto.Response.Close();
                    }
                }
                catch (Exception) { } // Closed at the test's end.
            }) { IsBackground = true }.Start();
            return ouvinte;
        }

        [Theory]
        [InlineData(HttpStatusCode.OK, "null", "Dados Inválidos.")]
        [InlineData(HttpStatusCode.InternalServerError, "{}", "Status Code: InternalServerError")]
        public void RespostaNulaOuDeErroVoltaNaMensagem(HttpStatusCode status, string corpo, string esperado)
        {
            using (var app = new Aplicativo())
            {
                app.Iniciar();
                using (Servico(status, corpo))
                {
                    var fabrica = FactoryApplication.GetInstance();
                    var forum = fabrica.getForumApplication();
                    var solicitacao = fabrica.getSolicitacaoApplication();
                    // Each entry returns only the message text: most responses carry it in
                    // Mensagem, the three forum reads in Message. Empty request objects suffice,
                    // since the listener ignores what it receives.
                    var mensagens = new Func<string>[]
                    {
                        () => fabrica.getHorarioApplication().RetornarHorario(new Autenticacao()).Mensagem,
                        () => fabrica.getAnexoApplication().Anexar(new AnexoRequest()).Mensagem,
                        () => fabrica.getAulaFrequenciaApplication().RetornarFrequencias(new DisciplinaRequest()).Mensagem,
                        () => fabrica.getBoletoApplication().BuscarBoletos(new Autenticacao()).Mensagem,
                        () => forum.AtualizarTopico(new ComentarioRequest()).Mensagem,
                        () => forum.InserirAnexo(new ComentarioAnexoRequest()).Mensagem,
                        () => forum.InserirTopico(new ComentarioRequest()).Mensagem,
                        () => forum.RetornaTopicos(new TopicoRequest()).Message,
                        () => forum.RetornaDetalheTopicos(new TopicoRequest()).Message,
                        () => forum.RetornaDisciplinas(new Autenticacao()).Message,
                        () => solicitacao.BuscarAtendimentos(new AtendimentoRequest()).Mensagem,
                        () => solicitacao.BuscarSetores().Mensagem,
                        () => solicitacao.BuscarSolicitacoes(new SolicitacaoRequest()).Mensagem,
                        () => solicitacao.BuscarTiposResultadoAv().Mensagem,
                        () => solicitacao.BuscarTiposSolicitacao(new TipoSolicitacaoRequest()).Mensagem,
                        () => solicitacao.FinalizarSolicitacao(new SolicitacaoFinalizarRequest()).Mensagem,
                        () => solicitacao.RegistrarSolicitacao(new SolicitacaoRegistroRequest()).Mensagem,
                        () => solicitacao.RetornarSolicitacao(new SolicitacaoRetornarRequest()).Mensagem,
                    };
                    // Contains rather than Equal, so the message may wrap the expected text; an
                    // exception from any call fails the test.
                    Assert.All(mensagens, mensagem => Assert.Contains(esperado, mensagem()));
                    // RetornaAlunosTurma has no message to check here; the call only has to return
                    // without throwing.
                    fabrica.getAlunoApplication().RetornaAlunosTurma(new AlunoRequest());
                }
            }
        }
    }
}
