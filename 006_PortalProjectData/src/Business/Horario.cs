namespace PortalProject.Data.Business
{
    /// <summary>
    /// A class in the weekly timetable; NumeroDiaDaSemana orders the days.
    /// </summary>
    public class Horario
    {
        public int CodigoHorario { get; set; }
        public int CodigoCursoPeriodo { get; set; }
        public int NumeroDiaDaSemana { get; set; }
        public string DescricaoDiaSemana { get; set; }
        public string HoraInicio { get; set; }
        public string HoraFim { get; set; }
        public string NomeDisciplina { get; set; }
    }
}
