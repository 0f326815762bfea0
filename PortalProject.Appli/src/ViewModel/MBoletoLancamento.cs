/*
 * Summarises one billing entry; its dates are DateTime, but the amounts are strings that must be
 * parsed before any arithmetic.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class MBoletoLancamento
    {
        public String Descricao { get; set; }
        public DateTime DataEmissao { get; set; }
        public DateTime DataVencimento { get; set; }
        public int Referencia { get; set; }
        public string Periodo { get; set; }
        public string ValorOriginal { get; set; }
        public string ValorDesconto { get; set; }
    }
}
