/*
 * Reply with a file name, a message and the PlanoImprimir bytes. It has no constructor, so any
 * field the JSON omits stays null.
 */
using PortalProject.Data.Business;

namespace PortalProject.Appli.ServiceResponse
{
	public class PlanoDeEnsinoResponse
	{
        public string NomeDoArquivo { get; set; }

        public string Mensagem { get; set; }

        public byte[] PlanoImprimir { get; set; }
    }
}
