using SQLite;

namespace PortalProject.Data.BancoDeDados
{
    /// <summary>
    /// The platform's connection to the app's SQLite file, got through DependencyService.
    /// </summary>
    public interface IBancoDeDados
    {
        SQLiteConnection DbConnection();
    }
}
