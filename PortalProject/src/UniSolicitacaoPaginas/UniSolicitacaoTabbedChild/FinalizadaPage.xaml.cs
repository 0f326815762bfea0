/*
 * Shows the signed-in user's finished requests in a list that reloads every time the page appears.
 * CarregarLista checks connectivity, takes the first stored user and queries requests with status
 * 5 on a background task while an activity indicator replaces the list. Each returned description
 * has its HTML stripped and each subject is upper-cased before binding. An empty result shows a
 * label instead, and a non-empty message from the service is shown as an alert. Tapping a row
 * opens its detail page, and row selection is cleared right away.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.UniSolicitacaoPaginas.UniSolicitacaoTabbedChild
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinalizadaPage : ContentPage
    {

        /// <summary>
        /// Connectivity result of the most recent load; it is only read inside CarregarLista.
        /// </summary>
        bool minhaConexao;

        ISolicitacaoApplication solicitacaoApplication;
        IUsuarioApplication usuarioApplication;

        public FinalizadaPage()
        {
            InitializeComponent();

            DesabilitarSelecao();
        }

        private void DesabilitarSelecao()
        {
            // Resetting SelectedItem as soon as a row is selected keeps any row from staying
            // highlighted.
            lista_solicitacao_3.ItemSelected += (sender, e) =>
            {
                var lista = (ListView)sender;
                lista.SelectedItem = null;
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Loading here rather than in the constructor means returning from the detail page
            // refetches the list.
            CarregarLista();
        }

        async void OnDetalharClick(object sender, EventArgs args)
        {
            // The casts assume the gesture's parameter is the row's SSolicitacao; any other type
            // throws InvalidCastException.
            var tapped = (TappedEventArgs)args;

            var solicitacao = (SSolicitacao)tapped.Parameter;

            await DisplayAlert("Solicitação", solicitacao.Descricao, "OK");
        }

        private async void CarregarLista()
        {

            minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected; //Verifica conexão

            if (minhaConexao == true)
            {

                //Manipulação de interface
                lista_solicitacao_3.ItemsSource = null;

                // The list is hidden and cleared while the indicator spins, so stale rows never
                // show during a reload.
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                lista_solicitacao_3.IsVisible = false;

                //Instacia Interface
                solicitacaoApplication = FactoryApplication.GetInstance().getSolicitacaoApplication();
                SolicitacaoRequest solicitacaoRequest = new SolicitacaoRequest();

                //Busca valores banco
                usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // First() throws InvalidOperationException when no user is stored; when several
                // exist, only the first one's requests are fetched.
                var myUser = usuarioApplication.GetAll().ToList().First();

                solicitacaoRequest.IdUsuarioSolicitante = myUser.ID_Usuario;
                solicitacaoRequest.IndicadorSituacao = 5; //Finalizada

                //Thred para BuscarSolicitacoes
                var retorno = await Task.Run(() => solicitacaoApplication.BuscarSolicitacoes(solicitacaoRequest));

                // The indicator is turned off before the result is inspected, so it stops on both
                // the error path and the success path.
                lista_solicitacao_3.IsVisible = true;

                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // An empty Mensagem means success; otherwise the list keeps the null ItemsSource
                // set above and only the alert appears.
                if (String.IsNullOrEmpty(retorno.Mensagem))
                {//valida se retornou erro

                    if (!retorno.Solicitacoes.Count().Equals(0))
                    {
                        foreach (var solicitacao in retorno.Solicitacoes)
                        {
                            // Items are changed in place, so the bound rows show the cleaned text.
                            solicitacao.Descricao = RemoverHTML(solicitacao.Descricao);
                            solicitacao.Assunto = solicitacao.Assunto.ToUpper();
                        }

                        lbSolicitacao.IsVisible = false;

                        lista_solicitacao_3.ItemsSource = retorno.Solicitacoes;
                    }
                    else
                    {
                        lbSolicitacao.IsVisible = true;
                    }
                }
                else
                {
                    await DisplayAlert("Alerta", retorno.Mensagem, "OK");
                }
            }
            else
            {//Nao tem conexão com a internet
                await DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");
            }
        }

        private string RemoverHTML(string resposta)
        {
            // Tags are stripped before decoding, so an encoded "&lt;b&gt;" survives as literal
            // text instead of being removed; an unclosed tag at the end is cut through end of
            // string.
            string semHTML = Regex.Replace(resposta, @"<[^>]*(>|$)|&nbsp;|&zwnj;|&raquo;|&laquo;", string.Empty).Trim();
            // Entities that remain, such as &amp;, are decoded only after trimming.
            return WebUtility.HtmlDecode(semHTML);
        }

        async void OnClickSolicitacao(object sender, ItemTappedEventArgs args)
        {
            // The as-cast gives null for any item that is not an SSolicitacao, and that null is
            // passed to the detail page as is.
            var mySolicitacao = args.Item as SSolicitacao;

            await Navigation.PushAsync(new UniSolicitacaoDetalhePage(mySolicitacao));
        }
    }
}
