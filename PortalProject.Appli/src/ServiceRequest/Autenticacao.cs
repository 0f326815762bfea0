/*
 * Identification block nested in many request bodies. Its constructor sets every field to an empty
 * string, so unset fields serialize as "" rather than null.
 */
namespace PortalProject.Appli.ServiceRequest
{
    public class Autenticacao
    {
        public string NumRegistroRM { get; set; }

        public string PeriodoLetivo { get; set; }

        public string CodigoCurso { get; set; }

        public string IdeUsuario { get; set; }

        public string ID_Usuario { get; set; }

        public Autenticacao()
        {
            NumRegistroRM = "";
            PeriodoLetivo = "";
            CodigoCurso = "";
            IdeUsuario = "";
            ID_Usuario = "";
        }
    }
}
