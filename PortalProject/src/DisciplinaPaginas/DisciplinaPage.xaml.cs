/*
 * Lists the disciplines of the stored course period and opens a detail page for the one tapped.
 * The constructor reads the first stored CursoPeriodo once. On every appearance, its
 * ControleOnline flag picks either a local query or a remote request built from the first stored
 * user and that period. A confirmed sync runs the course-data synchronisation on a worker thread
 * while the navigation bar and content are hidden. On success it reloads the list through
 * OnAppearing. A toolbar button opens the SincronismoPage popup.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using PortalProject.Paginas.ConfiguracaoPaginas;
using Plugin.Connectivity;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.DisciplinaPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisciplinaPage : ContentPage
    {
        //Variaveis auxiliares
        private Autenticacao autenticacao;
        /// <summary>
        /// Read once in the constructor and never reassigned by this page, so a sync does not
        /// change the online or offline choice for this page instance.
        /// </summary>
        private CursoPeriodo myCursoPeriodo;
        /// <summary>
        /// Set on each tap and passed to DisciplinaDetalhePage.
        /// </summary>
        private Disciplina myDisciplina;
        public DisciplinaPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates lista_disciplina.
            DesabilitarSelecao();
            AdicionarToolbarItem();
            ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
            // First throws InvalidOperationException when no CursoPeriodo is stored, so one must
            // exist before this page is built.
            myCursoPeriodo = cursoPeriodoApplication.GetAll().ToList().First();
        }
        private async void OnClickConfig()
        {
            // The second argument turns on the popup's animation.
            await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new SincronismoPage("Disciplina"), true);
        }
        private void AdicionarToolbarItem()//Adiciona um item dentro das configurações do titulo da página atual.
        {
            // The Command wraps an async void method, so the toolbar tap returns at once and the
            // popup appears afterwards.
            ToolbarItems.Add(new ToolbarItem() { Icon = "sincronizacao.png", Order = ToolbarItemOrder.Primary, Command = new Command(OnClickConfig) });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            CarregarLista();
        }
        private async void SincronizarAplicacao()
        {
            /** Começa a funcionalidade PSAC **/
            bool minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                // The bar and list stay hidden while the indicator runs, and both branches after
                // the await restore them.
                Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
                slConteudo.IsVisible = false;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                //Preparando variaves para a funcionalidade de PSAC 
                IUsuarioApplication usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // Authentication takes the registration number from the first stored user, and the
                // course and period from RetornaCursoPeriodo rather than from the myCursoPeriodo
                // field.
                Usuario MyUser = usuarioApplication.GetAll().ToList().First();
                ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
                CursoPeriodo myCurso = cursoPeriodoApplication.RetornaCursoPeriodo();
                autenticacao = new Autenticacao();
                autenticacao.CodigoCurso = myCurso.CodigoCurso;
                autenticacao.PeriodoLetivo = myCurso.CodigoPeriodoLetivo;
                autenticacao.NumRegistroRM = MyUser.NumRegistroRM;

                //funcionalidade PSAC
                ISincronizarApplication sincronizarApplication = FactoryApplication.GetInstance().getSincronizarApplication();
                // Runs on a worker thread; success is recognised only by the exact string
                // "Sucesso", and any other result is treated as error text to display.
                string retorno = await Task.Run(() => sincronizarApplication.SincronizarDadosCurso(autenticacao,true));
                if (retorno.Equals("Sucesso"))
                {
                    // Clears the app-wide sync flag before the page reloads.
                    App.sincronizar = false;
                    myIndicator.IsVisible = false;
                    myIndicator.IsRunning = false;
                    Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
                    slConteudo.IsVisible = true;
                    // Calling OnAppearing directly also reruns base.OnAppearing and then
                    // CarregarLista, so the list is rebuilt from the synchronised data.
                    OnAppearing();
                }
                else
                {
                    // On failure the indicator stops and the bar and content come back; the
                    // returned text is shown as the alert message.
                    myIndicator.IsVisible = false;
                    myIndicator.IsRunning = false;
                    Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
                    slConteudo.IsVisible = true;
                    await DisplayAlert("Alerta", retorno, "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Para atualizar os dados você precisa estar conectado a internet.", "OK");
            }
            /**   Fim da funcionalidade PSAC   **/
        }
        private void CarregarLista()
        {
            // Any value other than exactly "On", compared case-sensitively, selects the local
            // list.
            if (myCursoPeriodo.ControleOnline.Equals("On"))
            {//Trabalha Online 
                ListarOnline();
            }
            else
            {//Trabalha Offline
                ListarOffline();
            }
        }
        private void ListarOffline()//Metodo local da lista de disciplinas.
        {
            // The offline path makes the content visible itself, because no indicator step does it
            // here.
            slConteudo.IsVisible = true;
            // Restores the navigation bar that sync hides.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            IDisciplinaApplication disciplinaApplication = FactoryApplication.GetInstance().getDisciplinaApplication();
            var listaLocal = disciplinaApplication.RetornaDisciplinas().ToList();
            // On an empty result only the label changes, and any earlier ItemsSource remains.
            if (listaLocal.Count().Equals(0))
            {
                lbDisciplina.Text = "Disciplinas ainda não disponíveis para esse período letivo.";
            }
            else
            {
                // The list is sorted by name with the default string comparer before binding; the
                // label keeps its current text.
                lista_disciplina.ItemsSource = listaLocal.OrderBy(x => x.NomeDisciplina);
            }
        }
        private async void ListarOnline()//Metodo local da lista de disciplinas.
        {

            // As async void, the caller gets control back at the first await, before the
            // disciplines arrive.
            bool minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                slConteudo.IsVisible = false;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                IUsuarioApplication usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                Usuario myUser = usuarioApplication.GetAll().ToList().First();

                // Only the registration number is set here; the course and period travel in the
                // request's own fields.
                autenticacao = new Autenticacao();
                autenticacao.NumRegistroRM = myUser.NumRegistroRM;
                DisciplinaRequest disciplinaRequest = new DisciplinaRequest();
                disciplinaRequest.IdPerlet = myCursoPeriodo.IdPerlet;
                disciplinaRequest.CodigoCurso = myCursoPeriodo.CodigoCurso;
                disciplinaRequest.CodigoPeriodoLetivo = myCursoPeriodo.CodigoPeriodoLetivo;
                disciplinaRequest.autenticacao = autenticacao;
                IDisciplinaApplication disciplinaApplication = FactoryApplication.GetInstance().getDisciplinaApplication();
                // The request is made on a worker thread, and the continuation resumes on the UI
                // thread to update the views.
                DisciplinaResponse myDisciplinas = await Task.Run(() => disciplinaApplication.RetornarDisciplinas(disciplinaRequest));
                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;
                // An empty Message means success; a non-empty one is shown in the alert, and the
                // list is left as it was.
                if (myDisciplinas.Message.Equals(""))
                {
                    if (myDisciplinas.Disciplinas.Count().Equals(0))
                    {
                        lbDisciplina.Text = "Disciplinas ainda não disponíveis para esse período letivo.";
                    }
                    else
                    {
                        lista_disciplina.ItemsSource = myDisciplinas.Disciplinas.OrderBy(x => x.NomeDisciplina);
                    }
                }
                else
                {
                    await DisplayAlert("Alerta!", myDisciplinas.Message, "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta","Sem conexão com a internet.", "OK");
            }
        }

        private void DesabilitarSelecao()
        {
            // Deselects right after selection so the tapped row does not stay highlighted.
            lista_disciplina.ItemSelected += (object sender, SelectedItemChangedEventArgs e) =>
            {
                var list = (ListView)sender;
                list.SelectedItem = null;
            };
        }
        private async void OnClickDisciplina(object sender, ItemTappedEventArgs args)
        {

            //Se o curso for ONLINE, essa parte do codigo executa.
            if (myCursoPeriodo.ControleOnline.Equals("On"))
            {
                // Online items are already Disciplina objects, including the IdTurmaDisc that the
                // detail page sends in its lesson request.
                myDisciplina = args.Item as Disciplina;
            }
            else
            {//Se o curso for OFFLINE, essa parte do codigo executa.
                MDisciplina myMDisciplina = args.Item as MDisciplina;
                // Offline items are MDisciplina; only the code and name are copied, which is all
                // that the detail page's offline lookup and label use.
                myDisciplina = new Disciplina();
                myDisciplina.CodigoDisciplina = myMDisciplina.CodigoDisciplina;
                myDisciplina.NomeDisciplina = myMDisciplina.NomeDisciplina;
            }
            IUsuarioApplication usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
            Usuario myUser = usuarioApplication.GetAll().ToList().First();
            // Each tap replaces the field with a new Autenticacao carrying only NumRegistroRM,
            // which the detail page forwards to its request and to AulaPage.
            autenticacao = new Autenticacao();
            autenticacao.NumRegistroRM = myUser.NumRegistroRM;
            await Navigation.PushAsync(new DisciplinaDetalhePage(myDisciplina, autenticacao, myCursoPeriodo));
        }
        private async void OnClickSincronizar()
        {//Sincronizar dados
            // DisplayAlert returns true only for the accept button "SIM", so the sync starts only
            // after the user confirms.
            bool resposta = await DisplayAlert("Alerta!", "Deseja realmente sincronizar os dados? Pode levar até 30 segundos.", "SIM", "NÃO");
            if (resposta.Equals(true))
            {//sincronizar dados de todas as tabelas no banco de dados local
                // Not awaited: SincronizarAplicacao is async void, so this handler returns once
                // the sync reaches its first await.
                SincronizarAplicacao();
            }
        }
    }
}
