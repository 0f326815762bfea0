/*
 * Shows the signed-in student's disciplines for the stored academic period and downloads the
 * teaching plan of a tapped discipline. Each time the page appears, CarregarLista checks
 * connectivity and reads the first stored user and the first stored course period. It then fetches
 * the disciplines on a worker thread and binds them sorted by name. OnClickDisciplina asks for
 * confirmation and requests the plan for the tapped discipline. The returned file is saved through
 * the platform's ISaveFile implementation. Around each request the content stack is hidden and the
 * activity indicator is shown, then both are restored before results or alerts appear.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using PortalProject.Appli.Factory;
using PortalProject.Data.Business;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Paginas.ConfiguracaoPaginas;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Helpers;

namespace PortalProject.Paginas.PlanoEnsinoPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanoEnsinoPage : ContentPage
    {
        #region Atributos
        /// <summary>
        /// Written by OnClickDisciplina; CarregarLista declares a local variable with the same name
        /// and never touches this field.
        /// </summary>
        bool minhaConexao;
        /// <summary>
        /// Rebuilt by CarregarLista with only NumRegistroRM set; OnClickDisciplina creates its own
        /// Autenticacao and does not read this field.
        /// </summary>
        Autenticacao autenticacao;
        /// <summary>
        /// Assigned by CarregarLista from the first stored course period; it supplies the period
        /// and course codes for the discipline request.
        /// </summary>
        CursoPeriodo myCursoPeriodo;
        #endregion

        /// <summary>
        /// Página do sistema responsável pela exibição dos planos de ensino
        /// </summary>
        #region Metodos Construtores
        public PlanoEnsinoPage()
        {
            InitializeComponent();
            // Subscribed once in the constructor, so the selection-clearing handler is not
            // attached again on every appearance.
            DesabilitarSelecao();
            AdicionarToolbarItem();
        }
        #endregion

        #region Eventos
        /// <summary>
        /// Evento ao aparecer a página
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so coming back from the sync popup or another page reloads
            // the list from the service.
            CarregarLista();
        }

        /// <summary>
        /// Ação ao clicar na config
        /// </summary>
        private async void OnClickConfig()
        {
            // The "PlanoEnsino" argument is passed to SincronismoPage, which opens as an animated
            // popup over this page.
            await PopupNavigation.PushAsync(new SincronismoPage("PlanoEnsino"), true);
        }

        /// <summary>
        /// Evento para adicionar no menu toolbar o item de sincronização
        /// </summary>
        private void AdicionarToolbarItem()
        {
            var toolbarItemConfig = new ToolbarItem
            {
                Icon = "sincronizacao.png",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(OnClickConfig)
            };
            ToolbarItems.Add(toolbarItemConfig);
        }

        /// <summary>
        /// Responsável por baixar o plano de ensino da disciplina selecionada, após confirmação do usuário.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private async void OnClickDisciplina(object sender, ItemTappedEventArgs args)
        {
            var myDisciplina = args.Item as Disciplina;
            minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                var response = await DisplayAlert("Alerta", "Deseja baixar o Plano de Ensino referente a disciplina " + myDisciplina.NomeDisciplina + "?", "Sim", "Não");
                if (response.Equals(true))
                {
                    // An IdPlanoDeEnsinoPeriodoLetivo of 0 means the discipline has no plan, so
                    // the user is alerted and no request is sent.
                    if (myDisciplina.IdPlanoDeEnsinoPeriodoLetivo.Equals(0))
                    {
                        await DisplayAlert("Alerta", "Plano de ensino não disponível para essa disicplina.", "OK");
                    }
                    else
                    {
                        IPlanoDeEnsinoApplication planoEnsinoApplication;
                        PlanoDeEnsinoRequest planoDeEnsinoRequest = new PlanoDeEnsinoRequest();
                        planoDeEnsinoRequest.IdPlanoDeEnsinoPeriodoLetivo = myDisciplina.IdPlanoDeEnsinoPeriodoLetivo.ToString();
                        planoDeEnsinoRequest.CodigoDisciplina = myDisciplina.CodigoDisciplina;
                        ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
                        Autenticacao autenticacao = new Autenticacao();
                        // Uses the CodigoPeriodoLetivo of the first stored course period; First()
                        // throws InvalidOperationException when no period is stored.
                        autenticacao.PeriodoLetivo = cursoPeriodoApplication.GetAll().ToList().First().CodigoPeriodoLetivo;
                        planoDeEnsinoRequest.Autenticacao = autenticacao;
                        //exibir msg carregando
                        slConteudo.IsVisible = false;
                        myIndicator.IsVisible = true;
                        myIndicator.IsRunning = true;
                        planoEnsinoApplication = FactoryApplication.GetInstance().getPlanoDeEnsinoApplication();
                        // The service call runs on a worker thread, and the await resumes on the
                        // UI context, so the control changes that follow are made from the UI
                        // thread.
                        PlanoDeEnsinoResponse myPlanoDeEnsino = await Task.Run(() => planoEnsinoApplication.BuscarPlanoDeEnsino(planoDeEnsinoRequest));
                        // Success needs both an empty or null Mensagem and non-null PlanoImprimir
                        // bytes. For example, an empty message with null bytes takes the else
                        // branch and shows an alert with that empty message.
                        if (string.IsNullOrEmpty(myPlanoDeEnsino.Mensagem) && myPlanoDeEnsino.PlanoImprimir != null)
                        {
                            #region Apaga img de carregando e salva o plano de ensino
                            myIndicator.IsVisible = false;
                            myIndicator.IsRunning = false;
                            slConteudo.IsVisible = true;
                            // The saved file path returned by LoadAndDisplayPDF is discarded here.
                            await LoadAndDisplayPDF(myPlanoDeEnsino);
                            #endregion
                        }
                        else
                        {
                            #region Apaga loading e exibi mensagem de erro ao baixar o plano de disicplina
                            myIndicator.IsVisible = false;
                            myIndicator.IsRunning = false;
                            slConteudo.IsVisible = true;
                            await DisplayAlert("Alerta", myPlanoDeEnsino.Mensagem, "OK");
                            #endregion
                        }
                    }
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
            }
        }

        /// <summary>
        /// Salva o PDF retornado pela requisição no dispositivo e retorna o caminho do arquivo
        /// </summary>
        /// <param name="myPlanoDeEnsino"></param>
        /// <returns></returns>
        private async Task<string> LoadAndDisplayPDF(PlanoDeEnsinoResponse myPlanoDeEnsino)
        {
            // DependencyService resolves the platform's ISaveFile, and SaveFiles runs on a worker
            // thread with the response's file name and bytes; its string result is returned as the
            // path.
            return await Task.Run<string>(() => DependencyService.Get<ISaveFile>().SaveFiles(myPlanoDeEnsino.NomeDoArquivo, myPlanoDeEnsino.PlanoImprimir));
        }

        /// <summary>
        /// Método responsável por carregar as disciplinas
        /// </summary>
        private async void CarregarLista()
        {
            bool minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                slConteudo.IsVisible = false;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                IUsuarioApplication usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // Takes the first locally stored user; First() throws InvalidOperationException
                // when no user has been stored.
                Usuario myUser = usuarioApplication.GetAll().ToList().First();

                autenticacao = new Autenticacao();
                autenticacao.NumRegistroRM = myUser.NumRegistroRM;

                ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
                // Kept in the myCursoPeriodo field; IdPerlet, CodigoCurso and CodigoPeriodoLetivo
                // from it fill the request below.
                myCursoPeriodo = cursoPeriodoApplication.GetAll().ToList().First();

                var disciplinaRequest = new DisciplinaRequest();
                disciplinaRequest.IdPerlet = myCursoPeriodo.IdPerlet;
                disciplinaRequest.CodigoCurso = myCursoPeriodo.CodigoCurso;
                disciplinaRequest.CodigoPeriodoLetivo = myCursoPeriodo.CodigoPeriodoLetivo;
                disciplinaRequest.autenticacao = autenticacao;

                IDisciplinaApplication disciplinaApplication = FactoryApplication.GetInstance().getDisciplinaApplication();
                DisciplinaResponse myDisciplinas = await Task.Run(() => disciplinaApplication.RetornarDisciplinas(disciplinaRequest));
                // The loading state is cleared before the result is inspected, so the success path
                // and the error path both leave the content visible.
                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;
                // Only an empty Message counts as success; any other text is shown as an alert and
                // the list is left as it was.
                if (myDisciplinas.Message.Equals(""))
                {
                    if (myDisciplinas.Disciplinas.Count().Equals(0))
                    {
                        // With zero disciplines, ItemsSource keeps its previous value and only the
                        // label text changes.
                        lbPlanoEnsino.Text = "Plano de ensino ainda não disponível para esse período letivo.";
                    }
                    else
                    {
                        // Binds the disciplines in ascending NomeDisciplina order using the
                        // default string comparer.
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
                await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
            }
        }

        /// <summary>
        /// Desabilitar a Selecão de Item de Disciplina (List View)
        /// </summary>
        void DesabilitarSelecao()
        {
            // Sets SelectedItem back to null right after each selection, so rows do not stay
            // highlighted while taps still raise ItemTapped.
            lista_disciplina.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }
        #endregion
    }
}
