/*
 * Saves a course to the local database by code. It looks the code up through the generic
 * repository and updates the stored row when one exists, or adds a new row otherwise. Failures
 * come back as message text instead of exceptions.
 */
using SQLite;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using PortalProject.Appli.ApplicationInterface;
using System;
using System.Linq;
using Xamarin.Forms;
using PortalProject.Data.BancoDeDados;

namespace PortalProject.Appli.ApplicationImpl
{
    public class CursoApplication : GenericRepository<Curso>, ICursoApplication
    {
        #region Atributos
        SQLiteConnection sqlConnection;
        #endregion

        #region Construtor
        public CursoApplication()
        {
            this.sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Returns the text from Update or Add, or the error message if the lookup or write throws.
        /// </summary>
        public string SalvarAtualizar(Curso curso)
        {
            string msgErro = "";

            try
            {
                var cursoBanco = base.Find(x => x.CodigoCurso == curso.CodigoCurso);
                // Unlike the attendance version there is no code check here, so any stored row
                // with this code leads to Update.
                if (cursoBanco != null && cursoBanco.FirstOrDefault() != null)
                {
                    msgErro = base.Update(curso);
                }
                else
                {
                    msgErro = base.Add(curso);
                }
            }
            catch (Exception e)
            {
                // The inner exception's message is preferred when there is one; only one level is
                // unwrapped.
                msgErro = e.InnerException == null ? e.Message : e.InnerException.Message;
            }

            return msgErro;
        }
        #endregion
    }
}
