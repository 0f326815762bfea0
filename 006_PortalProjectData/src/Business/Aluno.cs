namespace PortalProject.Data.Business
{
    /// <summary>
    /// A classmate kept as a contact.
    /// </summary>
    public class Aluno
    {
        public string NumRegistroRM { get; set; }
    }
}
