/*
 * Stores academic periods in the local SQLite database and reads the periods of one course with a
 * parameterized query.
 */
using System.Collections.Generic;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using System;
using System.Linq;
using PortalProject.Data.BancoDeDados;
using SQLite;
using Xamarin.Forms;

namespace PortalProject.Appli.ApplicationImpl
{
    public class PeriodoLetivoApplication : GenericRepository<PeriodoLetivo>, IPeriodoLetivoApplication
    {
        private SQLiteConnection sqlConnection;
        public PeriodoLetivoApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }     
    
        /// <summary>
        /// Upserts by CodigoPeriodoLetivo: any match updates and no match adds. Unlike the grade
        /// version, there is no check that the key is above zero. Errors come back as text, with
        /// the inner exception's message used first.
        /// </summary>
        public string SalvarAtualizar(PeriodoLetivo periodoLetivo)
        {
            string retorno = "";
            try
            {
                var periodostmp = Find(x => x.CodigoPeriodoLetivo == periodoLetivo.CodigoPeriodoLetivo);
                if (periodostmp != null && periodostmp.FirstOrDefault() != null)
                    retorno = Update(periodoLetivo);
                else
                    retorno = Add(periodoLetivo);
            }
            catch (Exception e)
            {
                retorno = e.InnerException == null ? e.Message : e.InnerException.Message;
            }
            return retorno;
        }

        public IEnumerable<PeriodoLetivo> RetornaPeriodo(string codigoCurso)
        {
            // Returns every period whose CodigoCurso equals the argument; when nothing matches,
            // the list is empty.
            var query = sqlConnection.CreateCommand("SELECT * FROM PeriodoLetivo Where CodigoCurso = ?", codigoCurso);
            var response = query.ExecuteQuery<PeriodoLetivo>();
            return response;
        } 
    }
}
