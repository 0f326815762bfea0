/*
 * Declares one call that maps a PlanoDeEnsinoRequest to a PlanoDeEnsinoResponse.
 */
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IPlanoDeEnsinoApplication
    {
        PlanoDeEnsinoResponse BuscarPlanoDeEnsino(PlanoDeEnsinoRequest planoDeEnsinoRequest);
    }
}
