using System;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// A lesson as the online lesson plan lists it.
    /// </summary>
    public class AulaS
    {
        public int CodigoAula { get; set; }
        public string TituloDaAula { get; set; }
        public DateTime DataAula { get; set; }
        public string IndicadorAcesso { get; set; }
        public string IdPerlet { get; set; }
    }
}
