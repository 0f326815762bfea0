namespace PortalProject.Data.Business
{
    /// <summary>
    /// An activity as the online service lists it, with its discipline's name.
    /// </summary>
    public class DisciplinaAtividade : Atividade
    {
        public string NomeDisciplina { get; set; }
    }
}
