/*
 * A sector with its numeric identifier and name.
 */
namespace PortalProject.Appli.ViewModel
{
    public class SSetor
    {
        public int IdSetor { get; set; }
        public string Nome { get; set; }
    }
}
