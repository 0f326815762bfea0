/*
 * Maps an Autenticacao to a BoletoLancamentoResponse and a FinanceiroRequest to a BoletoResponse.
 */
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IBoletoApplication
    {
        BoletoLancamentoResponse BuscarBoletos(Autenticacao autenticacao);

        BoletoResponse BaixarBoleto(FinanceiroRequest financeiroRequest);
    }
}
