/*
 * Request body whose fields, IdPlanoDeAula and RA among them, are all strings and serialize as
 * null when left unset.
 */
namespace PortalProject.Appli.ServiceRequest
{
    public class ControleAcessoAulaRequest
    {
        public string IdPlanoDeAula { get; set; }

        public string RA { get; set; }

        public string CodigoPeriodoLetivo { get; set; }

        public string CodigoCurso { get; set; }

        public string IdPerlet { get; set; }
    }
}
