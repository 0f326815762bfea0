/*
 * Keeps Horario entries in the local SQLite database and fetches Horario data from the portal web
 * service. SalvarAtualizar inserts or updates one entry through the inherited repository.
 * RetornaDiasSemana and RetornaHorarios read with raw SQL on a connection taken once in the
 * constructor. RetornarHorario only calls the service and writes nothing to the database.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using PortalProject.Data.Business;
using PortalProject.Data.BancoDeDados;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.Utils;
using System.Net;
using System.Net.Http;

namespace PortalProject.Appli.ApplicationImpl
{
    public class HorarioApplication : GenericRepository<Horario>, IHorarioApplication
    {
        private SQLite.SQLiteConnection sqlConnection;
        public HorarioApplication()
        {
            // The connection comes from the IBancoDeDados implementation registered with
            // Xamarin.Forms DependencyService. It is kept for the object's lifetime for the raw
            // SQL queries.
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }
        public string SalvarAtualizar(Horario horario)
        {
            string retorno = "";

            try
            {
                // Looks for a stored row with the same CodigoHorario. A null result from Find is
                // treated as no match.
                var currentList = Find(r => r.CodigoHorario == horario.CodigoHorario);
                var current = currentList != null ? currentList.FirstOrDefault() : null;

                // Updates only when the match has a positive code. A horario with CodigoHorario 0
                // always goes to Add, even if a row with code 0 is already stored.
                if (current != null && current.CodigoHorario > 0)
                {
                    Update(horario);
                }
                else
                {
                    Add(horario);
                }
            }
            catch (Exception ex)
            {
                // The empty string set above means success. On failure the inner exception's
                // message is preferred over the outer one.
                retorno = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
            }

            return retorno;
        }

        public List<String> RetornaDiasSemana()
        {
            List<String> listaDiaSemana = new List<string>();

            // GROUP BY keeps one row per DescricaoDiaSemana, and SQLite fills the other columns
            // from some row of that group. Ordering by that row's NumeroDiaDaSemana lists the
            // names in number order. For example, rows with numbers 5 and 2 yield two names, the
            // one with 2 first.
            var query = sqlConnection.CreateCommand("SELECT * FROM Horario a GROUP BY a.DescricaoDiaSemana ORDER BY NumeroDiaDaSemana");

            var horarioResult = query.ExecuteQuery<Horario>();

            foreach (var horario in horarioResult)
            {
                listaDiaSemana.Add(horario.DescricaoDiaSemana);
            }
            
            return listaDiaSemana;
        }

        public IEnumerable<MDiaSemana> RetornaHorarios(string DescricaoDiaSemana)
        {
            // The ? placeholder binds DescricaoDiaSemana as a parameter. DISTINCT drops rows that
            // are equal in all four selected columns. With no ORDER BY, rows come in whatever
            // order SQLite returns them, and columns map by name onto MDiaSemana.
            var query = sqlConnection.CreateCommand("SELECT DISTINCT a.CodigoHorario, a.HoraFim, a.HoraInicio, a.NomeDisciplina FROM Horario a WHERE a.DescricaoDiaSemana = ? ", DescricaoDiaSemana);

            var horarioResult = query.ExecuteQuery<MDiaSemana>();

            return horarioResult;
        }

        /// <summary>
        /// Posts the authentication data to Horario/Horario. A non-success status returns a
        /// HorarioResponse with the status in Mensagem.
        /// </summary>
        public HorarioResponse RetornarHorario(Autenticacao autenticacao)
        {
            HorarioResponse mTaskResponse = new HorarioResponse();

            try
            {
                string apiBaseAddress = URLUtils.UrlServicoPortalAluno;
                string apiStringURL = "Horario/Horario";

                String userName = "ws";
                String password = "<password>";

                HttpClientHandler clientHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Automatic
                };

                using HttpClient client = new HttpClient(clientHandler);
                client.MaxResponseContentBufferSize = 99999999;

                Uri apiURL = new Uri(apiBaseAddress + apiStringURL);

                string serializeString = Newtonsoft.Json.JsonConvert.SerializeObject(autenticacao);

                using var content = new StringContent(serializeString, System.Text.Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(apiURL, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    var jsonString = response.Content.ReadAsStringAsync();

                    mTaskResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<HorarioResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                if (mTaskResponse == null)
                    throw new Exception("Dados Inválidos.");
                
                return mTaskResponse;
            }
            catch (Exception ex)
            {
                if (mTaskResponse == null) mTaskResponse = new HorarioResponse();
                // As in the forum calls, the full exception text replaces any server message.
                mTaskResponse.Mensagem = ex.ToString();
            }

            return mTaskResponse;
        }
    }
}
