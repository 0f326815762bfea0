/*
 * Request body pairing Autenticacao with discipline, IdTurmaDisc and IdPerlet identifiers. All are
 * sent as strings, and any left unset serialize as null.
 */
using IntegracaoServicoRESTPortable.Helpers;

namespace PortalProject.Appli.ServiceRequest
{
    public class AulaRequest
    {
        public Autenticacao autenticacao { get; set; }

        public string CodigoDisciplina { get; set; }

        public string IdTurmaDisc { get; set; }

        public string IdPerlet { get; set; }
    }
}
