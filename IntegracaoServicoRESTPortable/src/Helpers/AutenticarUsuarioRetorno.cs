/*
 * Plain settable property bag with no logic, grouping identifiers, role flags, a nested Usuario
 * record and an outcome with its message.
 */
namespace IntegracaoServicoRESTPortable.Helpers
{
    public class AutenticarUsuarioRetorno
    {
        public int ID_Usuario { get; set; }
        public string IdeUsuario { get; set; }
        public string NumRegistroRM { get; set; }
        public bool ForcarTrocaSenha { get; set; }
        public int IdPapelAcessoSistema { get; set; }
        public string CodigoProfessor { get; set; }
        public string MatriculaAluno { get; set; }
        public bool LiberarSistemaSemPermissao { get; set; }
        public Usuario Usuario { get; set; }
        /// <summary>
        /// An unassigned instance reports Failure, since that member is the enum's zero value.
        /// </summary>
        public AcknowledgeType Acknowledge { get; set; }
        public string Mensagem { get; set; }
    }
}
