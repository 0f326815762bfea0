// Stand-in that replaces the app's three REST services (servicosegurancaexterno, PortalAlunoService
// and UniSolicitacaoService), which can't be had: an HttpListener on a loopback port that reads
// each request into the app's own request class and answers with its own response class, computed
// from dados.json and the changes made during the run. Errors come back with HTTP 200 in the app's
// own error shape: Acknowledge Failure for the sign-in, otherwise the reply's Mensagem or Message.
using IntegracaoServicoRESTPortable;
using Newtonsoft.Json;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using PortalProject.Data.Helper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UsuarioAutenticado = IntegracaoServicoRESTPortable.Helpers.Usuario;

namespace PortalServer
{
    public class ServidorPortal
    {
        private const string PortalAluno = "PortalAlunoService/";
        private const string UniSolicitacao = "UniSolicitacaoService/UniSolicitacao/";
        private static readonly CultureInfo PtBr = new CultureInfo("pt-BR");
        private static readonly JsonSerializerSettings Configuracao = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        private readonly Dictionary<string, Tuple<Type, Func<string, object>>> rotas = new Dictionary<string, Tuple<Type, Func<string, object>>>(StringComparer.OrdinalIgnoreCase);
        private HttpListener ouvinte;

        /// <summary>
        /// What the server holds now; tests read it to check what a call changed.
        /// </summary>
        public DadosPortal Dados { get; private set; }

