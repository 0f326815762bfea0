/*
 * Holds a user's identifiers, name and an admin-group flag; the two-argument constructor sets only
 * ID_Usuario and NomeUsuario, leaving the other strings null and GrupoAdmin false.
 */
namespace PortalProject.Appli.ViewModel
{
    public class MAluno
    {

        public string ID_Usuario { get; set; }
        public string IdeUsuario { get; set; }
        public string RA { get; set; }
        public string NomeUsuario { get; set; }

        public bool GrupoAdmin { get; set; }

        public MAluno()
        {
        }

        public MAluno(string ID_Usuario, string NomeUsuario)
        {
            this.ID_Usuario = ID_Usuario;
            this.NomeUsuario = NomeUsuario;
        }
    }
}
