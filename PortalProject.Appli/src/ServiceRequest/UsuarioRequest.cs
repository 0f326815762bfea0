/*
 * Request body whose three byte[] fields are written by Json.NET as Base64 strings, alongside
 * codigoMobile and idSistema.
 */
namespace PortalProject.Appli.ServiceRequest
{
    public class UsuarioRequest
    {
        public byte[] ideUsuario { get; set; }

        public byte[] senhaUsuario { get; set; }

        public string codigoMobile { get; set; }

        public int idSistema { get; set; }

        public byte[] senhaUsuario2 { get; set; }
    }
}
