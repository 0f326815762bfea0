/*
 * Manages disciplines in the local database and fetches them from the student portal web service.
 * Saving is an upsert by code through the generic repository. The raw queries, run on the
 * connection taken in the constructor, return one discipline name, disciplines with their
 * professors' names joined, and one IdTurmaDisc per class. The web call posts the request as JSON
 * with the service account credentials, blocks for the reply, and returns errors in the response's
 * Message field instead of throwing.
 */
using SQLite;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using System.Collections.Generic;
using PortalProject.Appli.ApplicationInterface;
using System;
using System.Linq;
using PortalProject.Appli.ViewModel;
using Xamarin.Forms;
using PortalProject.Data.BancoDeDados;
using PortalProject.Appli.ServiceRequest;
using System.Net.Http;
using Newtonsoft.Json;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using System.Text;
using System.Net;

namespace PortalProject.Appli.ApplicationImpl
{
    public class DisciplinaApplication : GenericRepository<Disciplina>, IDisciplinaApplication
    {
        SQLiteConnection sqlConnection;

        #region Construtor
        public DisciplinaApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Any stored row with the same code is updated, otherwise a new one is added. The result
        /// is the repository's text or the exception message.
        /// </summary>
        public string SalvarAtualizar(Disciplina disciplina)
        {
            string msgErro = "";

            try
            {
                var disciplinaBanco = base.Find(x => x.CodigoDisciplina == disciplina.CodigoDisciplina);
                if (disciplinaBanco != null && disciplinaBanco.FirstOrDefault() != null)
                {
                    msgErro = base.Update(disciplina);
                }
                else
                {
                    msgErro = base.Add(disciplina);
                }
            }
            catch (Exception e)
            {
                msgErro = e.InnerException == null ? e.Message : e.InnerException.Message;
            }

            return msgErro;
        }

        public string GetNomeDisciplina(int id)
        {
            // Only NomeDisciplina is selected, so the other properties of the mapped Disciplina
            // keep their default values.
            SQLiteCommand cmd = sqlConnection.CreateCommand($"SELECT NomeDisciplina FROM Disciplina WHERE CodigoDisciplina = {id} ");
            List<Disciplina> result = cmd.ExecuteQuery<Disciplina>();
            // First throws when no discipline has this code.
            return result.First().NomeDisciplina;
        }

        public IEnumerable<MDisciplina> RetornaDisciplinas()
        {
            // GROUP_CONCAT joins each discipline's professor names with commas; a discipline
            // without professors gets NULL because of the LEFT JOIN.
            SQLiteCommand cmd = sqlConnection.CreateCommand($"SELECT a.CodigoDisciplina, a.NomeDisciplina, a.SituacaoDisciplina, GROUP_CONCAT(c.NomeProfessor) as Professor FROM Disciplina as a LEFT JOIN Professor as c ON c.CodigoDisciplina = a.CodigoDisciplina GROUP BY a.CodigoDisciplina ");
            List<MDisciplina> result = cmd.ExecuteQuery<MDisciplina>();
            foreach (var item in result)
            {
                // A null or empty professor list becomes "" with the indicator "false", so callers
                // never receive a null name. For example, "Ana,Rui" keeps its text and gets
                // "true".
                if (string.IsNullOrEmpty(item.Professor))
                {
                    item.Professor = "";
                    item.IndicadorNomeProfessor = "false";
                }
                else
                {
                    item.IndicadorNomeProfessor = "true";
                }
            }

            return result;
        }

        public IEnumerable<string> RetornaTurmaDisciplina()
        {
            List<string> disciplinas = new List<string>();
            // Only CodigoTurma is selected, one row per distinct class code.
            SQLiteCommand cmd = sqlConnection.CreateCommand($"SELECT distinct a.CodigoTurma From Disciplina as a  ");
            List<Disciplina> result = cmd.ExecuteQuery<Disciplina>();

            foreach (var item in result)
            {
                // Runs one extra query for each class. A null class code matches no row under "=",
                // which makes First below throw.
                SQLiteCommand cmd1 = sqlConnection.CreateCommand("SELECT * From Disciplina WHERE CodigoTurma = ?  ", item.CodigoTurma);
                List<Disciplina> result1 = cmd1.ExecuteQuery<Disciplina>();

                // Each class contributes the IdTurmaDisc of the first discipline SQLite returns
                // for it, so the list has one entry per distinct class.
                disciplinas.Add(result1.ToList().First().IdTurmaDisc);
            }

            return disciplinas;
        }

        /// <summary>
        /// Posts the request to Disciplina/Disciplinas and returns the deserialized reply. A
        /// non-success status, a null body or a network error is caught and reported as exception
        /// text in Message.
        /// </summary>
        public DisciplinaResponse RetornarDisciplinas(DisciplinaRequest disciplinaRequest)
        {
            var resultado = new DisciplinaResponse();
            try
            {
                string url = URLUtils.UrlServicoPortalAluno;
                string metodo = "Disciplina/Disciplinas";
                string username = "ws";
                string password = "YOUR_PASSWORD";

                HttpClientHandler clientHandler = new HttpClientHandler();
                clientHandler.Credentials = new NetworkCredential(username, password);
                clientHandler.ClientCertificateOptions = ClientCertificateOption.Automatic;

                using HttpClient client = new HttpClient(clientHandler);
                client.MaxResponseContentBufferSize = 99999999;

                // The method path is appended by plain concatenation, so the base URL must end
                // with a slash.
                var uri = new Uri(url + metodo);
                var inputJson = JsonConvert.SerializeObject(disciplinaRequest);

                using var content = new StringContent(inputJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage response = client.PostAsync(uri, content).Result;
                if (response.IsSuccessStatusCode)
                {
                    var stringRetorno = response.Content.ReadAsStringAsync();
                    resultado = JsonConvert.DeserializeObject<DisciplinaResponse>(stringRetorno.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                // A body of "null" or an empty body deserializes to null and is reported as
                // invalid data.
                if (resultado == null)
                    throw new Exception("Dados Inválidos.");


                return resultado;
            }
            catch (Exception erro)
            {
                if (resultado == null)
                    resultado = new DisciplinaResponse();
                resultado.Message = erro.ToString();
                return resultado;
            }
        }
        #endregion
    }
}
