/*
 * Declares a type with no members, so its instances carry no data.
 */
namespace PortalProject.Appli.ViewModel
{
    public class MPlanoDeEnsino
    {

    }
}
