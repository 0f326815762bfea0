/*
 * Declares one operation that takes an AnexoRequest and reports its outcome in a MensagemResponse.
 */
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IAnexoApplication
    {
        MensagemResponse Anexar(AnexoRequest anexoRequest);
    }
}
