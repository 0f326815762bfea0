// Stand-in for Xam.Plugin.FilePicker (not served): only the members the app calls.
// There is no file chooser here: the launcher or a test puts the chosen file's path in
// CrossFilePicker.ArquivoEscolhido, and PickFile reads that file and clears the choice. With no
// file chosen, PickFile answers null, as a cancelled pick does.
using Plugin.FilePicker.Abstractions;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public byte[] DataArray { get; set; }
        public string FileName { get; set; }
    }

    public interface IFilePicker
    {
        Task<FileData> PickFile();
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new SeletorArquivo();

        public static string ArquivoEscolhido { get; set; }
    }

    class SeletorArquivo : IFilePicker
    {
        public Task<FileData> PickFile()
        {
            var caminho = CrossFilePicker.ArquivoEscolhido;
            CrossFilePicker.ArquivoEscolhido = null;
            if (caminho == null)
            {
                return Task.FromResult<FileData>(null);
            }
            return Task.FromResult(new FileData
            {
                DataArray = File.ReadAllBytes(caminho),
                FileName = Path.GetFileName(caminho)
            });
        }
    }
}
