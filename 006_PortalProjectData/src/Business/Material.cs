using SQLite;
using System.Collections.Generic;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// A lesson's material. TipoMaterial 6 is a video; UrlReduzido is the file's id on the drive.
    /// </summary>
    public class Material
    {
        public int CodigoMaterial { get; set; }
        public int CodigoAula { get; set; }
        public string NomeMaterial { get; set; }
        public int TipoMaterial { get; set; }
        public string UrlReduzido { get; set; }
        public string Icon { get; set; }

        [Ignore]
        public List<Anotacao> Anotacoes { get; set; }
    }
}
