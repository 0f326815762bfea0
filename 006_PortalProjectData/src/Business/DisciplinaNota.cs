namespace PortalProject.Data.Business
{
    /// <summary>
    /// A discipline's grade totals as the online service lists them, as pt-BR text.
    /// </summary>
    public class DisciplinaNota
    {
        public string IdTurmaDisc { get; set; }
        public string NomeDisciplina { get; set; }
        public string TotalObtido { get; set; }
        public string TotalDistribuido { get; set; }
    }
}
