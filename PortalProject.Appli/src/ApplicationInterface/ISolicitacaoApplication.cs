/*
 * Declares fetches for atendimentos, setores, solicitacoes and two type lists, of which only
 * BuscarSetores and BuscarTiposResultadoAv take no parameters. Three calls, RetornarSolicitacao,
 * RegistrarSolicitacao and FinalizarSolicitacao, each take their own request type and return a
 * MensagemResponse.
 */
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface ISolicitacaoApplication
    {
        AtendimentoResponse BuscarAtendimentos(AtendimentoRequest atendimentoRequest);

        SetorResponse BuscarSetores();

        SolicitacaoResponse BuscarSolicitacoes(SolicitacaoRequest solicitacaoRequest);

        TipoResultadoAvResponse BuscarTiposResultadoAv();

        TipoSolicitacaoResponse BuscarTiposSolicitacao(TipoSolicitacaoRequest tipoSolicitacaoRequest);

        MensagemResponse RetornarSolicitacao(SolicitacaoRetornarRequest solicitacaoRetornarRequest);

        MensagemResponse RegistrarSolicitacao(SolicitacaoRegistroRequest solicitacaoRegistroRequest);

        MensagemResponse FinalizarSolicitacao(SolicitacaoFinalizarRequest solicitacaoFinalizarRequest);
    }
}
