/*
 * Pairs a file's raw bytes with its file name, with no checks on either.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class MArquivo
    {
        public Byte[] ArquivoBytes { get; set; }
        public String NomeArquivo { get; set; }
    }
}
