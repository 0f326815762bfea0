/*
 * Keeps the proxy address, the proxy credentials and the UsarProxy flag string as process-wide
 * static properties that any code can reassign.
 */
namespace PortalProject.Appli.Helpers
{
    public class DadosProxy
    {
        public static string URLProxy { get; set; } = "proxy.portal.example:3128";
        public static string UsuarioProxy { get; set; } = "proxyuser";
        public static string SenhaProxy { get; set; } = "<PROXY_PASSWORD>";
        public static string UsarProxy { get; set; } = "N";
    }
}
