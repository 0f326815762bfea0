using PortalProject.Data.BancoDeDados;
using PortalProject.Droid.BancoDeDados;
using SQLite;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(BancoDeDadosAndroid))]
namespace PortalProject.Droid.BancoDeDados
{
    /// <summary>
    /// The app's SQLite file in the app's files folder; one connection per file, shared by every
    /// store.
    /// </summary>
    public class BancoDeDadosAndroid : IBancoDeDados
    {
        private static SQLiteConnection conexao;

        public SQLiteConnection DbConnection()
        {
            var arquivo = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "PortalProject.db3");
            if (conexao == null || conexao.DatabasePath != arquivo)
                conexao = new SQLiteConnection(arquivo);
            return conexao;
        }
    }
}
