/*
 * Typed counterpart of MAtendimento: dates are DateTime, optional links such as parent, user and
 * custom situation are nullable, and Mensagem carries result text.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class SMAtendimento
    {
        public int IdAtendimento { get; set; }
        public int IdSolicitacao { get; set; }
        public DateTime? DataInicioAtendimento { get; set; }
        public DateTime? DataFimAtendimento { get; set; }
        public string DescricaoAtendimento { get; set; }
        /// <summary>
        /// Nullable, so a missing parent stays distinct from zero.
        /// </summary>
        public int? IdAtendimentoPai { get; set; }
        public short IdSetorAtendimento { get; set; }
        public int? IdUsuarioAtendimento { get; set; }
        /// <summary>
        /// Not nullable, so when left unset it holds DateTime.MinValue.
        /// </summary>
        public DateTime DataGeracaoAtendimento { get; set; }
        public short IdSituacao { get; set; }
        public string DescricaoRestritaAoSetor { get; set; }
        public string PalavrasChavesPesquisa { get; set; }
        public int? IdSituacaoAtendimentoPersonalizado { get; set; }
        public String Mensagem { get; set; }
    }
}
