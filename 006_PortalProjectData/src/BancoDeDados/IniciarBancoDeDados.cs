/*
 * Opens the platform's SQLite connection and runs sqlite-net's CreateTable for each stored entity.
 * For a table that already exists, CreateTable keeps its rows and only adds columns the class has
 * gained.
 */
using PortalProject.Data.Business;
using Xamarin.Forms;

namespace PortalProject.Data.BancoDeDados
{
    /// <summary>
    /// Creates every table of the local database that does not exist yet; App builds it first.
    /// </summary>
    public class IniciarBancoDeDados
    {
        public IniciarBancoDeDados()
        {
            // On Android this resolves to BancoDeDadosAndroid, whose static connection the
            // repositories then share.
            var conexao = DependencyService.Get<IBancoDeDados>().DbConnection();
            // The order carries no dependency, since sqlite-net declares no foreign keys between
            // these tables.
            conexao.CreateTable<Usuario>();
            conexao.CreateTable<Curso>();
            conexao.CreateTable<PeriodoLetivo>();
            conexao.CreateTable<CursoPeriodo>();
            conexao.CreateTable<Disciplina>();
            conexao.CreateTable<Professor>();
            conexao.CreateTable<Aula>();
            conexao.CreateTable<Material>();
            conexao.CreateTable<Anotacao>();
            conexao.CreateTable<AulaFrequencia>();
            conexao.CreateTable<Nota>();
            conexao.CreateTable<Atividade>();
            conexao.CreateTable<Horario>();
            conexao.CreateTable<Aluno>();
            conexao.CreateTable<Acervo>();
        }
    }
}
