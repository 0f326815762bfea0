using System;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// Attendance of one lesson: CodigoAulaFrequencia is the lesson's code, Frequencia the
    /// absences out of QuantidadeAulas classes.
    /// </summary>
    public class AulaFrequencia
    {
        public int CodigoAulaFrequencia { get; set; }
        public string CodigoDisciplina { get; set; }
        public string TituloAula { get; set; }
        public DateTime DataAula { get; set; }
        public int QuantidadeAulas { get; set; }
        public int Frequencia { get; set; }
    }
}
