/*
 * Loads the evaluation result types into the picker when the page is created, keeps the id of the
 * type the user picks, and on save sends a finalize request for the given solicitation with that
 * id and the typed comment. ListaAvaliacao holds the types in the same order as the picker items,
 * so a picker index selects the matching type. Both network steps first check connectivity, then
 * hide the content and save button and show the spinner while the call runs off the UI thread, and
 * restore them afterwards.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.UniSolicitacaoPaginas
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UniSolicitacaoFinalizarPage : ContentPage
    {
        private bool minhaConexao;
        private ISolicitacaoApplication solicitacaoApplication;
        /// <summary>
        /// Stays 0 until the user picks a type, which is how OnClickAvaliar tells that nothing was
        /// chosen.
        /// </summary>
        private int idTipoResultadoAvaliacao;
        /// <summary>
        /// Null until the types load; afterwards it has one entry per picker item at the same
        /// position.
        /// </summary>
        public List<STipoResultadoAvaliacao> ListaAvaliacao { get; private set; }
        SSolicitacao solicitacao;

        public UniSolicitacaoFinalizarPage(SSolicitacao solicitacao)
        {
            InitializeComponent();

            this.solicitacao = solicitacao;

            // Started without awaiting because constructors can't await, so the page appears
            // before the types arrive and the spinner covers the wait.
            SincronizarAvaliacoes();
        }

        private async void SincronizarAvaliacoes()
        {
            minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
            if (minhaConexao == true)
            {
                //liga o indicdor de carregamento
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                //desliga conteulo do xaml
                slConteudo.IsVisible = false;

                //desliga o botao salvar
                btnSalvar.IsVisible = false;

                solicitacaoApplication = FactoryApplication.GetInstance().getSolicitacaoApplication();
                // The service call runs on a thread pool thread; execution comes back after the
                // await to update the controls.
                var retorno = await Task<PortalProject.Appli.ServiceResponse.TipoResultadoAvResponse>.Run(() => solicitacaoApplication.BuscarTiposResultadoAv());

                //desliga o indicaor de carregamento
                slConteudo.IsVisible = true;
                btnSalvar.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // An empty Mensagem is treated as success, and any text in it is an error to show
                // instead of filling the picker.
                if (String.IsNullOrEmpty(retorno.Mensagem))
                {
                    ListarTiposResultadoAv(retorno);
                }
                else
                {
                    await DisplayAlert("Alerta", retorno.Mensagem, "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet", "OK");
            }
        }

        private void ListarTiposResultadoAv(Appli.ServiceResponse.TipoResultadoAvResponse retorno)
        {
            // Both the list and the picker items are cleared before filling, so a reload keeps
            // them the same length and in the same order.
            ListaAvaliacao = new List<STipoResultadoAvaliacao>();
            pkAvaliacao.Items.Clear();
            foreach (var tipoResultado in retorno.TiposResultadoAvaliacao)
            {
                pkAvaliacao.Items.Add(tipoResultado.Descricao);
                ListaAvaliacao.Add(tipoResultado);
            }
        }
        void OnSelectAvaliacao(object sender, EventArgs args)
        {
          // SelectedIndex is used directly as the list index, which relies on the two being filled
          // together in ListarTiposResultadoAv.
          STipoResultadoAvaliacao typeResultado = ListaAvaliacao[pkAvaliacao.SelectedIndex];
            idTipoResultadoAvaliacao = typeResultado.IdTipoResultadoAvaliacao;
        }
       

        async void OnClickAvaliar(object sender, EventArgs args)
        {
            // Both 0 (the default before any choice) and -1 mean no type is selected, so the
            // request is never sent without one.
            if (idTipoResultadoAvaliacao == 0 || idTipoResultadoAvaliacao == -1)
            {
                await DisplayAlert("Atenção", "Selecione um tipo de avaliação.", "OK");
                return;
            }

            if (String.IsNullOrEmpty(edtComentario.Text))
            {
                // A null comment becomes an empty string, so the request carries "" rather than
                // null.
                edtComentario.Text = "";
            }

            FinalizarAvaliacao();

        }

        private async void FinalizarAvaliacao()
        {
            minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
            if (minhaConexao == true)
            {
                //liga o indicdor de carregamento
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                //desliga conteulo do xaml
                slConteudo.IsVisible = false;

                //desliga o botao salvar
                btnSalvar.IsVisible = false;

                var usuarioAplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // Takes the first locally stored user; if the store is empty, First throws.
                Usuario myUser = usuarioAplication.GetAll().ToList().First();

                SolicitacaoFinalizarRequest solicitacaoFinalizarRequest = new SolicitacaoFinalizarRequest();
                solicitacaoFinalizarRequest.Comentario = edtComentario.Text;                
                solicitacaoFinalizarRequest.IdSolicitacao = solicitacao.IdSolicitacao;
                // For example, if the user picked the second picker item, this is the
                // IdTipoResultadoAvaliacao of ListaAvaliacao[1].
                solicitacaoFinalizarRequest.IdTipoResultadoAvaliacao = idTipoResultadoAvaliacao;

                solicitacaoApplication = FactoryApplication.GetInstance().getSolicitacaoApplication();
                var retorno = await Task<PortalProject.Appli.ServiceResponse.MensagemResponse>.Run(() => solicitacaoApplication.FinalizarSolicitacao(solicitacaoFinalizarRequest));

                //desliga o indicaor de carregamento
                slConteudo.IsVisible = true;
                btnSalvar.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // Only the exact text "Sucesso" counts as success; any other message, including
                // differently cased text, goes to the else branch and is shown as returned.
                if (retorno.Mensagem.Equals("Sucesso"))
                {
                    // The success message is shown while the page is still on the stack, then the
                    // page is popped.
                    await DisplayAlert("Alerta", "Solicitação finalizada com sucesso.", "OK");
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Alerta", retorno.Mensagem, "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet", "OK");
            }
        }
    }
}
