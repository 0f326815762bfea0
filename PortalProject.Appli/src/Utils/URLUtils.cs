namespace PortalProject.Appli.Utils
{
    /// <summary>
    /// Base addresses of the web services. Each request appends its method name directly, so every
    /// address keeps its trailing slash. UrlServidor, the host part of the three services, can be
    /// changed at runtime.
    /// </summary>
    public class URLUtils
    {
        public static string UrlServidor { get; set; } = "https://ws.portal.example/";

        public static string UrlServicoAutenticacao
        {
            get { return UrlServidor + "servicosegurancaexterno/"; }
        }
        public static string UrlServicoPortalAluno
        {
            get { return UrlServidor + "PortalAlunoService/"; }
        }
        public static string UrlServicoUniSolicitacao
        {
            get { return UrlServidor + "UniSolicitacaoService/"; }
        }
        public static string UrlImagemAluno
        {
            get { return "https://alunos.portal.example/PortalAluno/Image/Images/"; }
        }

    }
}
