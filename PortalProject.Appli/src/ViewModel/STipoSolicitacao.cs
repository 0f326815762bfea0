/*
 * A request type with its id and description, as held by SMSolicitacao.
 */
namespace PortalProject.Appli.ViewModel
{
    public class STipoSolicitacao
    {
        public int IdTipoSolicitacao { get; set; }
        public string Descricao { get; set; }
    }

}
