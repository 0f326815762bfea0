/*
 * Holds a course name with the code and description of its academic period.
 */
namespace PortalProject.Appli.ViewModel
{
    public class MCurso
    {
        public string NomeCurso { get; set; }
        public string CodigoPeriodoLetivo { get; set;}
        public string DescricaoPeriodoLetivo { get; set; }
    }
}
