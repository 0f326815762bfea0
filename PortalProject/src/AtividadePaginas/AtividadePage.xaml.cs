/*
 * Shows a list of activities for the first stored course period, loaded from local storage or from
 * a remote service depending on that period's ControleOnline flag. A switch chooses between
 * in-progress activities only and all activities. Each appearance or switch change reloads through
 * OnAppearing, which sets myCursoPeriodo before any listing or tap handling reads it. Online
 * loading checks connectivity, runs the request off the UI thread and shows a busy indicator
 * meanwhile. Tapping an item opens a detail page, with the item cast to the type that matches the
 * current mode.
 */
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Data.Business;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using PortalProject.Appli.ViewModel;
using Plugin.Connectivity;

namespace PortalProject.Paginas.AtividadePaginas
{
    public partial class AtividadePage : ContentPage
    {
        Autenticacao autenticacao;
        /// <summary>
        /// Set by CarregarLista on every load; ListarOnline and OnClickAtividade read it, so
        /// neither should run before the first OnAppearing.
        /// </summary>
        CursoPeriodo myCursoPeriodo;
        public AtividadePage()
        {
            InitializeComponent();
            DesabilitarSelecao();
            // Starts in the in-progress view; the first OnAppearing reads this value to pick the
            // filter.
            mySwitch.IsToggled = true;
            AdicionarToolbarItem();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CarregarLista(mySwitch.IsToggled);
        }

        async void OnClickConfig()
        {
            await PopupNavigation.PushAsync(new PortalProject.Paginas.ConfiguracaoPaginas.SincronismoPage("Atividade"));
        }

        void AdicionarToolbarItem()
        {
            this.ToolbarItems.Add(new ToolbarItem
            {
                Icon = "sincronizacao.png",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(OnClickConfig)
            });
        }

        void CarregarLista(bool switchValue)
        {
            var cursoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
            // First throws if no course period is stored, and only the first entry is ever used.
            myCursoPeriodo = cursoApplication.GetAll().ToList().First();

            // Any value other than "On" selects the local data path.
            if (myCursoPeriodo.ControleOnline.Equals("On"))
            {
                ListarOnline(switchValue);
            }
            else
            {
                ListarOffline(switchValue);
            }

        }

        void ListarOffline(bool switchValue)
        {
            if (switchValue.Equals(true))
            {
                var atividadeApplication = FactoryApplication.GetInstance().getAtividadeApplication();
                var lista = atividadeApplication.RetornaAtividadesEmAndamento();

                // An empty in-progress list shows a message. An empty full list in the other
                // branch hides the message and puts the explanation in the header instead.
                if (lista.Count().Equals(0))
                {
                    lbMessage.IsVisible = true;
                    lbAtividades.Text = "Atividades Em Andamento";
                    lbMessage.Text = "Nenhuma atividade em andamento.";
                }
                else
                {
                    lbMessage.IsVisible = false;
                    lista_Atividades.ItemsSource = lista;
                    lbAtividades.Text = "Atividades Em Andamento";
                }
            }
            else
            {
                var atividadeApplication = FactoryApplication.GetInstance().getAtividadeApplication();
                var lista = atividadeApplication.RetornaAtividades();

                if (lista.Count().Equals(0))
                {
                    lbMessage.IsVisible = false;
                    // ItemsSource is left unchanged here, so a previous list stays visible unless
                    // the caller cleared it first, as OnSwitchChange does.
                    lbAtividades.Text = "Atividades ainda não disponíveis para esse período letivo.";
                }
                else
                {
                    lbMessage.IsVisible = false;
                    lista_Atividades.ItemsSource = lista;
                    lbAtividades.Text = "Atividades";
                }
            }

       
        }

