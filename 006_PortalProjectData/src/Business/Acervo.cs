using SQLite;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// A library title the student saved from a search.
    /// </summary>
    public class Acervo
    {
        [PrimaryKey]
        public string Cod_acervo { get; set; }
        public string Referencia { get; set; }
        public string Desc_tipo_obra { get; set; }
        public string Classificacao { get; set; }
        public string Tot_exemplares { get; set; }
        public string Total_titulos { get; set; }
    }
}
