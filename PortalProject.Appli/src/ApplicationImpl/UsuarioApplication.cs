/*
 * Keeps a SQLite copy of a user in step with a remote authentication service. AutenticarUsuario
 * posts the credential byte arrays and builds a Usuario from the reply. It then updates that row
 * if Single finds its ID, or inserts it, and turns any exception or non-empty write result into a
 * Failure response. SalvarAtualizar makes the same update-or-insert choice through the inherited
 * Find and returns an error message, empty on success. AtualizarNumRegistroRM posts to a second
 * service with HttpClient and reports errors in the reply's Mensagem.
 */
using IntegracaoServicoRESTPortable;
using Newtonsoft.Json;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;

using RequisicaoPattern;
using System;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using System.Net;
using System.Net.Http;
using PortalProject.Data.Business;
using PortalProject.Data.BancoDeDados;
using SQLite;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationImpl
{
    /// <summary>
    /// Add, Update and Find come from GenericRepository&lt;Usuario&gt;; Add and Update return a
    /// string that AutenticarUsuario treats as an error message when it is non-empty.
    /// </summary>
    public class UsuarioApplication : GenericRepository<Usuario>, IUsuarioApplication
    {
        /// <summary>
        /// Set once per instance in the constructor and read only by Single.
        /// </summary>
        private SQLiteConnection sqlConnection;

        public UsuarioApplication()
        {
            // Needs an IBancoDeDados implementation registered with DependencyService before this
            // class is created.
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }


        public string SalvarAtualizar(Usuario usuario)
        {
            string retorno = "";
            try
            {
                var existe = Find(x => x.ID_Usuario == usuario.ID_Usuario);

                // A match counts only when the first row has an ID_Usuario above 0. A user with ID
                // 0 therefore always goes to Add, even if a row with ID 0 exists.
                if (existe != null && existe.FirstOrDefault() != null && existe.FirstOrDefault().ID_Usuario > 0)
                {
                    Update(usuario);
                }
                else
                {
                    Add(usuario);
                }
            }
            catch (Exception ex)
            {
                // Only one level of InnerException is unwrapped; the returned text is the caller's
                // only sign of failure.
                retorno = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
            }

            return retorno;
        }


        /// <summary>
        /// Never throws. Every failure comes back as a Failure acknowledge with a message.
        /// </summary>
        public UsuarioResponse AutenticarUsuario(byte[] usuarioByte, byte[] senhaByte, byte[] salt, byte[] codigoMobile)
        {
            // Created before the try so that the catch can fill it and return it.
            UsuarioResponse response = new UsuarioResponse();

            try
            {
                string urlPrincipal = URLUtils.UrlServicoAutenticacao;
                string metodo = "Autenticar/Autenticar";
                var _autenticacao = new { Usuario = usuarioByte, Senha = senhaByte, Salt = salt, CodigoMobile = codigoMobile, Versao = 154 };
                var requestService = new RequestService<UsuarioResponse>();
                var responseService = requestService.MakePostRequest(urlPrincipal, metodo, _autenticacao, 256000);

                // A null reply or a Failure acknowledge stops here, and the catch below returns
                // "Dados Inválidos." as the message.
                if (responseService == null || responseService.Acknowledge == AcknowledgeType.Failure) throw new Exception("Dados Inválidos.");

                // NumRegistroRM comes from the reply's top-level MatriculaAluno, not from its
                // Usuario. If the reply's Usuario is null, the NullReferenceException here reaches
                // the catch and becomes a Failure.
                Usuario usuario = new Usuario
                {
                    ID_Usuario = responseService.Usuario.ID_Usuario,
                    IdeUsuario = responseService.Usuario.IdeUsuario,
                    NumRegistroRM = responseService.MatriculaAluno,
                    AlterarSenha = responseService.Usuario.AlterarSenha,
                    IDSituacaoUsuario = responseService.Usuario.IDSituacaoUsuario,
                    MenuHorizontal = responseService.Usuario.MenuHorizontal,
                    NomeUsuario = responseService.Usuario.NomeUsuario
                };

                // Unlike SalvarAtualizar, any row found by this ID counts as existing, with no
                // check that the ID is above 0.
                var existe = Single(usuario.ID_Usuario);
                var retorno = "";

                if (existe != null)
                {
                    retorno = Update(usuario);
                }
                else
                {
                    retorno = Add(usuario);
                }

                // A non-empty result from Update or Add is returned as a Failure, even though the
                // service accepted the sign-in.
                if (!string.IsNullOrEmpty(retorno))
                {
                    response.Acknowledge = AcknowledgeType.Failure;
                    response.Mensagem = retorno;
                    return response;
                }

                // Only the service's Acknowledge and Mensagem are copied; its Usuario and
                // MatriculaAluno are not placed in the returned object.
                response.Acknowledge = responseService.Acknowledge;
                response.Mensagem = responseService.Mensagem;
                return response;
            }
            catch (Exception ex)
            {
                if (response == null) response = new UsuarioResponse();

                response.Acknowledge = AcknowledgeType.Failure;
                response.Mensagem = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                return response;
            }
        }

        /// <summary>
        /// Método que atualiza o Número de Registro de acordo com o que usuário colocar na autenticação.
        /// </summary>
        /// <param name="autenticacao"></param>
        /// <returns></returns>
        private RMResponse AtualizarNumRegistroRM(Autenticacao autenticacao)
        {
            // Starts non-null; a non-success status is thrown before the null check below and
            // comes back in Mensagem.
            var retorno = new RMResponse();

            try
            {
                var urlPrincipal = URLUtils.UrlServicoPortalAluno;
                var metodo = "PortalAluno/AtualizaRM";

                var userName = "ws";
                var passWord = "<SERVICE_PASSWORD>";
                // The credentials sit on the handler, so every request through this client sends
                // them. The client and the handler are disposed when the method returns.
                var myHandler = new HttpClientHandler();
                myHandler.Credentials = new NetworkCredential(userName, passWord);
                myHandler.ClientCertificateOptions = ClientCertificateOption.Automatic;
                using var client = new HttpClient(myHandler);


                // A response larger than 99999999 bytes makes the buffered read throw, and the
                // catch handles it.
                client.MaxResponseContentBufferSize = 99999999;
                // The base URL and the method are joined by plain concatenation, so the base must
                // end with a slash.
                var uri = new Uri(urlPrincipal + metodo);


                var jsonObj = JsonConvert.SerializeObject(autenticacao);
                using var jsonStr = new StringContent(jsonObj, Encoding.UTF8, "application/json");

                // .Result blocks the calling thread, and a network failure surfaces as an
                // AggregateException that the catch handles.
                using var response = client.PostAsync(uri, jsonStr).Result;

                if (response.IsSuccessStatusCode)
                {
                    var conteudo = response.Content.ReadAsStringAsync();
                    retorno = JsonConvert.DeserializeObject<RMResponse>(conteudo.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                // DeserializeObject returns null for a JSON null body, and this check turns that
                // into an error.
                if (retorno == null) throw new Exception("Dados Inválidos.");

                return retorno;
            }
            catch (Exception ex)
            {
                // Needed because retorno is null when deserialization produced null.
                if (retorno == null) retorno = new RMResponse();

                // ToString keeps the exception type and stack trace, unlike the Message text used
                // in the other methods.
                retorno.Mensagem = ex.ToString();
                return retorno;
            }
        }

        /// <summary>
        /// Returns null when no row has that ID.
        /// </summary>
        public Usuario Single(int idUsuario)
        {
            return sqlConnection.Table<Usuario>().Where(t => t.ID_Usuario == idUsuario).FirstOrDefault();
        }

    }
}
