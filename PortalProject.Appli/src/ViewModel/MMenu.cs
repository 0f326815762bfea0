/*
 * A menu entry made of an icon string and its display text.
 */
namespace PortalProject.Appli.ViewModel
{
    public class MMenu
    {
        public string Icon { get; set; }
        public string Text { get; set; }
    }
}
