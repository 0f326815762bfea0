/*
 * Request body holding only an integer IdSetor, which is sent as 0 when unset.
 */
namespace PortalProject.Appli.ServiceRequest
{
    public class TipoSolicitacaoRequest
    {
        public int IdSetor { get; set; }
    }
}
