/*
 * Request body for an annotation call. The constructor fills every field, so a new instance
 * serializes with empty strings and zeros instead of nulls.
 */
namespace PortalProject.Appli.ServiceRequest
{
    public class AnotacaoRequest
    {
        public Autenticacao autenticacao { get; set; }
        public int IdMaterial { get; set; }
        public string Descricao { get; set; }
        public int CodigoAnotacao { get; set; }

        public AnotacaoRequest()
        {
            autenticacao = new Autenticacao();
            IdMaterial = 0;
            Descricao = "";
            CodigoAnotacao = 0;
        }

    }
}
