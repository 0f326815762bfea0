/*
 * Holds everything needed to print one bank payment slip: issuer and payer details, bank account
 * data, amounts, barcode and line text, dates, course and period, and up to four instruction
 * lines. Amounts are Double values, while dates and most codes are strings. The class only stores
 * values; it formats nothing and computes nothing.
 */
using System;
using Newtonsoft.Json;

namespace PortalProject.Appli.ViewModel
{
    public class MBoleto
    {
        public String DataDeEmissao { get; set; }
        public String NumeroDoDocumento { get; set; }
        public String NomeDoCedente { get; set; }
        public String EnderecoDoCedente { get; set; }
        public String NumeroDoEnderecoDoCedente { get; set; }
        public String BairroDoCedente { get; set; }
        public String CidadeDoCedente { get; set; }
        public String EstadoDoCedente { get; set; }
        public String ComplementoDoCedente { get; set; }
        public String CNPJDoCedente { get; set; }
        public String CEPDoCedente { get; set; }
        public String NumeroDaAgencia { get; set; }
        public String CodigoDoCedente { get; set; }
        public String NumeroDoBanco { get; set; }
        public String NumeroDaConta { get; set; }
        public String DigitoDaConta { get; set; }
        public String Carteira { get; set; }
        /// <summary>
        /// Amounts are binary floating point, so sums can carry small rounding, as 0.1 + 0.2 gives
        /// 0.30000000000000004 in Double.
        /// </summary>
        public Double ValorOriginal { get; set; }
        public Double ValorDesconto { get; set; }
        public Double ValorOutrasDeducoes { get; set; }
        public Double ValorMulta { get; set; }
        public Double ValorOutrosAcrescimos { get; set; }
        /// <summary>
        /// Barcode and IPTE are stored as given; nothing here builds or checks them from the bank,
        /// agreement or amount fields.
        /// </summary>
        public String CodigoDeBarra { get; set; }
        public String IPTE { get; set; }
        public String NossoNumero { get; set; }
        public String NomeDoSacado { get; set; }
        public String BairroDoSacado { get; set; }
        public String EnderecoDoSacado { get; set; }
        public String NumeroDoSacado { get; set; }
        public String ComplementoDoSacado { get; set; }
        public String CidadeDoSacado { get; set; }
        public String CEPDoSacado { get; set; }
        public String UFDoSacado { get; set; }
        public String CPFDoSacado { get; set; }
        public String MatriculaDoSacado { get; set; }
        public String NomeDoCurso { get; set; }
        public String PeriodoLetivo { get; set; }
        public String NomeDoAluno { get; set; }
        public String TipoDoAtendimento { get; set; }
        /// <summary>
        /// The due date is a string like DataDeEmissao, so comparing two due dates needs parsing
        /// first.
        /// </summary>
        public String DataDeVencimento { get; set; }
        public String ObservacaoDoAtendimento { get; set; }
        public String LocalDePagamento { get; set; }
        public String NumeroDoBancoDV { get; set; }
        public String Instrucoes1 { get; set; }
        public String Instrucoes2 { get; set; }
        public String Instrucoes3 { get; set; }
        public String Instrucoes4 { get; set; }
        public Int32 Identificador { get; set; }
        /// <summary>
        /// Only a flag; no check-digit calculation happens in this class.
        /// </summary>
        public Boolean CalcularDvNossoNumero { get; set; }
        public String EspecieDocumento { get; set; }
        public string Especie { get; set; }
        public String BoletoLocal { get; set; }
        public String CedenteCompleto { get; set; }

        public string Atualizar { get; set; }
    }
}
