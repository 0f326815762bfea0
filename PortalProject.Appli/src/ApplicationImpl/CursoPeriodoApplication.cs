/*
 * Reads the course period stored in the local database, returning the first row of the
 * CursoPeriodo table.
 */
using SQLite;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using System.Collections.Generic;
using PortalProject.Appli.ApplicationInterface;
using System.Linq;
using Xamarin.Forms;
using PortalProject.Data.BancoDeDados;

namespace PortalProject.Appli.ApplicationImpl
{
    public class CursoPeriodoApplication : GenericRepository<CursoPeriodo>, ICursoPeriodoApplication
    {
        #region Atributos
        SQLiteConnection sqlConnection;
        #endregion

        #region Construtor
        public CursoPeriodoApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }
        #endregion

        #region Métodos
        public PortalProject.Data.Business.CursoPeriodo RetornaCursoPeriodo()
        {
            // There is no ORDER BY, so with several rows the one returned is whichever SQLite
            // yields first.
            SQLiteCommand cmd = sqlConnection.CreateCommand($"SELECT * FROM CursoPeriodo ");
            List<CursoPeriodo> result = cmd.ExecuteQuery<CursoPeriodo>();
            // First throws InvalidOperationException when the table is empty, so a period must
            // have been saved before this is called.
            return result.First();
        }
        #endregion
    }
}
