/*
 * Request body combining Autenticacao with period, course and discipline codes. IdPerlet is an
 * integer here, while AulaRequest sends it as a string.
 */
using IntegracaoServicoRESTPortable.Helpers;

namespace PortalProject.Appli.ServiceRequest
{
    public class DisciplinaRequest
    {
        public Autenticacao autenticacao { get; set; }

        public int IdPerlet { get; set; }
        public string CodigoPeriodoLetivo { get; set; }

        public string CodigoCurso { get; set; }
        public string CodigoDisciplina { get; set; }

    }
}
