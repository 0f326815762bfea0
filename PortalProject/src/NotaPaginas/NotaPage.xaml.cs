/*
 * Lists the student's grade summary for each discipline, sorted by discipline name, and opens the
 * detail page for a tapped row. The constructor loads the first stored course period, and each
 * appearance reloads the list. When that period's ControleOnline is "On", grades come from a
 * background request built from the period and the first stored user's registration number;
 * otherwise they come from stored grades. The tap handler uses the same flag to decide which item
 * type the list holds and which NotaDetalhePage constructor to call. A secondary toolbar item
 * opens the synchronisation popup.
 */
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.NotaPaginas
{
    public partial class NotaPage : ContentPage
    {
        #region Variáveis Globais
        /// <summary>
        /// Created only by ListarOnline; in online mode the detail page receives whatever value
        /// this holds when the row is tapped.
        /// </summary>
        Autenticacao autenticacao;
        CursoPeriodo myCursoPeriodo;
        DisciplinaNota myNota;
        MNota myMNota;
        #endregion

        public NotaPage()
        {
            InitializeComponent();

            DesabilitarSelecao();
            AdicionarToolbarItem();

            var cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
            // First throws when no course period is stored, so one must exist before the page is
            // built; only the first row is ever used.
            myCursoPeriodo = cursoPeriodoApplication.GetAll().ToList().First();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloads on each appearance, including when returning from the detail page or the
            // synchronisation popup.
            CarregarLista();
        }

        async void OnClickConfig()
        {
            // The popup is pushed over this page through Rg.Plugins.Popup's navigation stack
            // rather than the page's own Navigation, and is passed "Nota".
            await PopupNavigation.PushAsync(new Paginas.ConfiguracaoPaginas.SincronismoPage("Nota"));
        }

        void AdicionarToolbarItem()
        {
            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "sincronizacao.png",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(OnClickConfig)
            });
        }

        void CarregarLista()
        {
            // Only the exact string "On" selects the online request; any other value reads stored
            // grades.
            if (myCursoPeriodo.ControleOnline.Equals("On"))
            {
                ListarOnline();
            }
            else
            {
                ListarOffline();
            }
        }

        void ListarOffline()
        {
            var notaApplication = FactoryApplication.GetInstance().getNotaApplication();
            var lista = notaApplication.RetornaNotas().ToList();

            if (lista.Count().Equals(0))
            {
                // When there are no stored grades, the label shows a notice and the list keeps its
                // current ItemsSource.
                lbNota.Text = "Notas ainda não disponíveis para esse período letivo.";
            }
            else
            {
                // OrderBy sorts ascending by NomeDisciplina before binding.
                lista_notas.ItemsSource = lista.OrderBy(x => x.NomeDisciplina);
            }
        }

        async void ListarOnline()
        {
            var minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            {
                slConteudo.IsVisible = false;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                var usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // First throws if no user is stored; only NumRegistroRM is copied into the new
                // Autenticacao.
                var myUser = usuarioApplication.GetAll().ToList().First();
                autenticacao = new Autenticacao();
                autenticacao.NumRegistroRM = myUser.NumRegistroRM;

                DisciplinaRequest disciplinaRequest = new DisciplinaRequest();
                // The request is scoped to the chosen course period through its IdPerlet, course
                // code and term code.
                disciplinaRequest.IdPerlet = myCursoPeriodo.IdPerlet;
                disciplinaRequest.CodigoCurso = myCursoPeriodo.CodigoCurso;
                disciplinaRequest.CodigoPeriodoLetivo = myCursoPeriodo.CodigoPeriodoLetivo;
                disciplinaRequest.autenticacao = autenticacao;
                
                var notaApplication = FactoryApplication.GetInstance().getNotaApplication();
                // Task.Run moves the request off the UI thread, and the await resumes before the
                // UI is touched again, so the spinner keeps running meanwhile.
                var retorno = await Task.Run(() => notaApplication.RetornarNotas(disciplinaRequest));

                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // An empty Message marks success; any other text is shown in an alert and the list
                // is left unchanged.
                if (retorno.Message.Equals(""))
                {
                    if (retorno.Notas.Count().Equals(0))
                    {
                        lbNota.Text = "Notas ainda não disponíveis para esse período letivo.";
                    }
                    else
                    {
                        foreach (var nota in retorno.Notas)
                        {
                            // TotalObtido and TotalDistribuido are rewritten in place through
                            // RetornaValor so the bound rows show the converted totals.
                            nota.TotalObtido = Appli.Utils.FunctionUtils.RetornaValor(nota.TotalObtido);
                            nota.TotalDistribuido = Appli.Utils.FunctionUtils.RetornaValor(nota.TotalDistribuido);
                        }

                        lista_notas.ItemsSource = retorno.Notas.OrderBy(x => x.NomeDisciplina);
                    }
                }
                else
                {
                    await DisplayAlert("Alerta!", retorno.Message, "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
            }
        }

        void DesabilitarSelecao()
        {
            // Resetting SelectedItem keeps rows unhighlighted; taps still reach OnClickNota
            // through ItemTapped.
            lista_notas.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }

        async void OnClickNota(object sender, ItemTappedEventArgs args)
        {
            // The item's type follows the mode that filled the list: DisciplinaNota online and
            // MNota offline. The as cast yields null for any other type.
            if (myCursoPeriodo.ControleOnline.Equals("On"))
            {
                myNota = args.Item as DisciplinaNota;
                // The online detail page reuses the Autenticacao built by ListarOnline for its own
                // request.
                await Navigation.PushAsync(new NotaDetalhePage(myNota, autenticacao, myCursoPeriodo));
            }
            else
            {
                myMNota = args.Item as MNota;
                await Navigation.PushAsync(new NotaDetalhePage(myMNota, myCursoPeriodo));
            }
        }
    }
}
