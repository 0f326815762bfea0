/*
 * Shows one material in a web view and, when its TipoMaterial is 6, a list of the user's
 * annotations for it that can be added, edited and deleted. Each appearance reads connectivity,
 * then IniciarTela loads notes from the remote service (ControleOnline "On" and connected) or from
 * local storage, sets the preview only on the first appearance, and lays out the screen. Edits and
 * deletes go to the remote service first, and the local store is changed afterwards only when
 * ControleOnline is not "On". A successful delete or update, or an insert followed by a successful
 * sync, calls OnAppearing again to reload the list. On Android, each real size change flips
 * controleDimensionamento, which switches between the reduced and expanded layouts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Data.Business;
using Xamarin.Forms;

namespace PortalProject.Paginas.MaterialPaginas
{
    public partial class MaterialPage : ContentPage
    {
        /// <summary>
        /// Rebuilt before every service call, so it only ever holds the most recent request.
        /// </summary>
        private AnotacaoRequest AnotacaoRequest;
        /// <summary>
        /// Note picked by OnAlterarClick. When Atualizar is true, OnEnviarClick sends its
        /// CodigoAnotacao and, in local mode, writes the new text into it.
        /// </summary>
        private Anotacao Anotacao;
        private Material myMaterial;
        private IUsuarioApplication usuarioApplication;
        private CursoPeriodo cursoPeriodo;
        /// <summary>
        /// Connectivity snapshot taken in CarregarLista for IniciarTela and VisualizarVideo. The
        /// click handlers read their own local copies instead.
        /// </summary>
        private Boolean minhaConexao;
        /// <summary>
        /// True from construction until the first IniciarTela has run VisualizarVideo, so the web
        /// view source is set once rather than on every reappearance.
        /// </summary>
        public Boolean DimensionamentoOn { get; private set; }

        ISincronizarAnotacaoApplication anotacaoSApplication = FactoryApplication.GetInstance().getSincronizarAnotacaoApplication();

        /// <summary>
        /// Selects update rather than insert in OnEnviarClick. OnAlterarClick sets it, and it is
        /// cleared only after a successful update.
        /// </summary>
        private Boolean Atualizar = false;
  
        private int CodigoAnotacao = 0;

        /// <summary>
        /// Last size seen by OnSizeAllocated. Starting at 0 makes the first real allocation count
        /// as a change.
        /// </summary>
        private double width = 0;
        private double height = 0;

        /// <summary>
        /// True selects DiminuirTela and false selects ExpandirTela on Android. Example: the first
        /// allocation of 400x700 flips it to true, giving the reduced layout; a rotation to 700x400
        /// flips it back to false, giving the expanded layout.
        /// </summary>
        private Boolean controleDimensionamento = false;

        public MaterialPage(Material myMaterial, CursoPeriodo cursoPeriodo)
        {
            InitializeComponent();
            this.myMaterial = myMaterial;
            this.cursoPeriodo = cursoPeriodo;
            // Hooked in the constructor so the selection reset is in place before the list is
            // first filled.
            DesabilitarSelecao();
            DimensionamentoOn = true;
            AjustarNavegador();
        }

        /// <summary>
        /// Hides the navigation bar on Android and shows it on every other platform.
        /// </summary>
        private void AjustarNavegador()
        {
            if(Device.RuntimePlatform == Device.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            else
            {
                NavigationPage.SetHasNavigationBar(this, true);
            }
        }
  
        /// <summary>
        /// Sets the title, then either shows the web view with a preview URL that embeds
        /// UrlReduzido, or awaits an alert and shows the offline image. The two checks are
        /// exclusive, so exactly one branch runs.
        /// </summary>
        private async Task VisualizarVideo()
        {
            lbTitulo.Text = myMaterial.NomeMaterial;

            if (minhaConexao.Equals(true))
            {
                wvMaterial.IsVisible = true;
                imgConexaoInternet.IsVisible = false;

                wvMaterial.Source = "https://drive.google.com/file/d/" + myMaterial.UrlReduzido + "/preview";
            }

            if (minhaConexao.Equals(false))
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");

                imgConexaoInternet.IsVisible = true;
                wvMaterial.IsVisible = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CarregarLista();
        }

        /// <summary>
        /// Refreshes connectivity before IniciarTela so its branches use the current state. It is
        /// reached from OnAppearing, including the handlers' direct calls after changes.
        /// </summary>
        private async void CarregarLista()
        {
            minhaConexao = CrossConnectivity.Current.IsConnected;
            await IniciarTela();
        }

        /// <summary>
        /// Always returns the same fixed string. When ControleOnline is "On" but there is no
        /// connection, no list is loaded at all. ListarOnline is async void and is not awaited, so
        /// layout continues while the fetch runs.
        /// </summary>
        private async Task<String> IniciarTela()
        {
            if (myMaterial.TipoMaterial.Equals(6))
            {
                if (cursoPeriodo.ControleOnline.Equals("On"))
                {
                    if (minhaConexao.Equals(true))
                    {
                        ListarOnline();
                    }
                }
                else
                {
                    ListarOffline();
                }
            }

            if (DimensionamentoOn.Equals(true))
            {
                await VisualizarVideo();
                DimensionamentoOn = false;
            }

            // Runs on every appearance and reapplies the layout for the current
            // controleDimensionamento value.
            DimencionarTelas();

            return "Sucesso";
        }

        /// <summary>
        /// Hides and clears the list and shows the spinner while fetching. An empty Mensagem means
        /// success. An empty result leaves ItemsSource at the null set by HideListView, and any
        /// other Mensagem is shown as an alert.
        /// </summary>
        async void ListarOnline()
        {
            HideListView();
            ShowProgress();

            usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
            // Uses the first stored user. First() throws InvalidOperationException when no user is
            // stored.
            String RA = usuarioApplication.GetAll().First().NumRegistroRM;

            AnotacaoRequest = new AnotacaoRequest();
            AnotacaoRequest.autenticacao.NumRegistroRM = RA;
            AnotacaoRequest.IdMaterial = myMaterial.CodigoMaterial;

            // Task.Run keeps the service call off the UI thread. The await returns to the UI
            // context, so the control updates below run on the main thread.
            var retorno = await Task.Run(() => anotacaoSApplication.BuscarAnotacao(AnotacaoRequest));

            HideProgress();

            lista_anotacoes.IsVisible = true;

            if (retorno.Mensagem.Equals(""))
            {
                if (!retorno.Anotacoes.Count().Equals(0))
                {
                    lista_anotacoes.ItemsSource = retorno.Anotacoes;
                }
            }
            else
            {
                await DisplayAlert("Alerta", retorno.Mensagem, "OK");
            }
        }

        /// <summary>
        /// Reads the stored notes for this material synchronously. No spinner is shown and the list
        /// is not hidden first.
        /// </summary>
        private void ListarOffline()
        {
            IAnotacaoApplication anotacaoApplication = FactoryApplication.GetInstance().getAnotacaoApplication();

            var lista = anotacaoApplication.RetornaAnotacaoByMaterial(myMaterial.CodigoMaterial);

            lista_anotacoes.ItemsSource = lista;

        }

        /// <summary>
        /// Only Android reacts. The size comparison filters repeated calls with an unchanged size,
        /// so the layout toggle flips only on real changes.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (Device.RuntimePlatform == Device.Android)
            {
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    MudarValorDimensionamento();
                    DimencionarTelas();
                }
            }
            
        }

        /// <summary>
        /// Simply negates controleDimensionamento.
        /// </summary>
        private void MudarValorDimensionamento()
        {
            if (controleDimensionamento.Equals(false))
            {
                controleDimensionamento = true;
            }
            else
            {
                controleDimensionamento = false;
            }
        }

        /// <summary>
        /// TipoMaterial 6 on Android follows the toggle, and on other platforms it is always
        /// reduced. Any other type is always expanded.
        /// </summary>
        private void DimencionarTelas()
        {
            if(myMaterial.TipoMaterial.Equals(6))
            {
                if(Device.RuntimePlatform == Device.Android)
                {
                    if(controleDimensionamento.Equals(true))
                    {
                        DiminuirTela();
                    }

                    if(controleDimensionamento.Equals(false))
                    {
                        ExpandirTela();
                    }
                }
                else
                {
                    DiminuirTela();
                }
            }
            else
            {
                ExpandirTela();
            }
        }

        /// <summary>
        /// Replaces the 300 height set by DiminuirTela with 0, lets the web view fill both
        /// directions, and hides MyConteudo.
        /// </summary>
        private void ExpandirTela()
        {
            wvMaterial.HorizontalOptions = LayoutOptions.FillAndExpand;
            wvMaterial.VerticalOptions = LayoutOptions.FillAndExpand;

            wvMaterial.HeightRequest = 0;
            MyConteudo.IsVisible = false;
        }

        /// <summary>
        /// Fixes the web view at 300. The handlers drop it to 200 during a service call and restore
        /// 300 afterwards, but only when ControleOnline is not "On".
        /// </summary>
        private void DiminuirTela()
        {
            wvMaterial.HorizontalOptions = LayoutOptions.FillAndExpand;
            wvMaterial.HeightRequest = 300;

            MyConteudo.IsVisible = true;
        }

        /// <summary>
        /// The note arrives as the menu item's CommandParameter. Only the text is loaded into the
        /// editor and Atualizar is set; the save happens in OnEnviarClick. A connection is required
        /// because updates go to the remote service.
        /// </summary>
        public async void OnAlterarClick(object sender, EventArgs e)
        {
            var minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            {
                var mi = ((MenuItem)sender);
                Anotacao = mi.CommandParameter as Anotacao;

                txtAnotacao.Text = Anotacao.Descricao;
                Atualizar = true;

                txtAnotacao.Focus();
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");
            }
        }

        /// <summary>
        /// Deletes remotely first, and then deletes locally only on "Sucesso" and only when not
        /// "On". This handler checks for "Sucesso", whereas ListarOnline treats an empty Mensagem
        /// as success.
        /// </summary>
        public async void OnRemoverClick(object sender, EventArgs e)
        {
            var minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            {
                var mi = ((MenuItem)sender);
                Anotacao myAnotacao = mi.CommandParameter as Anotacao;

                if (!cursoPeriodo.ControleOnline.Equals("On"))
                {
                    wvMaterial.HeightRequest = 200;
                }

                HideListView();
                ShowProgress();

                AnotacaoRequest = new AnotacaoRequest();
                AnotacaoRequest.CodigoAnotacao = myAnotacao.CodigoAnotacao;

                var retorno = await Task.Run(() => anotacaoSApplication.DeletarAnotacao(AnotacaoRequest));

                if (retorno.Mensagem.Equals("Sucesso"))
                {
                    if (!cursoPeriodo.ControleOnline.Equals("On"))
                    {
                        IAnotacaoApplication anotacaoApplication = FactoryApplication.GetInstance().getAnotacaoApplication();
                        anotacaoApplication.Delete(myAnotacao);
                    }

                    HideProgress();
                    lista_anotacoes.IsVisible = true;

                    if (!cursoPeriodo.ControleOnline.Equals("On"))
                    {
                        wvMaterial.HeightRequest = 300;
                    }

                    // Calling OnAppearing directly re-runs CarregarLista, which reloads the list
                    // and reapplies the layout.
                    OnAppearing();

                }
                else
                {
                    HideProgress();
                    lista_anotacoes.IsVisible = true;

                    if (!cursoPeriodo.ControleOnline.Equals("On"))
                    {
                        wvMaterial.HeightRequest = 300;
                    }

                    await DisplayAlert("Atenção", retorno.Mensagem, "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");
            }
        }

        /// <summary>
        /// Atualizar chooses between updating the note picked in OnAlterarClick and inserting a new
        /// note for this material.
        /// </summary>
        async void OnEnviarClick(object sender, EventArgs args)
        {
            var minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            {
                var texto = txtAnotacao.Text;

                // Only null or empty text is rejected, so whitespace-only text is still sent.
                if (string.IsNullOrEmpty(texto)==false)
                {
                    if (Atualizar.Equals(true))
                    {
                        AnotacaoRequest = new AnotacaoRequest();

                        usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                        AnotacaoRequest.autenticacao.NumRegistroRM = usuarioApplication.GetAll().First().NumRegistroRM;

                        AnotacaoRequest.CodigoAnotacao = Anotacao.CodigoAnotacao;
                        AnotacaoRequest.Descricao = texto;

                        txtAnotacao.Unfocus();
                        // The editor is cleared before the call, so the text survives only in
                        // texto, which is still used for the local update.
                        txtAnotacao.Text = null;

                        HideListView();

                        if (!cursoPeriodo.ControleOnline.Equals("On"))
                        {
                            wvMaterial.HeightRequest = 200;
                        }

                        ShowProgress();

                        var retorno = await Task.Run(() => anotacaoSApplication.AtualizarAnotacao(AnotacaoRequest));

                        if (retorno.Mensagem.Equals("Sucesso"))
                        {
                            if (!cursoPeriodo.ControleOnline.Equals("On"))
                            {
                                IAnotacaoApplication anotacaoApplication = FactoryApplication.GetInstance().getAnotacaoApplication();
                                // The in-memory note and the local store change only after the
                                // remote update succeeds.
                                Anotacao.Descricao = texto;
                                anotacaoApplication.Update(Anotacao);
                            }

                            Atualizar = false;

                            HideProgress();
                            lista_anotacoes.IsVisible = true;

                            if (!cursoPeriodo.ControleOnline.Equals("On"))
                            {
                                wvMaterial.HeightRequest = 300;
                            }

                            OnAppearing();

                        }
                        else
                        {
                            HideProgress();
                            lista_anotacoes.IsVisible = true;

                            if (!cursoPeriodo.ControleOnline.Equals("On"))
                            {
                                wvMaterial.HeightRequest = 300;
                            }

                            await DisplayAlert("Atenção", retorno.Mensagem, "OK");
                        }
                    }
                    else
                    {
                        // The insert sends IdMaterial, where the update sends CodigoAnotacao.
                        usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                        AnotacaoRequest = new AnotacaoRequest();
                        AnotacaoRequest.autenticacao.NumRegistroRM = usuarioApplication.GetAll().First().NumRegistroRM;

                        AnotacaoRequest.IdMaterial = myMaterial.CodigoMaterial;
                        AnotacaoRequest.Descricao = texto;

                        txtAnotacao.Unfocus();
                        txtAnotacao.Text = "";

                        HideListView();

                        if (!cursoPeriodo.ControleOnline.Equals("On"))
                        {
                            wvMaterial.HeightRequest = 200;
                        }

                        ShowProgress();

                        var retorno = await Task.Run(() => anotacaoSApplication.InserirAnotacao(AnotacaoRequest));

                        if (retorno.Mensagem.Equals("Sucesso"))
                        {
                            // Connectivity is read again because the insert may take long enough
                            // for the connection to drop. If it is lost here, the progress
                            // indicator stops and the list and player height come back.
                            minhaConexao = CrossConnectivity.Current.IsConnected;

                            if (minhaConexao.Equals(true))
                            {
                                // The sync request carries only the authentication of the insert
                                // request. Its result is a string that is compared to "Sucesso"
                                // and shown as the alert text on failure.
                                var retornoSinc = await Task.Run(() => anotacaoSApplication.SincronizarDadosAnotacao(new AnotacaoRequest { autenticacao = AnotacaoRequest.autenticacao }));

                                if (retornoSinc.Equals("Sucesso"))
                                {
                                    HideProgress();
                                    lista_anotacoes.IsVisible = true;

                                    if (!cursoPeriodo.ControleOnline.Equals("On"))
                                    {
                                        wvMaterial.HeightRequest = 300;
                                    }
                                    
                                    OnAppearing();
                                }
                                else
                                {
                                    HideProgress();
                                    lista_anotacoes.IsVisible = true;

                                    if (!cursoPeriodo.ControleOnline.Equals("On"))
                                    {
                                        wvMaterial.HeightRequest = 300;
                                    }
                                    
                                    await DisplayAlert("Erro", retornoSinc, "OK");
                                }
                            }
                            else
                            {
                                HideProgress();
                                lista_anotacoes.IsVisible = true;

                                if (!cursoPeriodo.ControleOnline.Equals("On"))
                                {
                                    wvMaterial.HeightRequest = 300;
                                }

                                await DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");
                            }
                        }
                        else
                        {
                            HideProgress();
                            lista_anotacoes.IsVisible = true;

                            if (!cursoPeriodo.ControleOnline.Equals("On"))
                            {
                                wvMaterial.HeightRequest = 300;
                            }
                            
                            await DisplayAlert("Atenção", retorno.Mensagem, "OK");
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Alerta", "Nenhum texto foi digitado.", "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");
            }
            
        }

        /// <summary>
        /// Clears the selection after every pick, so rows act only as hosts for the context-menu
        /// actions.
        /// </summary>
        private void DesabilitarSelecao()
        {
            lista_anotacoes.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };
        }

        private void HideProgress()
        {
            myIndicator.IsVisible = false;
            myIndicator.IsRunning = false;
        }

        private void ShowProgress()
        {
            myIndicator.IsVisible = true;
            myIndicator.IsRunning = true;
        }

        /// <summary>
        /// Clears ItemsSource as well as hiding the list, so a failed or empty reload shows no
        /// stale rows.
        /// </summary>
        private void HideListView()
        {
            lista_anotacoes.IsVisible = false;
            lista_anotacoes.ItemsSource = null;
        }
  
    }
}
