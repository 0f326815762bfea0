/*
 * Describes one student activity with its dates, status and colour values for display, and string
 * indicators for participation and activity kind.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class MAtividade
    {
        public int CodigoAtividade { get; set; }
        public string DescricaoAtividade { get; set; }
        public string NomeAtividade { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }
        /// <summary>
        /// HoraFim is a DateTime separate from DataFim; when left unset, either one holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime HoraFim { get; set; }
        public string IndicadorParticipacao { get; set; }
        public string SituacaoAtividade { get; set; }
        public string CorSituacaoAtividade { get; set; }
        public string CorIndicadorParticipacao { get; set; }
        public string NomeDisciplina { get; set; }
        public string InformacoesComplementares { get; set; }
        /// <summary>
        /// Hours are kept as a string, so they must be parsed before any arithmetic.
        /// </summary>
        public string QuantidadeHorasAtividade { get; set; }
        public string IndicadorAPS { get; set; }
        public string IndicadorAtividadePI { get; set; }
        public string IndicadorAtividadeSabado { get; set; }
        public string ObrigatorioAnexar { get; set; }
    }
}
