/*
 * Shows the signed-in user's open billing entries and lets the user save a chosen entry's slip as
 * a PDF. Each time the page appears, it hides the content, shows the activity indicator and checks
 * connectivity. It then fetches the entries on a background task and binds them to the list, or
 * shows a message when there are none. Tapping an entry asks for confirmation, requests the slip
 * by the entry's reference, and either hands the file to the platform ISaveFile service or shows
 * the returned message.
 */
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PortalProject.Appli.Helpers;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;
using Plugin.FilePicker;

namespace PortalProject.Paginas.FinanceiroPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinanceiroPage : ContentPage
    {
        /// <summary>
        /// Snapshot of connectivity, overwritten by both CarregarLista and OnClickBoleto right
        /// before each use, so it is not a live value.
        /// </summary>
        private bool minhaConexao;

        public FinanceiroPage()
        {
            InitializeComponent();
            // Subscribed once in the constructor, so the handler is attached once per page
            // instance rather than on every appearance.
            DesabilitarSelecao();
        }

        public async Task<string> LoadAndDisplayPDF(BoletoResponse boleto)
        {
            // Runs the platform save on a thread-pool thread and returns its string result, which
            // the caller ignores.
            return await Task.Run(() => DependencyService.Get<ISaveFile>().SaveFiles(boleto.NomeDoArquivo, boleto.BoletosImprimir));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloads on every appearance, so the list refreshes when the user comes back to this
            // page.
            CarregarLista();
        }

        private async void CarregarLista()
        {
            var autenticacao = new Appli.ServiceRequest.Autenticacao();

            var usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();

            // Uses the first stored user; First() throws if no user has been saved yet.
            autenticacao.NumRegistroRM = usuarioApplication.GetAll().First().NumRegistroRM;
            
            // Loading state: every branch below hides the indicator again.
            slConteudo.IsVisible = false;
            myIndicator.IsVisible = true;
            myIndicator.IsRunning = true;

            minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                var boletoApplication = FactoryApplication.GetInstance().getBoletoApplication();

                // The fetch runs off the UI thread so the spinner keeps animating while the
                // request is made.
                List<MBoletoLancamento> ListaBoletos = await Task.Run<List<MBoletoLancamento>>(() =>
                {
                    return boletoApplication.BuscarBoletos(autenticacao).Boletos;
                });

                // With no entries, the list's ItemsSource is left untouched and only the
                // empty-state text is set.
                if (ListaBoletos.Count().Equals(0))
                {
                    myIndicator.IsVisible = false;
                    myIndicator.IsRunning = false;
                    slConteudo.IsVisible = true;
                    lbLancamento.Text = "Nenhum lançamento em aberto.";
                }
                else
                {
                    myIndicator.IsVisible = false;
                    myIndicator.IsRunning = false;
                    slConteudo.IsVisible = true;
                    lista_boletos.ItemsSource = ListaBoletos;
                }
            }
            else
            {
                // Offline, slConteudo stays hidden and only the alert is shown.
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;
                await DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");
            }
        }

        private void DesabilitarSelecao()
        {
            // Clearing SelectedItem raises ItemSelected again with null, which just sets null once
            // more, so rows never stay highlighted.
            lista_boletos.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };
        }

        private async void OnClickBoleto(object sender, ItemTappedEventArgs args)
        {
            var myBoleto = (args.Item as MBoletoLancamento);

            minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                bool resp = await DisplayAlert("Alerta", "Deseja baixar o boleto referente a " + myBoleto.Descricao + "?", "Sim", "Não");

                if (resp)
                {
                    BoletoResponse boleto = null;
                    var request = new FinanceiroRequest();
                    // The entry's reference is sent as text to identify the slip to download.
                    request.IdLan = myBoleto.Referencia.ToString();

                    slConteudo.IsVisible = false;
                    myIndicator.IsVisible = true;
                    myIndicator.IsRunning = true;


                    var boletoApplication = FactoryApplication.GetInstance().getBoletoApplication();
                    boleto = await Task.Run<BoletoResponse>(() =>
                    {
                        return boletoApplication.BaixarBoleto(request);
                    });

                    // An empty Mensagem is treated as success; any text is an error to show to the
                    // user.
                    if (String.IsNullOrEmpty(boleto.Mensagem))
                    {
                        myIndicator.IsVisible = false;
                        myIndicator.IsRunning = false;
                        slConteudo.IsVisible = true;
                        // The indicator is hidden before saving, so the page is usable again while
                        // the file is written.
                        await LoadAndDisplayPDF(boleto);
                    }
                    else
                    {
                        myIndicator.IsVisible = false;
                        myIndicator.IsRunning = false;
                        slConteudo.IsVisible = true;
                        await DisplayAlert("Alerta", boleto.Mensagem, "OK");
                    }
                }
            }
            else
            {
                // No loading state was set in this branch, so only the alert is needed.
                await DisplayAlert("Alerta", "Sem conexão com a internet", "ok");
            }
        }
    }
}
