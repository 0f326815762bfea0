/*
 * Lets the user pick a course, an academic period and an online or offline mode, then saves that
 * choice and opens the discipline page. Both constructors call SincronizarCursos, which refreshes
 * the app data from the server when connected and then loads the course picker. Picking a course
 * loads its periods, and picking a period sets myPeriodo. BtnSalvar replaces the stored
 * CursoPeriodo record with the new choice. In "Off" mode it first downloads the whole course's
 * data before navigating. The ListaCursos and ListaPeriodos lists run in parallel with the picker
 * items, so a picker index maps straight to the matching entity.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.Utils;
using PortalProject.Data.Business;
using PortalProject.Paginas.DisciplinaPaginas;
using PortalProject.Paginas.MasterDetailPaginas;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.ConfiguracaoPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfiguracaoPage : ContentPage
    {
        //PARAMETROS DE GESTÃO
        private List<Curso> ListaCursos;
        /// <summary>
        /// Kept in the same order as pkPeriodo.Items, so SelectedIndex indexes into it directly, as
        /// ListaCursos does for pkCurso.
        /// </summary>
        private List<PeriodoLetivo> ListaPeriodos;
        private IUsuarioApplication usuarioApplication;
        /// <summary>
        /// True when the page is shown right after login. It then hides the navigation bar, greets
        /// the user and rebuilds the master menu on save.
        /// </summary>
        private Boolean PosLogin;
        private Boolean minhaConexao;
        private PeriodoLetivo myPeriodo;
        private Curso myCurso;
        /// <summary>
        /// Holds "On" or "Off". It is written by the two switch handlers and by
        /// ConsultarControleOnline, and stored as CursoPeriodo.ControleOnline on save.
        /// </summary>
        private String controleOnline;
        private Usuario myUser;
        //FIM

        public ConfiguracaoPage()
        {
            // InitializeComponent must run first, since the following calls touch the XAML
            // controls.
            InitializeComponent();
            PosLogin = false;
            SincronizarCursos();
            ConsultarControleOnline();
        }

        /// <summary>
        /// Restores the switches from the saved configuration. It reads the first stored
        /// CursoPeriodo, so with no saved record First throws and the page cannot be built.
        /// </summary>
        private void ConsultarControleOnline()
        {
            ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
            var minhaConfigPeriodo = cursoPeriodoApplication.GetAll().ToList().First();
            // Any stored value other than "On" is treated as offline.
            if (minhaConfigPeriodo.ControleOnline.Equals("On"))
            {
                swOnline.IsToggled = true;
                controleOnline = "On";
            }
            else
            {
                swOffline.IsToggled = true;
                controleOnline = "Off";
            }
        }

        /// <summary>
        /// The post-login entry point. Content stays hidden until the sync finishes, and online
        /// mode is the default.
        /// </summary>
        public ConfiguracaoPage(Boolean PosLogin)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // If the device is offline, SincronizarCursos does nothing on this path, so the form
            // stays hidden.
            slConteudo.IsVisible = false;
            this.PosLogin = PosLogin;
            SincronizarCursos();
            swOnline.IsToggled = true;
        }

        /// <summary>
        /// This is async void, so the constructor does not wait for it and the page shows with only
        /// the busy indicator visible. Exceptions from it are not returned to the caller.
        /// </summary>
        private async void SincronizarCursos()
        {
            minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                slConteudo.IsVisible = false;
                btnSalvarConfig.IsVisible = false;
                usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                Autenticacao myAut = new Autenticacao();
                // Uses the first stored user as the current user. Its NumRegistroRM identifies the
                // student to the sync.
                myUser = usuarioApplication.GetAll().ToList().First();
                myAut.NumRegistroRM = myUser.NumRegistroRM;
                if (PosLogin.Equals(true))
                {
                    lbInicio.IsVisible = true;
                    // Greets by first name only, e.g. "Ana Maria Souza" splits into "Ana".
                    String[] nomes = myUser.NomeUsuario.Split(' ');
                    String nomeAluno = nomes[0];
                    lbInicio.Text = "Olá " + nomeAluno + ", seja bem-vindo(a)!";
                }
                // The sync runs on a worker thread, and the code after the await resumes on the UI
                // thread, so the controls can be updated safely. Only the exact string "Sucesso"
                // counts as success; any other text is shown as the alert message.
                String retorno = await Task.Run(() => App.SincronizarApp(myAut));
                slConteudo.IsVisible = true;
                btnSalvarConfig.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;
                if (retorno.Equals("Sucesso"))
                {
                    iniciarTela();
                }
                else
                {
                    await DisplayAlert("Alerta", retorno, "OK");
                }
            }
            else
            {
                // When offline, a normal visit still fills the pickers from local data. The
                // post-login page cannot continue without a sync, so it shows nothing.
                if (PosLogin.Equals(false))
                {
                    iniciarTela();
                }
            }
        }

        private void iniciarTela()
        {
            CarregarCursos();
        }

        private void CarregarCursos()
        {
            ICursoApplication cursoApplication = FactoryApplication.GetInstance().getCursoApplication();
            var lista = cursoApplication.GetAll().ToList();
            ListaCursos = new List<Curso>();
            // Cleared so that repeated loads do not append duplicate names.
            pkCurso.Items.Clear();
            foreach (var item in lista)
            {
                pkCurso.Items.Add(item.NomeCurso);
                ListaCursos.Add(item);
            }
            // Selecting the first course raises the picker's selection change, which loads that
            // course's periods.
            pkCurso.SelectedIndex = 0;
        }

        public void OnSelectCurso(Object sender, EventArgs e)
        {
            // SelectedIndex lines up with ListaCursos because both were filled in the same loop.
            myCurso = ListaCursos[pkCurso.SelectedIndex];
            CarregarPeriodos(myCurso.CodigoCurso);
        }

        private void CarregarPeriodos(String codigoCurso)
        {
            IPeriodoLetivoApplication periodoLetivoApplication = FactoryApplication.GetInstance().getPeriodoLetivoApplication();
            var lista = periodoLetivoApplication.RetornaPeriodo(codigoCurso);
            ListaPeriodos = new List<PeriodoLetivo>();
            // The selection is reset to -1 before the items are cleared. OnSelectPeriodo then
            // skips the change instead of indexing a list that is being rebuilt.
            if (!pkPeriodo.SelectedIndex.Equals(-1))
            {
                pkPeriodo.SelectedIndex = -1;
            }

            pkPeriodo.Items.Clear();
            foreach (var item in lista)
            {
                // Shown in upper case, while the stored DescricaoPeriodoLetivo keeps its original
                // casing.
                pkPeriodo.Items.Add(item.DescricaoPeriodoLetivo.ToUpper());
                ListaPeriodos.Add(item);
            }
            pkPeriodo.SelectedIndex = 0;
        }

        public void OnSelectPeriodo(Object sender, EventArgs e)
        {
            // -1 appears while the list is being reset, and there is no entry to read then.
            if (!pkPeriodo.SelectedIndex.Equals(-1))
            {
                myPeriodo = ListaPeriodos[pkPeriodo.SelectedIndex];
            }
        }

        public async void BtnSalvar(Object sender, EventArgs e)
        {
            minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                // With no course list loaded (a failed sync) nothing is chosen, and the saved
                // choice must not be deleted.
                if (myCurso == null || myPeriodo == null)
                {
                    await DisplayAlert("Alerta", "Selecione o curso e o período letivo.", "OK");
                    return;
                }
                ICursoPeriodoApplication configuracaoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
                // All configuration rows are removed before the single new one is added. The store
                // then holds one CursoPeriodo, which ConsultarControleOnline reads with First.
                configuracaoApplication.DeletaAll();
                slConteudo.IsVisible = false;
                CursoPeriodo cursoPeriodo = new CursoPeriodo();
                cursoPeriodo.CodigoCurso = myCurso.CodigoCurso;
                cursoPeriodo.CodigoPeriodoLetivo = myPeriodo.CodigoPeriodoLetivo;
                cursoPeriodo.IdPerlet = myPeriodo.IdPerlet;
                cursoPeriodo.DescricaoPeriodoLetivo = myPeriodo.DescricaoPeriodoLetivo;
                cursoPeriodo.NomeCurso = myCurso.NomeCurso;
                cursoPeriodo.ControleOnline = controleOnline;
                configuracaoApplication.Add(cursoPeriodo);
                // Sends text such as "Engenharia - P1" (course name and period code) to the master
                // page label.
                AtualizarLabelMaster(myCurso.NomeCurso + " - " + myPeriodo.CodigoPeriodoLetivo);
                if (controleOnline.Equals("On"))
                {
                    // In online mode no course data is downloaded here, and the local data is
                    // cleared with the false flag before navigating.
                    FunctionUtils.LimparBanco(false);
                    if (PosLogin.Equals(true))
                    {
                        // After login the master menu is replaced, so it reflects the newly saved
                        // configuration.
                        App.UpdateMasterPage(new MenuPage());
                    }
                    await App.NavegarPaginaMasterDetail(new DisciplinaPage(), true);
                }
                else
                {
                    slConteudo.IsVisible = false;
                    btnSalvarConfig.IsVisible = false;
                    // The bar is hidden during the download, so the user cannot leave while it
                    // runs.
                    NavigationPage.SetHasNavigationBar(this, false);
                    myIndicator.IsVisible = true;
                    myIndicator.IsRunning = true;
                    Autenticacao autenticacao = new Autenticacao();
                    // Read here, since SincronizarCursos assigns myUser only on its connected branch
                    // and the page may have been opened offline.
                    myUser = FactoryApplication.GetInstance().getUsuarioApplication().GetAll().ToList().First();
                    autenticacao.NumRegistroRM = myUser.NumRegistroRM;
                    autenticacao.CodigoCurso = cursoPeriodo.CodigoCurso;
                    autenticacao.PeriodoLetivo = cursoPeriodo.CodigoPeriodoLetivo;
                    ISincronizarApplication sincronizarApplication = FactoryApplication.GetInstance().getSincronizarApplication();
                    // The full course sync runs on a worker thread, keeping the indicator
                    // animated. Navigation happens only when it returns "Sucesso"; otherwise the
                    // form comes back as it was and the returned text is shown as the alert message.
                    var retorno = await Task.Run(() => sincronizarApplication.SincronizarDadosCurso(autenticacao, true));
                    if (retorno.Equals("Sucesso"))
                    {
                        if (PosLogin.Equals(true))
                        {
                            App.UpdateMasterPage(new MenuPage());
                        }
                        await App.NavegarPaginaMasterDetail(new DisciplinaPage(), true);
                    }
                    else
                    {
                        myIndicator.IsVisible = false;
                        myIndicator.IsRunning = false;
                        slConteudo.IsVisible = true;
                        btnSalvarConfig.IsVisible = true;
                        // The page opened after login has no navigation bar.
                        NavigationPage.SetHasNavigationBar(this, !PosLogin);
                        await DisplayAlert("Alerta", retorno, "OK");
                    }
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Para fazer o sincronismo você precisa estar conectado a internet.", "OK");
            }
        }

        private void SalvarOnline()
        {

        }

        private void AtualizarLabelMaster(String testo)
        {
            // Publishes the text under the "MyCommandName" key through MessagingCenter. Any
            // subscriber registered for ConfiguracaoPage with a String argument receives it.
            MessagingCenter.Send<ConfiguracaoPage, String>(this, "MyCommandName", testo);
        }

        /// <summary>
        /// Keeps the two switches opposite each other and controleOnline in step with whichever one
        /// is on.
        /// </summary>
        private void OnSwOnlineChange(Object sender, EventArgs args)
        {
            if (swOnline.IsToggled.Equals(true))
            {
                controleOnline = "On";
                swOffline.IsToggled = false;
            }
            else
            {
                controleOnline = "Off";
                swOffline.IsToggled = true;
            }
        }

        /// <summary>
        /// Mirror of OnSwOnlineChange: turning offline on sets "Off" and turns online off, and
        /// turning it off does the reverse.
        /// </summary>
        private void OnSwOfflineChange(Object sender, EventArgs args)
        {
            if (swOffline.IsToggled.Equals(true))
            {
                controleOnline = "Off";
                swOnline.IsToggled = false;
            }
            else
            {
                controleOnline = "On";
                swOnline.IsToggled = true;
            }
        }

        /// <summary>
        /// Logs out: clears the local store with the true flag, resets the menu through
        /// MenuPage(false), and goes to the login page.
        /// </summary>
        private async void OnClickSair(Object sender, EventArgs args)
        {
            FunctionUtils.LimparBanco(true);
            App.UpdateMasterPage(new MenuPage(false));
            await App.NavegarPaginaMasterDetail(new LoginPage(), true);
        }
    }
}
