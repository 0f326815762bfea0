namespace PortalProject.Appli.Utils
{
    /// <summary>
    /// Base addresses of the web services. Each request appends its method name directly, so every
    /// address keeps its trailing slash.
    /// </summary>
    public class URLUtils
    {
        public static string UrlServicoAutenticacao
        {
            get { return "https://ws.portal.example/servicosegurancaexterno/"; }
        }
        public static string UrlServicoPortalAluno
        {
            get { return "https://ws.portal.example/PortalAlunoService/"; }
        }
        public static string UrlServicoUniSolicitacao
        {
            get { return "https://ws.portal.example/UniSolicitacaoService/"; }
        }
        public static string UrlImagemAluno
        {
            get { return "https://alunos.portal.example/PortalAluno/Image/Images/"; }
        }

    }
}
