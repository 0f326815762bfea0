using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;

namespace PortalProject.Appli.ApplicationInterface
{
    /// <summary>
    /// Forum contract with no local store, since it does not extend the generic repository. Listing
    /// and detail share TopicoRequest and TopicoResponse, and every write returns a
    /// MessageResponse. Disciplines here are fetched with only the sign-in data rather than a
    /// request object.
    /// </summary>
    public interface IForumApplication
    {
        /// <summary>
        /// Método que retorna os tópicos de uma disciplina
        /// </summary>
        /// <param name="topicoRequest"></param>
        /// <returns></returns>
        TopicoResponse RetornaTopicos(TopicoRequest topicoRequest);

        /// <summary>
        /// Método que retorna os detalhes de um tópico
        /// </summary>
        /// <param name="topicoRequest"></param>
        /// <returns></returns>
        TopicoResponse RetornaDetalheTopicos(TopicoRequest topicoRequest);

        /// <summary>
        /// Método que insere um tópico
        /// </summary>
        /// <param name="comentarioRequest"></param>
        /// <returns></returns>
        MessageResponse InserirTopico(ComentarioRequest comentarioRequest);
        
        /// <summary>
        /// Método que atualiza um tópico
        /// </summary>
        /// <param name="comentarioRequest"></param>
        /// <returns></returns>
        MessageResponse AtualizarTopico(ComentarioRequest comentarioRequest);

        /// <summary>
        /// Método que insere o anexo do tópico
        /// </summary>
        /// <param name="comentarioAnexoRequest"></param>
        /// <returns></returns>
        MessageResponse InserirAnexo(ComentarioAnexoRequest comentarioAnexoRequest);

        /// <summary>
        /// Método que retorna as disciplinas
        /// </summary>
        /// <param name="autenticacao"></param>
        /// <returns></returns>
        DisciplinaForumResponse RetornaDisciplinas(Autenticacao autenticacao);
    }
}
