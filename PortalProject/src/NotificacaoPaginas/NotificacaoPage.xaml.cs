/*
 * Shows the notifications of the first locally stored user and opens a detail page for a tapped
 * one. Each time the page appears, CarregarLista hides the content and shows a spinner. If the
 * device is online, it fetches the notifications on a worker thread, then shows either the list or
 * an empty-state message. If it is offline, it shows an alert instead. Selection is cleared at
 * once, so only the tap handler navigates.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using PortalProject.Paginas.NotificacaoPaginas;
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.NotificacaoPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacaoPage : ContentPage
    {
        public NotificacaoPage()
        {
            InitializeComponent();
            DesabilitarSelecao();
        }

        private void DesabilitarSelecao()
        {
            // Resetting SelectedItem stops a tapped row from staying highlighted, both on return
            // and when the same row is tapped again.
            lista_notificacao.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so coming back from the detail page reloads the list.
            CarregarLista();
        }

        private async void CarregarLista()
        {
            var autenticacao = new Autenticacao();

            IUsuarioApplication usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
            var listaUsuario = usuarioApplication.GetAll().ToList();
            // Needs at least one stored user, because First throws on an empty list.
            Usuario myUser = listaUsuario.First();

            autenticacao.ID_Usuario = myUser.ID_Usuario.ToString();

            slConteudo.IsVisible = false;
            myIndicator.IsVisible = true;
            myIndicator.IsRunning = true;

            var minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                INotificacaoApplication notificacaoApplication = FactoryApplication.GetInstance().getNotificacaoApplication();
                // Task.Run keeps the synchronous service call off the UI thread, and the await
                // resumes on it, so the view updates below stay valid.
                NotificacaoResponse ListaNotificacoes = await Task.Run(() => notificacaoApplication.RetornaNotificacoes(autenticacao));
                if (ListaNotificacoes.Notificacoes.Count().Equals(0))
                {
                    myIndicator.IsVisible = false;
                    myIndicator.IsRunning = false;
                    slConteudo.IsVisible = true;
                    lbNotificacao.Text = "Nenhuma notificação encontrada.";
                }
                else
                {
                    myIndicator.IsVisible = false;
                    myIndicator.IsRunning = false;
                    slConteudo.IsVisible = true;
                    lista_notificacao.ItemsSource = ListaNotificacoes.Notificacoes;
                }
            }
            else
            {
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;
                slConteudo.IsVisible = true;
                // The offline branch leaves any previously loaded ItemsSource in place.
                await DisplayAlert("Alerta", "Sem conexão com a internet", "OK");
                return;
            }
        }

        private async void OnClickNotificacao(object sender, ItemTappedEventArgs args)
        {
            // The tapped item is one of the MNotificacao objects bound in CarregarLista.
            var myNotificacao = args.Item as MNotificacao;
            await Navigation.PushAsync(new NotificacaoDetalhePage(myNotificacao));
        }
    }
}
