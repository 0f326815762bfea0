/*
 * One reply in a request's history: responder, end date and situation as strings, plus reply and
 * situation indicators.
 */
namespace PortalProject.Appli.ViewModel
{
    public class SAtendimento
    {
        public int IdAtendimento { get; set; }
        public string Responsavel { get; set; }
        public string DataFim { get; set; }
        public string Resposta { get; set; }
        public string Situacao { get; set; }
        public string IndicadorResposta { get; set; }
        public string IndicadorSituacao { get; set; }

    }
}
