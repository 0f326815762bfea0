/*
 * Groups Anotacao operations that all take an AnotacaoRequest: a string-returning
 * SincronizarDadosAnotacao, a fetch that returns an AnotacaoResponse, and insert, update and
 * delete calls that return a MessageResponse.
 */
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface ISincronizarAnotacaoApplication
    {
        string SincronizarDadosAnotacao(AnotacaoRequest AnotacaoRequest);

        AnotacaoResponse BuscarAnotacao(AnotacaoRequest AnotacaoRequest);

        MessageResponse InserirAnotacao(AnotacaoRequest AnotacaoRequest);

        MessageResponse AtualizarAnotacao(AnotacaoRequest AnotacaoRequest);

        MessageResponse DeletarAnotacao(AnotacaoRequest AnotacaoRequest);
    }
}
