/*
 * Reads and writes rows of one entity type through sqlite-net on the connection the platform
 * gives. On Android every instance gets the same static connection, so all stores share one
 * database file. Add and Update turn any exception into its message. Delete, DeletaAll and the
 * queries let exceptions reach the caller.
 */
using PortalProject.Data.BancoDeDados;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Xamarin.Forms;

namespace PortalProject.Data.Generic
{
    /// <summary>
    /// Local store of one entity in the app's SQLite database, reached through the IBancoDeDados
    /// that the platform registers with DependencyService.
    /// </summary>
    public class GenericRepository<T> : IGenericRepository<T> where T : class, new()
    {
        private readonly SQLiteConnection conexao;

        public GenericRepository()
        {
            // The connection is fetched once per instance, so the platform's IBancoDeDados must be
            // registered before the first store is built.
            conexao = DependencyService.Get<IBancoDeDados>().DbConnection();
        }

        public string Add(T entidade)
        {
            try
            {
                conexao.Insert(entidade);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string Update(T entidade)
        {
            try
            {
                // sqlite-net finds the row by its [PrimaryKey] property; for a type without one
                // the thrown error comes back as the message.
                conexao.Update(entidade);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public void Delete(T entidade)
        {
            conexao.Delete(entidade);
        }

        public void DeletaAll()
        {
            conexao.DeleteAll<T>();
        }

        public IEnumerable<T> GetAll()
        {
            // ToList runs the query now, so callers get a filled list rather than a lazy query on
            // the connection.
            return conexao.Table<T>().ToList();
        }

        public IEnumerable<T> Find(Expression<Func<T, bool>> filtro)
        {
            return conexao.Table<T>().Where(filtro).ToList();
        }
    }
}
