using PortalProject.Appli.Helpers;
using PortalProject.Droid.Helpers;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(SaveFile))]
namespace PortalProject.Droid.Helpers
{
    /// <summary>
    /// Writes a file into the device's downloads folder, opens it and answers its path.
    /// </summary>
    public class SaveFile : ISaveFile
    {
        public string SaveFiles(string filename, byte[] bytes)
        {
            var pasta = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            var caminho = Path.Combine(pasta, filename);
            File.WriteAllBytes(caminho, bytes);
            Xamarin.Forms.Device.OpenUri(new System.Uri(caminho));
            return caminho;
        }
    }
}
