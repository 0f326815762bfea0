/*
 * Lists the current user's requests that match situation code 4 and reloads them each time the
 * page appears. On appearing, it checks connectivity and fetches the requests for the first stored
 * user on a background task. It then strips HTML from each description and upper-cases each
 * subject before binding the list, showing a label when nothing comes back and an alert when the
 * service returns a message. Tap handlers read the request from the gesture parameter or the
 * tapped row, then show its description or push a detail, return or finalize page.
 */
using PortalProject.Appli.Factory;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;

namespace PortalProject.Paginas.UniSolicitacaoPaginas.UniSolicitacaoTabbedChild
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FechadaPage : ContentPage
    {
        /// <summary>
        /// Connectivity as read at the start of the last load; only CarregarLista uses it.
        /// </summary>
        bool minhaConexao;
        private ISolicitacaoApplication solicitacaoApplication;
        private IUsuarioApplication usuarioApplication;

        public FechadaPage()
        {
            InitializeComponent();
            DesabilitarSelecao();
        }

        private void DesabilitarSelecao()
        {
            // Resetting SelectedItem inside its own handler keeps rows from staying highlighted,
            // leaving taps to the ItemTapped and gesture handlers.
            lista_solicitacao_2.ItemSelected += (sender, e) =>
            {
                (sender as ListView).SelectedItem = null;
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so coming back from a pushed page reloads the list.
            CarregarLista();
        }

        private async void OnDetalharClick(object sender, EventArgs args)
        {
            // Relies on a tap gesture whose parameter is bound to an SSolicitacao; any other
            // argument or parameter type throws InvalidCastException.
            var tapped = (TappedEventArgs)args;
            var solicitacao = (SSolicitacao)tapped.Parameter;


            await DisplayAlert("Solicitação", solicitacao.Descricao, "OK");
        }

        private async void OnRetornarClick(object sender, EventArgs args)
        {
            var tapped = (TappedEventArgs)args;
            var solicitacao = (SSolicitacao)tapped.Parameter;


            await Navigation.PushAsync(new UniSolicitacaoRetornarPage(solicitacao));
        }

        private async void OnFinalizarClick(object sender, EventArgs args)
        {
            var tapped = (TappedEventArgs)args;
            var solicitacao = (SSolicitacao)tapped.Parameter;

            await Navigation.PushAsync(new UniSolicitacaoFinalizarPage(solicitacao));
        }

        private async void CarregarLista()
        {
            minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            {

                // Clears the old items and shows the spinner before the fetch, so stale rows are
                // not visible during the load.
                lista_solicitacao_2.ItemsSource = null;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                lista_solicitacao_2.IsVisible = false;

                solicitacaoApplication = FactoryApplication.GetInstance().getSolicitacaoApplication();
                SolicitacaoRequest solicitacaoRequest = new SolicitacaoRequest();
                usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // Needs at least one stored user, since First throws InvalidOperationException on
                // an empty sequence.
                Usuario myUser = usuarioApplication.GetAll().ToList().First();
                solicitacaoRequest.IdUsuarioSolicitante = myUser.ID_Usuario;
                solicitacaoRequest.IndicadorSituacao = 4;

                // Task.Run keeps the synchronous lookup off the UI thread, and the await resumes
                // on the UI thread, where the spinner is hidden.
                var retorno = await Task.Run(() => solicitacaoApplication.BuscarSolicitacoes(solicitacaoRequest));
                lista_solicitacao_2.IsVisible = true;
                myIndicator.IsVisible = false;
                 myIndicator.IsRunning = false;

                // A non-empty Mensagem is treated as an error, so the list is left empty and only
                // the alert is shown.
                if (String.IsNullOrEmpty(retorno.Mensagem))
                {

                    if (!retorno.Solicitacoes.Count().Equals(0))
                    {
                        foreach (var solicitacao in retorno.Solicitacoes)
                        {
                            // Descriptions are cleaned in place on the returned objects, so the
                            // detail alert and pushed pages receive the stripped text.
                            solicitacao.Descricao = RemoverHTML(solicitacao.Descricao);
                            solicitacao.Assunto = solicitacao.Assunto.ToUpper();
                        }
                        lbSolicitacao.IsVisible = false;
                        lista_solicitacao_2.ItemsSource = retorno.Solicitacoes;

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
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");
            }
        }

        private string RemoverHTML(string resposta)
        {
            // Drops tags, including one left unclosed at the end of the text, plus a few named
            // entities; remaining entities are decoded afterwards, so "&lt;b&gt;" becomes the
            // literal "<b>" rather than being stripped.
            string resultado = Regex.Replace(resposta, "<[^>]*(>|$)|&nbsp;|&zwnj;|&raquo;|&laquo;",
                                string.Empty).Trim();

            return WebUtility.HtmlDecode(resultado);
        }

        async void OnClickSolicitacao(object sender, ItemTappedEventArgs args)
        {
            // The "as" cast yields null when the item is not an SSolicitacao, and the detail page
            // then receives null.
            var mySolicitacao = args.Item as SSolicitacao;
            await Navigation.PushAsync(new UniSolicitacaoDetalhePage(mySolicitacao));
        }
    }
}
