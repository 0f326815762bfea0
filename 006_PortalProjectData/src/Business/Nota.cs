namespace PortalProject.Data.Business
{
    /// <summary>
    /// A grade. The service sends the values as pt-BR text; the offline sync stores them as
    /// decimals in ValorAlunoD and ValorAvaliacaoD.
    /// </summary>
    public class Nota
    {
        public int CodigoNota { get; set; }
        public string CodigoDisciplina { get; set; }
        public string DescricaoAvaliacao { get; set; }
        public string ValorAluno { get; set; }
        public string ValorAvaliacao { get; set; }
        public decimal ValorAlunoD { get; set; }
        public decimal ValorAvaliacaoD { get; set; }
    }
}
