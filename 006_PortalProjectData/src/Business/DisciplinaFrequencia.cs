namespace PortalProject.Data.Business
{
    /// <summary>
    /// A discipline's attendance as the online service lists it; the page fills the percentage and
    /// its colour.
    /// </summary>
    public class DisciplinaFrequencia
    {
        public string IdTurmaDisc { get; set; }
        public string NomeDisciplina { get; set; }
        public int QuantidadeAulas { get; set; }
        public int Falta { get; set; }
        public string FrequenciaDisciplina { get; set; }
        public string CorFrequencia { get; set; }
    }
}
