/*
 * Takes every member from AutenticarUsuarioRetorno and adds nothing of its own.
 */
using IntegracaoServicoRESTPortable.Helpers;

namespace PortalProject.Appli.ServiceResponse
{
    public class UsuarioResponse : AutenticarUsuarioRetorno
    {

    }
}
