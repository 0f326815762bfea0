/*
 * Reads the notes saved for one material from the local SQLite database. It inherits the generic
 * repository for Anotacao and uses a connection taken from DependencyService when the object is
 * constructed.
 */
using Newtonsoft.Json;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.BancoDeDados;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using SQLite;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PortalProject.Appli.ApplicationImpl
{
    public class AnotacaoApplication : GenericRepository<Anotacao>, IAnotacaoApplication
    {
        private SQLiteConnection sqlConnection;

        public AnotacaoApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }

        public IEnumerable<Anotacao> RetornaAnotacaoByMaterial(int CodigoMaterial)
        {
            // The integer key is written straight into the SQL, so for 42 the text ends in
            // CodigoMaterial = 42. No match gives an empty result.
            SQLiteCommand comando = sqlConnection.CreateCommand("SELECT * FROM Anotacao WHERE CodigoMaterial = " + CodigoMaterial.ToString());
            var Anotacoes = comando.ExecuteQuery<Anotacao>();
            return Anotacoes;
        }
    }
}
