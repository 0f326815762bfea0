/*
 * Summary of a request for listing, with start date, evaluation and attachment indicator as
 * strings.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class SSolicitacao
    {
        public int IdSolicitacao { get; set; }
        public string Assunto { get; set; }
        public string Descricao { get; set; }
        public String DataInicio { get; set; }
        public string Avaliacao { get; set; }
        public string IndicadorAnexo { get; set; }
    }
}
