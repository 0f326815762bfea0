/*
 * A teacher, tied to a discipline by CodigoDisciplina.
 */
namespace PortalProject.Data.Business
{
    public class Professor
    {
        public int IdProfessor { get; set; }
        public string NomeProfessor { get; set; }
        public string CodigoDisciplina { get; set; }
    }
}
