/*
 * Plain settable property bag with no logic; AutenticarUsuarioRetorno embeds one, and several of
 * its identifier fields repeat there.
 */
namespace IntegracaoServicoRESTPortable.Helpers
{
    public class Usuario
    {
        public int ID_Usuario { get; set; }
        public string IdeUsuario { get; set; }
        public string NumRegistroRM { get; set; }
        public string NomeUsuario { get; set; }
        public int AlterarSenha { get; set; }
        public int IDSituacaoUsuario { get; set; }
        public bool MenuHorizontal { get; set; }
    }
}
