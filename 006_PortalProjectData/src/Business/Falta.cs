using System;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// An absence as the online attendance detail lists it; CodigoAula is 0 when the lesson is not
    /// in the teaching plan.
    /// </summary>
    public class Falta
    {
        public int CodigoAula { get; set; }
        public string TituloAula { get; set; }
        public DateTime DataAula { get; set; }
        public int Frequencia { get; set; }
    }
}