        /// <summary>
        /// Reads myCursoPeriodo, so CarregarLista must already have set it; the registration number
        /// sent with the request comes from the first stored user.
        /// </summary>
        async void ListarOnline(bool switchValue)
        {
            lbAtividades.Text = "Atividades Em Andamento";
            bool minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                // Content is hidden and the indicator shown while the request runs. Both are
                // restored before the result is examined, so this also happens when the service
                // returns an error message.
                slConteudo.IsVisible = false;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                var usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                var myUser = usuarioApplication.GetAll().ToList().First();
                autenticacao = new Autenticacao();
                autenticacao.NumRegistroRM = myUser.NumRegistroRM;
                var disciplinaRequest = new DisciplinaRequest();
                disciplinaRequest.IdPerlet = myCursoPeriodo.IdPerlet;
                disciplinaRequest.CodigoCurso = myCursoPeriodo.CodigoCurso;
                disciplinaRequest.CodigoPeriodoLetivo = myCursoPeriodo.CodigoPeriodoLetivo;
                disciplinaRequest.autenticacao = autenticacao;
                var atividadeApplication = FactoryApplication.GetInstance().getAtividadeApplication();
                // Task.Run keeps the service call off the UI thread, and the code after the await
                // updates the controls.
                AtividadeResponse retorno = await Task.Run(() => atividadeApplication.RetornarAtividades(disciplinaRequest));
                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;
                // An empty Mensagem marks success. Any other text is shown in an alert, and the
                // list is left as it was.
                if (retorno.Mensagem.Equals(""))
                {
                    if (switchValue.Equals(true))
                    {
                        // Matches the exact status text, including the trailing period. Ordering
                        // by DataFim ascending puts the nearest end date first, while the full
                        // list below is ordered descending.
                        var listaAtividades = retorno.Atividades.Where(x => x.SituacaoAtividade == "Em andamento.").OrderBy(x => x.DataFim).ToList();
 
                        if (listaAtividades.Count().Equals(0))
                        {
                            lbMessage.IsVisible = true;
                            lbAtividades.Text = "Atividades Em Andamento";
                            lbMessage.Text = "Nenhuma atividade em andamento.";
                        }
                        else
                        {
                            lbMessage.IsVisible = false;
                            lista_Atividades.ItemsSource = listaAtividades;
                            lbAtividades.Text = "Atividades Em Andamento";
                        }
                    }
                    else
                    {
                        if (retorno.Atividades.Count().Equals(0))
                        {
                            lbMessage.IsVisible = false;
                            lbAtividades.Text = "Atividades ainda não disponíveis para esse período letivo.";
                        }
                        else
                        {
                            lbMessage.IsVisible = false;
                            lista_Atividades.ItemsSource = retorno.Atividades.OrderByDescending(x => x.DataFim);
                            lbAtividades.Text = "Atividades";
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Alerta!", retorno.Mensagem, "OK");
                }
            }
            else
            {
                 await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
            }
        }

        void DesabilitarSelecao()
        {
            // Clears the selection right after it is made so no row stays highlighted; opening
            // details is handled separately by OnClickAtividade.
            lista_Atividades.ItemSelected += (sender, e) => { ((ListView)sender).SelectedItem = null; };
        }

        async void OnClickAtividade(object sender, ItemTappedEventArgs args)
        {

            // Online lists hold DisciplinaAtividade items and offline lists hold MAtividade items,
            // so the cast must follow the same flag that chose the list source. If the types do
            // not match, the `as` cast yields null.
            if (myCursoPeriodo.ControleOnline.Equals("On"))
            {
                DisciplinaAtividade myAtividade = args.Item as DisciplinaAtividade;
                await Navigation.PushAsync(new AtividadeDetalhePage(myAtividade, myCursoPeriodo));
            }
            else
            {
                MAtividade myMAtividade = args.Item as MAtividade;
                await Navigation.PushAsync(new AtividadeDetalhePage(myMAtividade, myCursoPeriodo));
            }
            
        }

        void OnSwitchChange(object sender, EventArgs args)
        {
            // Both branches do the same work: clear the list and reload through OnAppearing, which
            // reads mySwitch.IsToggled itself, so the filter follows the switch's current state.
            var switchValue = mySwitch.IsToggled;          
            if (switchValue.Equals(true))
            {
                switchValue = false;
                // Clearing the list first keeps a stale list from showing when the reload finds
                // nothing and leaves ItemsSource untouched.
                lista_Atividades.ItemsSource = null;
                OnAppearing();
            }
            else
            {
                switchValue = true;
                lista_Atividades.ItemsSource = null;
                OnAppearing();
            }
        }
    }

}