        /// <summary>
        /// Paths (as in rotas, without the verb) that answer with the route's error shape, as a
        /// service that fails would; tests fill it.
        /// </summary>
        public HashSet<string> Recusadas { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public ServidorPortal(string caminhoDados)
        {
            Dados = JsonConvert.DeserializeObject<DadosPortal>(File.ReadAllText(caminhoDados));
            Dados.Completar();
            RegistrarRotas();
        }

        /// <summary>
        /// Serves on http://127.0.0.1:porta/ (porta 0 takes a free port) and returns that address.
        /// </summary>
        public string Iniciar(int porta)
        {
            if (porta == 0)
                porta = PortaLivre();
            var url = "http://127.0.0.1:" + porta + "/";
            ouvinte = new HttpListener();
            ouvinte.Prefixes.Add(url);
            ouvinte.Start();
            new Thread(Ouvir) { IsBackground = true }.Start(ouvinte);
            return url;
        }

        /// <summary>A loopback port that nothing listens on now.</summary>
        public static int PortaLivre()
        {
            var livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            var porta = ((IPEndPoint)livre.LocalEndpoint).Port;
            livre.Stop();
            return porta;
        }

        public void Parar()
        {
            if (ouvinte != null) ouvinte.Close();
            ouvinte = null;
        }

        private void Ouvir(object estado)
        {
            var escuta = (HttpListener)estado;
            while (escuta.IsListening)
            {
                HttpListenerContext contexto;
                try { contexto = escuta.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Atender(contexto));
            }
        }

        private void Atender(HttpListenerContext contexto)
        {
            try { Responder(contexto); }
            catch (Exception) { } // The client left, or Parar closed the listener meanwhile.
        }

        private void Responder(HttpListenerContext contexto)
        {
            string corpo;
            using (var leitor = new StreamReader(contexto.Request.InputStream, Encoding.UTF8))
                corpo = leitor.ReadToEnd();
            var caminho = contexto.Request.Url.AbsolutePath.Trim('/');
            Tuple<Type, Func<string, object>> rota;
            string json;
            if (rotas.TryGetValue(contexto.Request.HttpMethod + " " + caminho, out rota))
            {
                lock (Dados)
                {
                    object resposta;
                    try { resposta = Recusadas.Contains(caminho) ? RespostaDeErro(rota.Item1, "Serviço indisponível.") : rota.Item2(corpo); }
                    catch (Exception erro) { resposta = RespostaDeErro(rota.Item1, erro.Message); }
                    json = JsonConvert.SerializeObject(resposta, Configuracao);
                }
            }
            else
            {
                // Still 200, so that a call to a wrong path or verb shows this text on the page.
                var texto = "Serviço não encontrado: " + contexto.Request.HttpMethod + " " + caminho;
                json = JsonConvert.SerializeObject(new { Mensagem = texto, Message = texto });
            }
            var bytes = Encoding.UTF8.GetBytes(json);
            contexto.Response.ContentType = "application/json; charset=utf-8";
            contexto.Response.ContentLength64 = bytes.Length;
            contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
            contexto.Response.Close();
        }

        /// <summary>
        /// The route's own response class, with the text in Mensagem or Message; the sign-in's
        /// Acknowledge stays at its default, Failure.
        /// </summary>
        private static object RespostaDeErro(Type tipo, string texto)
        {
            var resposta = Activator.CreateInstance(tipo);
            (tipo.GetProperty("Mensagem") ?? tipo.GetProperty("Message")).SetValue(resposta, texto);
            return resposta;
        }

        private void Post<TPedido, TResposta>(string caminho, Func<TPedido, TResposta> atender) where TPedido : new()
        {
            rotas["POST " + caminho] = Tuple.Create<Type, Func<string, object>>(typeof(TResposta), corpo => atender(Ler<TPedido>(corpo)));
        }

        private void Get<TResposta>(string caminho, Func<TResposta> atender)
        {
            rotas["GET " + caminho] = Tuple.Create<Type, Func<string, object>>(typeof(TResposta), corpo => atender());
        }

        private static T Ler<T>(string corpo) where T : new()
        {
            try { return JsonConvert.DeserializeObject<T>(corpo) ?? new T(); }
            catch (JsonException) { throw Erro("Requisição inválida."); }
        }

        private static Exception Erro(string texto)
        {
            return new InvalidOperationException(texto);
        }

        /// <summary>
        /// A T with the same-named plain values of origem; lists are left out.
        /// </summary>
        private static T Raso<T>(object origem) where T : new()
        {
            var copia = new T();
            foreach (var propriedade in typeof(T).GetProperties())
            {
                var fonte = origem.GetType().GetProperty(propriedade.Name);
                if (fonte != null && propriedade.CanWrite && !typeof(System.Collections.IList).IsAssignableFrom(propriedade.PropertyType))
                    propriedade.SetValue(copia, fonte.GetValue(origem));
            }
            return copia;
        }

        private static string Agora()
        {
            return DateTime.Now.ToString("dd/MM/yyyy HH:mm");
        }

        private void RegistrarRotas()
        {
            Post<PedidoAutenticacao, UsuarioResponse>("servicosegurancaexterno/Autenticar/Autenticar", Autenticar);

            // Courses, terms and the term's disciplines.
            Post<Autenticacao, CursosResponse>(PortalAluno + "PortalAluno/Cursos", r => new CursosResponse
            {
                Cursos = AlunoPorRA(r.NumRegistroRM).Cursos.Select(c =>
                {
                    var curso = Raso<Curso>(c);
                    curso.Periodos = c.Periodos.Select(p => Raso<PeriodoLetivo>(p)).ToList();
                    return curso;
                }).ToList()
            });
            Post<Autenticacao, CursoResponse>(PortalAluno + "PortalAluno/Curso", r =>
            {
                var aluno = AlunoPorRA(r.NumRegistroRM);
                var periodo = Periodo(aluno, r.CodigoCurso, r.PeriodoLetivo, 0);
                var curso = aluno.Cursos.First(c => c.Periodos.Contains(periodo));
                return new CursoResponse
                {
                    Curso = new CursoPeriodo { CodigoCurso = curso.CodigoCurso, NomeCurso = curso.NomeCurso, CodigoPeriodoLetivo = periodo.CodigoPeriodoLetivo, DescricaoPeriodoLetivo = periodo.DescricaoPeriodoLetivo, IdPerlet = periodo.IdPerlet, PeriodoAtual = periodo }
                };
            });
            Post<DisciplinaRequest, DisciplinaResponse>(PortalAluno + "Disciplina/Disciplinas", r => new DisciplinaResponse
            {
                Disciplinas = DisciplinasDoPeriodo(r).Select(d =>
                {
                    var disciplina = Raso<Disciplina>(d);
                    disciplina.Professores = d.Professores;
                    return disciplina;
                }).ToList()
            });

            // Lessons, their access and the notes on their materials.
            Post<AulaRequest, AulasResponse>(PortalAluno + "PlanoDeAula/PlanoDeAula", r =>
            {
                int idPerlet;
                int.TryParse(r.IdPerlet, out idPerlet);
                var achada = DisciplinaDoAluno(AlunoPorRA(r.autenticacao?.NumRegistroRM), r.IdTurmaDisc, r.CodigoDisciplina, idPerlet);
                return new AulasResponse
                {
                    Aulas = achada.Item2.Aulas.Select(a => new AulaS { CodigoAula = a.CodigoAula, TituloDaAula = a.TituloDaAula, DataAula = a.DataAula, IndicadorAcesso = a.IndicadorAcesso, IdPerlet = achada.Item1.IdPerlet.ToString() }).ToList()
                };
            });
            Post<AulaDetalheRequest, AulaResponse>(PortalAluno + "PlanoDeAula/Aula", r =>
            {
                var alunos = string.IsNullOrEmpty(r.Autenticacao?.NumRegistroRM) ? Dados.Alunos : new List<AlunoPortal> { AlunoPorRA(r.Autenticacao.NumRegistroRM) };
                var aula = alunos.SelectMany(a => a.Aulas()).FirstOrDefault(a => a.CodigoAula == r.IdPlanoDeAula);
                if (aula == null) throw Erro("Aula não encontrada.");
                return new AulaResponse { Aula = aula };
            });
            Post<ControleAcessoAulaRequest, MessageResponse>(PortalAluno + "PlanoDeAula/AulaAcesso", r =>
            {
                var aluno = AlunoPorRA(r.RA);
                var aula = aluno.Aulas().FirstOrDefault(a => a.CodigoAula.ToString() == r.IdPlanoDeAula);
                if (aula == null) throw Erro("Aula não encontrada.");
                int acessos;
                aluno.AcessosAula.TryGetValue(aula.CodigoAula, out acessos);
                aluno.AcessosAula[aula.CodigoAula] = acessos + 1;
                aula.IndicadorAcesso = "S";
                return new MessageResponse { Mensagem = "Sucesso" };
            });
            Post<AnotacaoRequest, AnotacaoResponse>(PortalAluno + "PortalAluno/AllAnotacao", r =>
            {
                var aluno = AlunoPorRA(r.autenticacao?.NumRegistroRM);
                if (r.IdMaterial != 0) MaterialDoAluno(aluno, r.IdMaterial);
                return new AnotacaoResponse { Anotacoes = aluno.Anotacoes().Where(n => r.IdMaterial == 0 || n.CodigoMaterial == r.IdMaterial).ToList() };
            });
            Post<AnotacaoRequest, MessageResponse>(PortalAluno + "PortalAluno/AddAnotacao", r =>
            {
                var material = MaterialDoAluno(AlunoPorRA(r.autenticacao?.NumRegistroRM), r.IdMaterial);
                if (string.IsNullOrWhiteSpace(r.Descricao)) throw Erro("A anotação está vazia.");
                var codigo = Dados.Alunos.SelectMany(a => a.Anotacoes()).Select(n => n.CodigoAnotacao).DefaultIfEmpty(0).Max() + 1;
                material.Anotacoes.Add(new Anotacao { CodigoAnotacao = codigo, CodigoMaterial = material.CodigoMaterial, Descricao = r.Descricao });
                return new MessageResponse { Mensagem = "Sucesso" };
            });
            Post<AnotacaoRequest, MessageResponse>(PortalAluno + "PortalAluno/UpdateAnotacao", r =>
            {
                var anotacao = AlunoPorRA(r.autenticacao?.NumRegistroRM).Anotacoes().FirstOrDefault(n => n.CodigoAnotacao == r.CodigoAnotacao);
                if (anotacao == null) throw Erro("Anotação não encontrada.");
                if (string.IsNullOrWhiteSpace(r.Descricao)) throw Erro("A anotação está vazia.");
                anotacao.Descricao = r.Descricao;
                return new MessageResponse { Mensagem = "Sucesso" };
            });
            Post<AnotacaoRequest, MessageResponse>(PortalAluno + "PortalAluno/DeleteAnotacao", r =>
            {
                // The page sends only the note's code.
                var alunos = string.IsNullOrEmpty(r.autenticacao?.NumRegistroRM) ? Dados.Alunos : new List<AlunoPortal> { AlunoPorRA(r.autenticacao.NumRegistroRM) };
                var material = alunos.SelectMany(a => a.Materiais()).FirstOrDefault(m => m.Anotacoes.Any(n => n.CodigoAnotacao == r.CodigoAnotacao));
                if (material == null) throw Erro("Anotação não encontrada.");
                material.Anotacoes.RemoveAll(n => n.CodigoAnotacao == r.CodigoAnotacao);
                return new MessageResponse { Mensagem = "Sucesso" };
            });

            // Grades, activities, attendance, timetable and classmates.
            Post<DisciplinaRequest, NotaTotalResponse>(PortalAluno + "Nota/Notas", r => new NotaTotalResponse
            {
                Notas = DisciplinasDoPeriodo(r).Where(d => d.Notas.Count > 0).Select(d => new DisciplinaNota
                {
                    IdTurmaDisc = d.IdTurmaDisc,
                    NomeDisciplina = d.NomeDisciplina,
                    TotalObtido = Somar(d.Notas.Select(n => n.ValorAluno)),
                    TotalDistribuido = Somar(d.Notas.Select(n => n.ValorAvaliacao))
                }).ToList()
            });
            Post<NotaRequest, NotaResponse>(PortalAluno + "Nota/Nota", r => new NotaResponse
            {
                Notas = DisciplinaDoAluno(AlunoPorRA(r.Autenticacao?.NumRegistroRM), r.IdTurmaDisc).Item2.Notas
            });
            Post<DisciplinaRequest, AtividadeResponse>(PortalAluno + "Atividade/Atividades", r => new AtividadeResponse
            {
                Atividades = DisciplinasDoPeriodo(r).SelectMany(d => d.Atividades.Select(a =>
                {
                    var atividade = Raso<DisciplinaAtividade>(a);
                    atividade.NomeDisciplina = d.NomeDisciplina;
                    return atividade;
                })).ToList()
            });
            Post<DisciplinaRequest, FrequenciaResponse>(PortalAluno + "Frequencia/Frequencias", r => new FrequenciaResponse
            {
                AulasFrequencia = DisciplinasDoPeriodo(r).Where(d => d.AulasFrequencia.Count > 0).Select(d => new DisciplinaFrequencia
                {
                    IdTurmaDisc = d.IdTurmaDisc,
                    NomeDisciplina = d.NomeDisciplina,
                    QuantidadeAulas = d.AulasFrequencia.Sum(f => f.QuantidadeAulas),
                    Falta = d.AulasFrequencia.Sum(f => f.Frequencia)
                }).ToList()
            });
            Post<NotaRequest, FaltaResponse>(PortalAluno + "Frequencia/Frequencia", r =>
            {
                var disciplina = DisciplinaDoAluno(AlunoPorRA(r.Autenticacao?.NumRegistroRM), r.IdTurmaDisc).Item2;
                return new FaltaResponse
                {
                    // CodigoAula 0: the absence is for a lesson that is not in the plan.
                    Faltas = disciplina.AulasFrequencia.Where(f => f.Frequencia > 0).Select(f => new Falta
                    {
                        CodigoAula = disciplina.Aulas.Any(a => a.CodigoAula == f.CodigoAulaFrequencia) ? f.CodigoAulaFrequencia : 0,
                        TituloAula = f.TituloAula,
                        DataAula = f.DataAula,
                        Frequencia = f.Frequencia
                    }).ToList()
                };
            });
            Post<Autenticacao, HorarioResponse>(PortalAluno + "Horario/Horario", r =>
            {
                var periodos = AlunoPorRA(r.NumRegistroRM).Cursos.Where(c => string.IsNullOrEmpty(r.CodigoCurso) || c.CodigoCurso == r.CodigoCurso)
                    .SelectMany(c => c.Periodos).Where(p => p.CodigoPeriodoLetivo == r.PeriodoLetivo).ToList();
                if (periodos.Count == 0) throw Erro("Período letivo não encontrado.");
                return new HorarioResponse { Horarios = periodos.SelectMany(p => p.Horarios).OrderBy(h => h.NumeroDiaDaSemana).ThenBy(h => h.HoraInicio).ToList() };
            });
            Post<AlunoRequest, AlunoResponse>(PortalAluno + "PortalAluno/Alunos", r =>
            {
                AlunoPorRA(r.Autenticacao?.NumRegistroRM);
                List<MAluno> colegas;
                if (r.IdTurmaDisc == null || !Dados.Colegas.TryGetValue(r.IdTurmaDisc, out colegas)) throw Erro("Turma não encontrada.");
                return new AlunoResponse { Alunos = colegas };
            });

            // Files: the teaching plan and the payment slips.
            Post<PlanoDeEnsinoRequest, PlanoDeEnsinoResponse>(PortalAluno + "PortalAluno/PlanoDeEnsino", PlanoDeEnsino);
            Post<Autenticacao, BoletoLancamentoResponse>(PortalAluno + "PortalAluno/Boletos", r => new BoletoLancamentoResponse
            {
                Boletos = AlunoPorRA(r.NumRegistroRM).Boletos.Select(b => Raso<MBoletoLancamento>(b)).ToList()
            });
            Post<FinanceiroRequest, BoletoResponse>(PortalAluno + "PortalAluno/Boleto", Boleto);
            Post<Autenticacao, NotificacaoResponse>(PortalAluno + "PortalAluno/Notificacoes", r => new NotificacaoResponse
            {
                Notificacoes = AlunoPorId(r.ID_Usuario).Notificacoes.OrderByDescending(n => n.DataEnvio).ToList()
            });

            // Forum.
            Post<Autenticacao, DisciplinaForumResponse>(PortalAluno + "Forum/Disciplinas", r => new DisciplinaForumResponse
            {
                Disciplinas = AlunoPorRA(r.NumRegistroRM).Cursos.SelectMany(c => c.Periodos.SelectMany(p => p.Disciplinas).Select(d => new FDisciplina
                {
                    IdTurmaDisc = d.IdTurmaDisc,
                    NomeDisciplina = d.NomeDisciplina,
                    CodigoDisciplina = d.CodigoDisciplina,
                    CodigoTurma = d.CodigoTurma,
                    NomeCurso = c.NomeCurso
                })).GroupBy(d => d.IdTurmaDisc).Select(g => g.First()).ToList()
            });
            Post<TopicoRequest, TopicoResponse>(PortalAluno + "Forum/Topicos", r =>
            {
                if (!Dados.Alunos.SelectMany(a => a.Disciplinas()).Any(d => d.IdTurmaDisc == r.IdTurmaDisc) && !Dados.Topicos.Any(t => t.IdTurmaDisc == r.IdTurmaDisc))
                    throw Erro("Disciplina não encontrada.");
                var topicos = Dados.Topicos.Where(t => t.IdTurmaDisc == r.IdTurmaDisc && t.Parente == r.Parente).ToList();
                foreach (var topico in topicos) topico.Comentarios = Respostas(topico.IdTopico).Count;
                return new TopicoResponse { Topicos = topicos };
            });
            Post<TopicoRequest, TopicoResponse>(PortalAluno + "Forum/Topico", r =>
            {
                Topico(r.Parente);
                return new TopicoResponse { Topicos = Respostas(r.Parente) };
            });
            Post<ComentarioRequest, MessageResponse>(PortalAluno + "Forum/InserirTopico", r =>
            {
                var autor = AlunoPorId(r.IdUsuario.ToString());
                if (string.IsNullOrWhiteSpace(r.Mensagem)) throw Erro("A mensagem está vazia.");
                var turma = r.Parente == 0 ? r.IdTurmaDisc : Topico(r.Parente).IdTurmaDisc;
                if (r.Parente == 0 && !autor.Disciplinas().Any(d => d.IdTurmaDisc == turma)) throw Erro("Disciplina não encontrada.");
                Dados.Topicos.Add(new FTopico
                {
                    IdTopico = Dados.Topicos.Select(t => t.IdTopico).DefaultIfEmpty(0).Max() + 1,
                    Assunto = r.Parente == 0 ? "" : null,
                    Mensagem = r.Mensagem,
                    Parente = r.Parente,
                    DataPostagem = Agora(),
                    IdUsuario = autor.ID_Usuario,
                    IdTurmaDisc = turma,
                    NomeUsuario = autor.NomeUsuario
                });
                return new MessageResponse { Mensagem = "Sucesso" };
            });
            Post<ComentarioRequest, MessageResponse>(PortalAluno + "Forum/AtualizarTopico", r =>
            {
                var topico = Topico(r.IdTopico);
                if (string.IsNullOrWhiteSpace(r.Mensagem)) throw Erro("A mensagem está vazia.");
                topico.Mensagem = r.Mensagem;
                topico.DataModificacao = Agora();
                return new MessageResponse { Mensagem = "Sucesso" };
            });
            Post<ComentarioAnexoRequest, MessageResponse>(PortalAluno + "Forum/InserirAnexo", r =>
            {
                AlunoPorId(r.IdUsuario.ToString());
                if (r.Arquivo?.ArquivoBytes == null || r.Arquivo.ArquivoBytes.Length == 0) throw Erro("Nenhum arquivo enviado.");
                Dados.AnexosForum.Add(r);
                return new MessageResponse { Mensagem = "Sucesso" };
            });

            // Requests (UniSolicitação).
            Post<SolicitacaoRequest, SolicitacaoResponse>(UniSolicitacao + "Solicitacoes", r =>
            {
                AlunoPorId(r.IdUsuarioSolicitante.ToString());
                return new SolicitacaoResponse
                {
                    Solicitacoes = Dados.Solicitacoes.Where(s => s.IdUsuarioSolicitante == r.IdUsuarioSolicitante && s.IdSituacao == r.IndicadorSituacao)
                        .OrderByDescending(s => s.IdSolicitacao).Select(s => Raso<SSolicitacao>(s)).ToList()
                };
            });
            Post<AtendimentoRequest, AtendimentoResponse>(UniSolicitacao + "Atendimentos", r => new AtendimentoResponse { Atendimentos = Solicitacao(r.IdSolicitacao).Atendimentos });
            Get(UniSolicitacao + "Setores", () => new SetorResponse { Setores = Dados.Setores.Select(s => Raso<SSetor>(s)).ToList() });
            Post<TipoSolicitacaoRequest, TipoSolicitacaoResponse>(UniSolicitacao + "TiposSolicitacao", r => new TipoSolicitacaoResponse { TiposSolicitacao = Setor(r.IdSetor).Tipos });
            Post<SolicitacaoRegistroRequest, MensagemResponse>(UniSolicitacao + "RegistraSolicitacao", r =>
            {
                var pedido = r.Solicitacao;
                if (pedido == null) throw Erro("Solicitação não informada.");
                AlunoPorId(pedido.IdUsuarioSolicitante.ToString());
                var setor = Setor(pedido.IdSetorSolicitante ?? 0);
                if (!setor.Tipos.Any(t => t.IdTipoSolicitacao == pedido.IdTipoSolicitacao)) throw Erro("Tipo de solicitação não encontrado no setor.");
                if (string.IsNullOrWhiteSpace(pedido.DescricaoSolicitacao)) throw Erro("O assunto é obrigatório.");
                Dados.Solicitacoes.Add(new SolicitacaoPortal
                {
                    IdSolicitacao = Dados.Solicitacoes.Select(s => s.IdSolicitacao).DefaultIfEmpty(0).Max() + 1,
                    Assunto = pedido.DescricaoSolicitacao,
                    Descricao = pedido.DescricaoConsequencia ?? "",
                    DataInicio = Agora(),
                    Avaliacao = "",
                    IndicadorAnexo = "N",
                    IdUsuarioSolicitante = pedido.IdUsuarioSolicitante,
                    IdSituacao = 1,
                    IdSetor = setor.IdSetor,
                    IdTipoSolicitacao = pedido.IdTipoSolicitacao,
                    Atendimentos = new List<SAtendimento>(),
                    Anexos = new List<MArquivo>()
                });
                return new MensagemResponse { Mensagem = "Sucesso" };
            });
            Post<AnexoRequest, MensagemResponse>(UniSolicitacao + "Anexo", r =>
            {
                if (r.Arquivos == null || r.Arquivos.Count == 0 || r.Arquivos.Any(a => a.ArquivoBytes == null || a.ArquivoBytes.Length == 0)) throw Erro("Nenhum arquivo enviado.");
                AlunoPorId(r.IdUsuario.ToString());
                var solicitacao = Dados.Solicitacoes.Where(s => s.IdUsuarioSolicitante == r.IdUsuario && (r.IdSetor == null || s.IdSetor == r.IdSetor))
                    .OrderByDescending(s => s.IdSolicitacao).FirstOrDefault();
                if (solicitacao == null) throw Erro("Nenhuma solicitação do usuário para anexar os arquivos.");
                solicitacao.Anexos.AddRange(r.Arquivos);
                solicitacao.IndicadorAnexo = "S";
                return new MensagemResponse { Mensagem = "Sucesso" };
            });
            Post<SolicitacaoRetornarRequest, MensagemResponse>(UniSolicitacao + "RetornaSolicitacao", r =>
            {
                var solicitacao = Solicitacao(r.IdSolicitacao);
                var aluno = AlunoPorId(r.IdUsuario.ToString());
                if (solicitacao.IdUsuarioSolicitante != aluno.ID_Usuario) throw Erro("A solicitação não é deste usuário.");
                if (solicitacao.IdSituacao != 4) throw Erro("Só uma solicitação fechada pode ser retornada.");
                if (string.IsNullOrWhiteSpace(r.Resposta)) throw Erro("A resposta é obrigatória.");
                solicitacao.IdSituacao = 1;
                solicitacao.Atendimentos.Add(new SAtendimento
                {
                    IdAtendimento = Dados.Solicitacoes.SelectMany(s => s.Atendimentos).Select(a => a.IdAtendimento).DefaultIfEmpty(0).Max() + 1,
                    Responsavel = aluno.NomeUsuario,
                    DataFim = Agora(),
                    Resposta = r.Resposta,
                    Situacao = "Retornada ao atendimento"
                });
                return new MensagemResponse { Mensagem = "Sucesso" };
            });
            Get(UniSolicitacao + "TiposResultadoAvaliacao", () => new TipoResultadoAvResponse { TiposResultadoAvaliacao = Dados.TiposResultadoAvaliacao });
            Post<SolicitacaoFinalizarRequest, MensagemResponse>(UniSolicitacao + "FinalizaSolicitacao", r =>
            {
                var solicitacao = Solicitacao(r.IdSolicitacao);
                if (solicitacao.IdSituacao != 4) throw Erro("Só uma solicitação fechada pode ser finalizada.");
                var tipo = Dados.TiposResultadoAvaliacao.FirstOrDefault(t => t.IdTipoResultadoAvaliacao == r.IdTipoResultadoAvaliacao);
                if (tipo == null) throw Erro("Tipo de avaliação não encontrado.");
                solicitacao.IdSituacao = 5;
                solicitacao.Avaliacao = tipo.Descricao;
                solicitacao.IdTipoResultadoAvaliacao = tipo.IdTipoResultadoAvaliacao;
                solicitacao.Comentario = r.Comentario;
                return new MensagemResponse { Mensagem = "Sucesso" };
            });
        }

        /// <summary>
        /// Decrypts the credentials that Criptografia made (same key, salt and iterations) and
        /// checks them against the students.
        /// </summary>
        private UsuarioResponse Autenticar(PedidoAutenticacao pedido)
        {
            string usuario, senha;
            try
            {
                usuario = Decifrar(pedido.Usuario, pedido.Salt);
                senha = Decifrar(pedido.Senha, pedido.Salt);
            }
            catch (Exception)
            {
                throw Erro("Credenciais ilegíveis.");
            }
            var aluno = Dados.Alunos.FirstOrDefault(a => string.Equals(a.IdeUsuario, usuario, StringComparison.OrdinalIgnoreCase) && a.Senha == senha);
            if (aluno == null) throw Erro("Usuário ou senha inválidos.");
            return new UsuarioResponse
            {
                Acknowledge = AcknowledgeType.Success,
                Usuario = Raso<UsuarioAutenticado>(aluno),
                ID_Usuario = aluno.ID_Usuario,
                IdeUsuario = aluno.IdeUsuario,
                NumRegistroRM = aluno.NumRegistroRM,
                MatriculaAluno = aluno.NumRegistroRM,
                Mensagem = ""
            };
        }

        private static string Decifrar(byte[] cifrado, byte[] salt)
        {
            using (var derivacao = new Rfc2898DeriveBytes(Criptografia.ChaveCompartilhada, salt, Criptografia.Iteracoes))
            using (var aes = Aes.Create())
            {
                aes.Key = derivacao.GetBytes(32);
                aes.IV = derivacao.GetBytes(16);
                using (var decifrador = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decifrador.TransformFinalBlock(cifrado, 0, cifrado.Length));
            }
        }

        private PlanoDeEnsinoResponse PlanoDeEnsino(PlanoDeEnsinoRequest r)
        {
            var achado = Dados.Alunos.SelectMany(a => a.Cursos).SelectMany(c => c.Periodos)
                .Where(p => string.IsNullOrEmpty(r.Autenticacao?.PeriodoLetivo) || p.CodigoPeriodoLetivo == r.Autenticacao.PeriodoLetivo)
                .SelectMany(p => p.Disciplinas.Select(d => Tuple.Create(p, d)))
                .FirstOrDefault(x => x.Item2.IdPlanoDeEnsinoPeriodoLetivo != 0 && x.Item2.IdPlanoDeEnsinoPeriodoLetivo.ToString() == r.IdPlanoDeEnsinoPeriodoLetivo
                    && (string.IsNullOrEmpty(r.CodigoDisciplina) || x.Item2.CodigoDisciplina == r.CodigoDisciplina));
            if (achado == null) throw Erro("Plano de ensino não encontrado.");
            var periodo = achado.Item1;
            var disciplina = achado.Item2;
            var linhas = new List<string>
            {
                "Disciplina: " + disciplina.CodigoDisciplina + " - " + disciplina.NomeDisciplina,
                "Turma: " + disciplina.CodigoTurma + "    Período letivo: " + periodo.DescricaoPeriodoLetivo,
                "Professores: " + string.Join(", ", disciplina.Professores.Select(p => p.NomeProfessor)),
                "",
                "Aulas:"
            };
            foreach (var aula in disciplina.Aulas.OrderBy(a => a.DataAula))
            {
                linhas.Add(aula.DataAula.ToString("dd/MM/yyyy") + " - " + aula.TituloDaAula);
                linhas.Add("    Objetivo: " + aula.Objetivo);
            }
            return new PlanoDeEnsinoResponse
            {
                NomeDoArquivo = "PlanoDeEnsino_" + disciplina.IdPlanoDeEnsinoPeriodoLetivo + ".pdf",
                PlanoImprimir = ArquivoPdf.Escrever("Plano de Ensino", linhas),
                Mensagem = ""
            };
        }

        private BoletoResponse Boleto(FinanceiroRequest r)
        {
            var alunos = string.IsNullOrEmpty(r.Autenticacao?.NumRegistroRM) ? Dados.Alunos : new List<AlunoPortal> { AlunoPorRA(r.Autenticacao.NumRegistroRM) };
            var lancamento = alunos.SelectMany(a => a.Boletos).FirstOrDefault(b => b.Referencia.ToString() == r.IdLan);
            if (lancamento == null) throw Erro("Boleto não encontrado.");
            var boleto = lancamento.Boleto;
            boleto.Identificador = lancamento.Referencia;
            boleto.DataDeEmissao = lancamento.DataEmissao.ToString("dd/MM/yyyy");
            boleto.DataDeVencimento = lancamento.DataVencimento.ToString("dd/MM/yyyy");
            boleto.PeriodoLetivo = lancamento.Periodo;
            boleto.ValorOriginal = (double)decimal.Parse(lancamento.ValorOriginal, PtBr);
            boleto.ValorDesconto = (double)decimal.Parse(lancamento.ValorDesconto, PtBr);
            var linhas = new List<string>
            {
                "Cedente: " + boleto.NomeDoCedente + "    CNPJ: " + boleto.CNPJDoCedente,
                "Banco: " + boleto.NumeroDoBanco + "    Agência/Código do cedente: " + boleto.NumeroDaAgencia + "/" + boleto.CodigoDoCedente,
                "Sacado: " + boleto.NomeDoSacado + "    Matrícula: " + boleto.MatriculaDoSacado,
                "Curso: " + boleto.NomeDoCurso + "    Período letivo: " + boleto.PeriodoLetivo,
                "Referência: " + lancamento.Referencia + " - " + lancamento.Descricao,
                "Documento: " + boleto.NumeroDoDocumento + "    Nosso número: " + boleto.NossoNumero,
                "Emissão: " + boleto.DataDeEmissao + "    Vencimento: " + boleto.DataDeVencimento,
                "Valor do documento: R$ " + lancamento.ValorOriginal + "    Desconto: R$ " + lancamento.ValorDesconto,
                "Local de pagamento: " + boleto.LocalDePagamento,
                "Linha digitável: " + boleto.IPTE
            };
            linhas.AddRange(new[] { boleto.Instrucoes1, boleto.Instrucoes2, boleto.Instrucoes3, boleto.Instrucoes4 }.Where(i => !string.IsNullOrEmpty(i)));
            return new BoletoResponse
            {
                Boletos = new List<MBoleto> { boleto },
                NomeDoArquivo = "Boleto_" + lancamento.Referencia + ".pdf",
                BoletosImprimir = ArquivoPdf.Escrever("Boleto de pagamento", linhas),
                Mensagem = ""
            };
        }

        private AlunoPortal AlunoPorRA(string numRegistroRM)
        {
            var aluno = Dados.Alunos.FirstOrDefault(a => !string.IsNullOrEmpty(numRegistroRM) && a.NumRegistroRM == numRegistroRM);
            if (aluno == null) throw Erro("Aluno não encontrado.");
            return aluno;
        }

        private AlunoPortal AlunoPorId(string idUsuario)
        {
            var aluno = Dados.Alunos.FirstOrDefault(a => a.ID_Usuario.ToString() == idUsuario);
            if (aluno == null) throw Erro("Usuário não encontrado.");
            return aluno;
        }

        /// <summary>
        /// The student's term of a course (any course when none is given) by code or IdPerlet; with
        /// neither, the course's first term, the most recent.
        /// </summary>
        private static PeriodoLetivo Periodo(AlunoPortal aluno, string codigoCurso, string codigoPeriodo, int idPerlet)
        {
            var cursos = aluno.Cursos.Where(c => string.IsNullOrEmpty(codigoCurso) || c.CodigoCurso == codigoCurso).ToList();
            if (cursos.Count == 0) throw Erro("Curso não encontrado.");
            var periodo = cursos.SelectMany(c => c.Periodos).FirstOrDefault(p =>
                (string.IsNullOrEmpty(codigoPeriodo) || p.CodigoPeriodoLetivo == codigoPeriodo) && (idPerlet == 0 || p.IdPerlet == idPerlet));
            if (periodo == null) throw Erro("Período letivo não encontrado.");
            return periodo;
        }

        private IEnumerable<Disciplina> DisciplinasDoPeriodo(DisciplinaRequest r)
        {
            return Periodo(AlunoPorRA(r.autenticacao?.NumRegistroRM), r.CodigoCurso, r.CodigoPeriodoLetivo, r.IdPerlet).Disciplinas
                .Where(d => string.IsNullOrEmpty(r.CodigoDisciplina) || d.CodigoDisciplina == r.CodigoDisciplina);
        }

        /// <summary>
        /// The student's discipline, with its term, by IdTurmaDisc or else by CodigoDisciplina.
        /// </summary>
        private static Tuple<PeriodoLetivo, Disciplina> DisciplinaDoAluno(AlunoPortal aluno, string idTurmaDisc, string codigoDisciplina = null, int idPerlet = 0)
        {
            foreach (var periodo in aluno.Cursos.SelectMany(c => c.Periodos).Where(p => idPerlet == 0 || p.IdPerlet == idPerlet))
                foreach (var disciplina in periodo.Disciplinas)
                    if (string.IsNullOrEmpty(idTurmaDisc) ? disciplina.CodigoDisciplina == codigoDisciplina : disciplina.IdTurmaDisc == idTurmaDisc)
                        return Tuple.Create(periodo, disciplina);
            throw Erro("Disciplina não encontrada.");
        }

        private static Material MaterialDoAluno(AlunoPortal aluno, int codigoMaterial)
        {
            var material = aluno.Materiais().FirstOrDefault(m => m.CodigoMaterial == codigoMaterial);
            if (material == null) throw Erro("Material não encontrado.");
            return material;
        }

        private static string Somar(IEnumerable<string> valores)
        {
            return valores.Sum(v => string.IsNullOrEmpty(v) ? 0m : decimal.Parse(v, PtBr)).ToString("0.##", PtBr);
        }

        private FTopico Topico(int idTopico)
        {
            var topico = Dados.Topicos.FirstOrDefault(t => t.IdTopico == idTopico);
            if (topico == null) throw Erro("Tópico não encontrado.");
            return topico;
        }

        /// <summary>
        /// Every reply under a post, replies to replies included, in the order they were posted.
        /// </summary>
        private List<FTopico> Respostas(int idTopico)
        {
            var ramo = new HashSet<int> { idTopico };
            var respostas = new List<FTopico>();
            foreach (var topico in Dados.Topicos.OrderBy(t => t.IdTopico))
                if (ramo.Contains(topico.Parente) && ramo.Add(topico.IdTopico))
                    respostas.Add(topico);
            return respostas;
        }

        private SolicitacaoPortal Solicitacao(int idSolicitacao)
        {
            var solicitacao = Dados.Solicitacoes.FirstOrDefault(s => s.IdSolicitacao == idSolicitacao);
            if (solicitacao == null) throw Erro("Solicitação não encontrada.");
            return solicitacao;
        }

        private SetorPortal Setor(int idSetor)
        {
            var setor = Dados.Setores.FirstOrDefault(s => s.IdSetor == idSetor);
            if (setor == null) throw Erro("Setor não encontrado.");
            return setor;
        }
    }

    /// <summary>
    /// The sign-in body UsuarioApplication.AutenticarUsuario sends (an anonymous object there):
    /// the fields encrypted by Criptografia and the salt that derives their key.
    /// </summary>
    public class PedidoAutenticacao
    {
        public byte[] Usuario { get; set; }
        public byte[] Senha { get; set; }
        public byte[] Salt { get; set; }
        public byte[] CodigoMobile { get; set; }
        public int Versao { get; set; }
    }
}
