/*
 * Reply with MBoleto records, a file name, the BoletosImprimir bytes and a message. The
 * constructor sets all of them except BoletosImprimir, which stays null unless the JSON supplies
 * it.
 */
using System.Collections.Generic;
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceResponse
{
    public class BoletoResponse
    {
        public List<MBoleto> Boletos { get; set; }
        public string NomeDoArquivo { get; set; }
        public byte[] BoletosImprimir { get; set; }
        public string Mensagem { get; set; }

        public BoletoResponse()
        {
            Boletos = new List<MBoleto>();
            Mensagem = "";
            NomeDoArquivo = "";
        }
    }
}
