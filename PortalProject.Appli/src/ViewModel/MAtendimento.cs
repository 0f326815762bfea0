/*
 * Describes one service-request handling step, with dates, sector, user and situation shown as
 * strings beside their numeric identifiers.
 */
using System;

namespace PortalProject.Appli.ViewModel
{
    public class MAtendimento
    {
        public int idAtendimento { get; set; }
        /// <summary>
        /// Dates here are strings; SMAtendimento holds the same dates as DateTime values.
        /// </summary>
        public string dataInicioAtendimento { get; set; }
        public string dataFimAtendimento { get; set; }
        public string dataGeracaoAtendimento { get; set; }
        public string situacaoAtendimento { get; set; }
        public string setorAtendimento { get; set; }
        public string usuarioAtendimento { get; set; }
        public string descricaoAtendimento { get; set; }
        public int idSolicitacao { get; set; }
        /// <summary>
        /// A plain int, so an absent parent can only appear as zero, whereas SMAtendimento declares
        /// IdAtendimentoPai as int?.
        /// </summary>
        public int idAtendimentoPai { get; set; }
        public int idSetorAtendimento { get; set; }
        public int idUsuarioAtendimento { get; set; }
        public int idSituacao { get; set; }
        public string descricaoRestritaAoSetor { get; set; }
        public String palavrasChavesPesquisa { get; set; }
        public string descricaoSituacaoAtendimentoPersonalizado { get; set; }
        public int idSituacaoAtendimentoPersonalizado { get; set; }
    }
}
