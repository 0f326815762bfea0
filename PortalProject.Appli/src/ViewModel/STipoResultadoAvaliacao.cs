/*
 * An evaluation result type with int id and description; SMFechamento stores this id as a byte.
 */
namespace PortalProject.Appli.ViewModel
{
    public class STipoResultadoAvaliacao
    {
        public int IdTipoResultadoAvaliacao { get; set; }
        public string Descricao { get; set; }
    }
}
