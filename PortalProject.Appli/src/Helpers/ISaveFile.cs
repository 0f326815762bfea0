/*
 * Declares saving a byte array under a file name and returning a string.
 */
namespace PortalProject.Appli.Helpers
{
    public interface ISaveFile
    {
        string SaveFiles(string filename, byte[] bytes);
    }
}
