using SQLite;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// The student's note on a material.
    /// </summary>
    public class Anotacao
    {
        [PrimaryKey]
        public int CodigoAnotacao { get; set; }
        public int CodigoMaterial { get; set; }
        public string Descricao { get; set; }
    }
}
