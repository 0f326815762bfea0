using SQLite;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// The signed-in student, kept locally after the sign-in; ID_Usuario identifies the row.
    /// </summary>
    public class Usuario
    {
        [PrimaryKey]
        public int ID_Usuario { get; set; }
        public string IdeUsuario { get; set; }
        public string NumRegistroRM { get; set; }
        public string NomeUsuario { get; set; }
        public int AlterarSenha { get; set; }
        public int IDSituacaoUsuario { get; set; }
        public bool MenuHorizontal { get; set; }
    }
}
