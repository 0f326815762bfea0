/*
 * Holds a service request as typed values: short codes for type, priority and situation, nullable
 * fields for optional sector, deadline, person and classification, and the request time as a
 * DateTime.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class SMSolicitacao
    {
        public int IdSolicitacao { get; set; }
        public short IdTipoSolicitacao { get; set; }
        public short? IdSetorSolicitante { get; set; }
        public int IdUsuarioSolicitante { get; set; }
        public short IdPrioridade { get; set; }
        public string DescricaoSolicitacao { get; set; }
        public string DescricaoConsequencia { get; set; }
        public short IdSituacao { get; set; }
        public DateTime DataSolicitacao { get; set; }
        public DateTime? DataLimiteSolucao { get; set; }
        public int IdUsuarioRegistro { get; set; }
        public string TelefoneRetorno { get; set; }
        public string emailComplementar { get; set; }
        public int? IdPessoa { get; set; }
        public string EmailOrigem { get; set; }
        public short? IdClassificacaoAtendimentoSetor { get; set; }
        /// <summary>
        /// Holds the type object alongside IdTipoSolicitacao; nothing here keeps the two in step.
        /// </summary>
        public STipoSolicitacao TipoSolicitacao { get; set; }
    }
}
