/*
 * Request body sending one MArquivo together with the user id and the PeriodoLetivo and
 * CodigoCurso strings.
 */
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceRequest
{
    public class ComentarioAnexoRequest
    {
        public MArquivo Arquivo { get; set; } 

        public int IdUsuario { get; set; }

        public string PeriodoLetivo { get; set; }

        public string CodigoCurso { get; set; }
    }
}
