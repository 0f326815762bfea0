/*
 * Declares one call that maps an Autenticacao to a NotificacaoResponse.
 */
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface INotificacaoApplication
    {
        NotificacaoResponse RetornaNotificacoes(Autenticacao autenticacao);
    }
}
