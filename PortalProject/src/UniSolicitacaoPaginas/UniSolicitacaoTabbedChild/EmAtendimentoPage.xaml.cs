/*
 * Fills a Xamarin.Forms list with the first stored user's requests, filtered by situation
 * indicator 1, and reloads it each time the page appears. CarregarLista checks connectivity, shows
 * a spinner and fetches on a background thread. It then strips HTML from each description and
 * upper-cases each subject before binding. Tapping a row opens a detail page, and a tap gesture
 * shows the description in an alert.
 */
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
    public partial class EmAtendimentoPage : ContentPage
    {
        /// <summary>
        /// Holds the connectivity state read at the start of the latest load.
        /// </summary>
        bool minhaConexao;

         Appli.ApplicationInterface.ISolicitacaoApplication solicitacaoApplication;
         Appli.ApplicationInterface.IUsuarioApplication usuarioApplication;

        //Construtor
        public EmAtendimentoPage()
        {
            InitializeComponent();
            DesabilitarSelecao();
        }
        private void DesabilitarSelecao()
        {
            // Clearing SelectedItem inside the handler removes the row highlight after every
            // selection. The nested event this raises carries a null item and just sets null
            // again.
            lista_solicitacao_1.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loading on every appearance also refreshes the list when the user comes back from
            // the detail page.
            CarregarLista();
        }

        private async void OnDetalharClick(object sender, EventArgs args)
        {
            // The casts expect a TappedEventArgs whose Parameter is an SSolicitacao. Any other
            // sender or parameter throws InvalidCastException.
            var tapped = (TappedEventArgs)args;
            SSolicitacao solicitacao = (SSolicitacao)tapped.Parameter;

            await DisplayAlert("Solicitação", solicitacao.Descricao, "OK");
        }

        //Carrega Lista de SSolicitação
        private async void CarregarLista()
        {
            minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                //Limpando Lista
                lista_solicitacao_1.ItemsSource = null;

                //Habilitando indicador de carregamento
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                //Desabilitando Lista
                lista_solicitacao_1.IsVisible = false;

                //Instânciando Aplication
                solicitacaoApplication = FactoryApplication.GetInstance().getSolicitacaoApplication();

                SolicitacaoRequest solicitacaoRequest = new SolicitacaoRequest();

                usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // First() throws InvalidOperationException when no user is stored, and which user
                // it picks depends on the order GetAll returns.
                Usuario myUser = usuarioApplication.GetAll().ToList().First();

                solicitacaoRequest.IdUsuarioSolicitante = myUser.ID_Usuario;

                solicitacaoRequest.IndicadorSituacao = 1;

                // Task.Run keeps the blocking search off the UI thread. The await then resumes on
                // the UI context, so the visibility changes below run on the main thread.
                SolicitacaoResponse retorno = await Task.Run(() => solicitacaoApplication.BuscarSolicitacoes(solicitacaoRequest));

                //Habilitando Lista
                lista_solicitacao_1.IsVisible = true;

                //Desabilitando indicador de carregamento
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // An empty Mensagem marks success. On failure the alert shows, the list stays
                // visible but empty, and lbSolicitacao keeps its last state.
                if (string.IsNullOrEmpty(retorno.Mensagem))
                {
                    if (!retorno.Solicitacoes.Count().Equals(0))
                    {

                        foreach (SSolicitacao solicitacao in retorno.Solicitacoes)
                        {
                            // Items are cleaned in place, so the bound objects carry the stripped
                            // text.
                            solicitacao.Descricao = RemoverHTML(solicitacao.Descricao);
                            // A null Assunto throws NullReferenceException here and ends the load.
                            solicitacao.Assunto = solicitacao.Assunto.ToUpper();
                        }

                        lbSolicitacao.IsVisible = false;

                        lista_solicitacao_1.ItemsSource = retorno.Solicitacoes;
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
            // The pattern also drops an unclosed tag running to the end of the text, and removes
            // &nbsp;, &zwnj;, &raquo; and &laquo; outright, so they never decode to characters;
            // other entities are decoded after the trim.
            string resposta_limpa = Regex.Replace(resposta, "<[^>]*(>|$)|&nbsp;|&zwnj;|&raquo;|&laquo;", string.Empty).Trim();
            // Example: "<p>A &amp; B&nbsp;</p>" becomes "A &amp; B" after the replace and trim,
            // then "A & B" after decoding.
            return WebUtility.HtmlDecode(resposta_limpa);
        }

        private async void OnClickSolicitacao(object sender, ItemTappedEventArgs args)
        {
            var mySolicitacao = args.Item as SSolicitacao;
            // The as-cast yields null for a non-SSolicitacao item, and that null reaches the
            // detail page.
            await Navigation.PushAsync(new UniSolicitacaoDetalhePage(mySolicitacao));
        }

        /// <summary>
        /// Each pass cuts from the first '&lt;' through the first '&gt;'. For "a&lt;b&gt;c", '^'
        /// goes in at 1 and '~' at 5, giving "a^&lt;b&gt;~c"; removing indexes 1 to 5 leaves "ac".
        /// </summary>
        private string RemoveHTML(string text)
        {
            while (text.Contains("<") && text.Contains(">"))
            {
                int start = text.IndexOf('<');
                int end = text.IndexOf('>');
                text = text.Insert(start, "^");
                text = text.Insert(end + 2, "~");
                start = text.IndexOf('^');
                end = text.IndexOf('~');
                text = text.Remove(start, end - start + 1);
                text = text.Replace("^~", " ");
            }

            // Newlines become spaces before both ends are trimmed.
            text = text.Replace("\n", " ");
            text = text.TrimStart().TrimEnd();
            return text;
        }
    }
}
