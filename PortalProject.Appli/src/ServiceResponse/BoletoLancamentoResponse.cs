/*
 * Reply listing MBoletoLancamento records with a message. Both start empty, so a reply lacking
 * them still gives an empty list and empty text.
 */
using System.Collections.Generic;
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceResponse
{
	public class BoletoLancamentoResponse
	{
        public List<MBoletoLancamento> Boletos { get; set; }
        public string Mensagem { get; set; }

        public BoletoLancamentoResponse()
        {
            Boletos = new List<MBoletoLancamento>();
            Mensagem = "";
        }
    }
}
