/*
 * Stores teachers in the local SQLite database and looks up a teacher name through a query that
 * joins disciplines and teachers.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using System;
using System.Linq;
using PortalProject.Data.BancoDeDados;
using SQLite;
using Xamarin.Forms;
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ApplicationImpl
{
    public class ProfessorApplication : GenericRepository<Professor>, IProfessorApplication                                                         
    {
        private SQLiteConnection sqlConnection;
        public ProfessorApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }

        /// <summary>
        /// Upserts by IdProfessor: a match updates, otherwise the row is added. A failure returns
        /// the exception message, with the inner exception's message used first.
        /// </summary>
        public string SalvarAtualizar(Professor professor)
        {
            string retorno = "";
            try
            {
                var professortmp = Find(x => x.IdProfessor == professor.IdProfessor);
                if (professortmp != null && professortmp.FirstOrDefault() != null)
                    retorno = Update(professor);
                else
                    retorno = Add(professor);
            }
            catch (Exception e)
            {
                retorno = e.InnerException == null ? e.Message : e.InnerException.Message;
            }
            return retorno;
        }

        /// <summary>
        /// Joins disciplines to teachers on CodigoDisciplina, filters on the given id, and returns
        /// the Professor property of the first mapped row. With no matching row, First throws
        /// InvalidOperationException, which is not caught here.
        /// </summary>
        public string GetNomeProfessor(int id)
        {
            var query = sqlConnection.CreateCommand("SELECT CONCAT(p.NomeProfessor) FROM Disciplina d INNER JOIN Professor p ON d.CodigoDisciplina = p.CodigoDisciplina WHERE CodigoDisciplina = " + id + " GROUP BY d.CodigoDisciplina ");
            var response = query.ExecuteQuery<MDisciplina>();
            return response.First().Professor; 
        }

    }
}
