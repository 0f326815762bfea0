/*
 * One notification: numeric code, send time, title, message, and URLs for redirect and image.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class MNotificacao
    {
        public Int32 CodigoNotificacao { get; set; }
        public DateTime DataEnvio { get; set; }
        public String Titulo { get; set; }
        public String Mensagem { get; set; }
        public String UrlRedirect { get; set; }
        public String UrlImagem { get; set; }
    }
}
