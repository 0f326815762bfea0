using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.Utils;
using PortalProject.Data.Business;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.ConfiguracaoPaginas
{
    /// <summary>
    /// Classe responsável pela Página Sincronismo, ela é responsável por obter informações de processo
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SincronismoPage : PopupPage
    {
        //Variáveis
        bool minhaConexao;
        List<Curso> ListaCursos;
        IUsuarioApplication usuarioApplication;
        Usuario myUser;
        Curso myCurso;
        PeriodoLetivo myPeriodo;
        CursoPeriodo myCursoPeriodo;
        /// <summary>
        /// Construtor
        /// </summary>
        public SincronismoPage(string Pagina)
        {
            InitializeComponent();
            this.Pagina = Pagina; //Variável para carregar a pagina para não ter que puxar uma por uma
            TravarVoltar = false; //Variável para travar o botão de voltar do Android
            //Pega o periodo carregado
            ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
            // Reads the course/term record saved earlier. First() throws if none exists, so one
            // must already be stored before this popup opens. Its ControleOnline value is kept
            // here because BtnSalvar deletes that record before writing the new one.
            myCursoPeriodo = cursoPeriodoApplication.GetAll().ToList().First();
            //Obtém Informação Cursos
            SincronizarCursos();
        }
        /// <summary>
        /// Sincroniza os dados quando conectado e carrega a lista de cursos para exibir na tela
        /// </summary>
        async void SincronizarCursos()
        {
            //Verifica se eu estou conectado a internet, para fazer a sincronização da tela primeiro                        
            minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                slConteudo.IsVisible = false;
                btnSalvarConfig.IsVisible = false;

                usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                Autenticacao myAut = new Autenticacao();
                myUser = usuarioApplication.GetAll().First();
                myAut.NumRegistroRM = myUser.NumRegistroRM;
                // The sync runs on a worker thread so the indicator keeps spinning. After the
                // await, execution returns to the UI context, which the control updates below
                // require.
                string retorno = await Task.Run(() => App.SincronizarApp(myAut));

                // The form is shown again whether or not the sync succeeded. Only on "Sucesso" are
                // the pickers filled. On any other result they stay as they were and the returned
                // text is shown as the alert message.
                slConteudo.IsVisible = true;
                btnSalvarConfig.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;
                // Success is signalled only by the exact string "Sucesso". Any other string is
                // treated as an error message to display.
                if (retorno.Equals("Sucesso"))
                {
                    //Inicia a tela
                    IniciarTela();
                }
                else
                {
                    await this.DisplayAlert("Alerta", retorno, "OK");
                }
            }
            else
            {
                IniciarTela();
            }
        }
        private void IniciarTela()
        {
            ICursoApplication aplication = FactoryApplication.GetInstance().getCursoApplication();
            var listaCursos = aplication.GetAll().ToList();
            ListaCursos = new List<Curso>();
            pkCurso.Items.Clear();
            foreach (var item in listaCursos)
            {
                pkCurso.Items.Add(item.NomeCurso);
                ListaCursos.Add(item);
            }
            //Dá um foco no primeiro Curso da lista
            pkCurso.SelectedIndex = 0;
        }
        /// <summary>
        /// Evento disparado quando a página é fechada
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        /// <summary>
        /// Método responsável por aplicar a animação
        /// </summary>
        protected override Task OnAppearingAnimationEnd()
        {
            return Content.FadeTo(1, 250);
        }
        /// <summary>
        /// Método responsável por aplicar a animação
        /// </summary>
        protected override Task OnDisappearingAnimationBegin()
        {
            return Content.FadeTo(0.5, 250);
        }
        /// <summary>
        /// Método responsável por clicar no botão de voltar do Android: protege esse evento
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the Android back press. While TravarVoltar is true, back
            // cannot close the popup during a running sync.
            return TravarVoltar;
        }
        /// <summary>
        /// Método responsável por travar o click de fora da tela
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            // Returning true lets a tap outside the popup close it. While the sync is locked, the
            // tap is ignored.
            if (TravarVoltar.Equals(true))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public void OnSelectCurso(object sender, EventArgs e)
        {
            //Pega o Curso selecionado na lista de cursos
            var curso = ListaCursos[pkCurso.SelectedIndex];
            //Coloca esse Curso na variável do Curso, importante para quando eu eu buscar por período letivo poder completar as informações do curso
            myCurso = curso;
            CarregarPeriodos(myCurso.CodigoCurso);
        }
        private void CarregarPeriodos(string codigoCurso)
        {
            //Carrega a lista de perído de acordo com o Curso passado como parametro
            IPeriodoLetivoApplication aplication = FactoryApplication.GetInstance().getPeriodoLetivoApplication();
            var listperiodos = aplication.RetornaPeriodo(codigoCurso);
            ListaPeriodos = new List<PeriodoLetivo>();
            // The selection is cleared to -1 before the items are cleared. OnSelectPeriodo then
            // fires with -1, and its guard ignores it instead of indexing into the new, still
            // empty ListaPeriodos.
            var indexPeriodo = pkPeriodo.SelectedIndex;
            if (!indexPeriodo.Equals(-1))
            {
                pkPeriodo.SelectedIndex = -1;
            }
            pkPeriodo.Items.Clear();
            foreach (var item in listperiodos)
            {
                pkPeriodo.Items.Add(item.DescricaoPeriodoLetivo.ToUpper());
                ListaPeriodos.Add(item);
            }
            //Focará sempre no primerio que é o mais recente
            pkPeriodo.SelectedIndex = 0;
        }
        public void OnSelectPeriodo(object sender, EventArgs e)
        {
            // A -1 index arrives when CarregarPeriodos resets the picker. In that case myPeriodo
            // keeps its previous value.
            if (!pkPeriodo.SelectedIndex.Equals(-1))
            {
                //Pega o periodo selecionado na lista de periodos
                var periodoletivo = ListaPeriodos[pkPeriodo.SelectedIndex];
                //Coloca esse Período na variável do Período
                myPeriodo = periodoletivo;
            }
        }
        /// <summary>
        /// Propriedades
        /// </summary>
        public List<PeriodoLetivo> ListaPeriodos { get; private set; }
        public bool TravarVoltar { get; private set; }
        public String Pagina { get; private set; }

        public async void BtnSalvar(object sender, EventArgs e)
        {
            minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                //Sem a lista de cursos (sincronismo que falhou) nada foi escolhido, e o Curso/Periodo salvo não pode ser apagado
                if (myCurso == null || myPeriodo == null)
                {
                    await this.DisplayAlert("Alerta", "Selecione o curso e o período letivo.", "OK");
                    return;
                }

                //Atualiza as configurações de Curso+Período na tela
                #region Atualiza as informações de Curso/Periodo
                //Apaga o atual para criar um atualizado lá na frente                
                ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
                // Deletes every stored course/term record so that the Add below leaves exactly
                // one. myCursoPeriodo still holds the old record in memory, which is why its
                // ControleOnline can still be copied after this call.
                cursoPeriodoApplication.DeletaAll();
                #endregion
                slConteudo.IsVisible = false;

                CursoPeriodo cursoPeriodo = new CursoPeriodo();
                cursoPeriodo.CodigoCurso = myCurso.CodigoCurso;
                cursoPeriodo.CodigoPeriodoLetivo = myPeriodo.CodigoPeriodoLetivo;
                cursoPeriodo.IdPerlet = myPeriodo.IdPerlet;
                cursoPeriodo.DescricaoPeriodoLetivo = myPeriodo.DescricaoPeriodoLetivo;
                cursoPeriodo.NomeCurso = myCurso.NomeCurso;
                // The online/offline mode is not chosen in this popup. It is carried over from the
                // record loaded in the constructor.
                cursoPeriodo.ControleOnline = myCursoPeriodo.ControleOnline;
                cursoPeriodoApplication.Add(cursoPeriodo);
                //Atualiza a tela Master
                AtualizarLabelMaster(myCurso.NomeCurso + " - " + myPeriodo.CodigoPeriodoLetivo);
                //Envia o Periodo e o Curso selecionado
                if (myCursoPeriodo.ControleOnline.Equals("On"))
                {
                    // In "On" mode there is no confirmation and no sync of term data. The local
                    // database is cleared through LimparBanco(false), and the requested page is
                    // opened.
                    FunctionUtils.LimparBanco(false);
                    await PopupNavigation.PopAsync();
                    ExibirPagina();
                }
                else
                {
                    string msg = "Deseja realmente sincronizar os dados? Pode levar até 30 segundos.";
                    bool resposta = await this.DisplayAlert("Alerta!", msg, "SIM", "NÃO");
                    if (resposta.Equals(true))
                    {
                        // Blocks back and outside taps until the sync result arrives. Both failure
                        // paths set it back to false.
                        TravarVoltar = true;
                        slConteudo.IsVisible = false;
                        btnSalvarConfig.IsVisible = false;
                        NavigationPage.SetHasNavigationBar(this, false);
                        myIndicator.IsVisible = true;
                        myIndicator.IsRunning = true;
                        //Sincronizar as informações de Disciplina
                        Autenticacao Autenticacao = new Autenticacao();
                        //Lido aqui, pois SincronizarCursos só o carrega quando conectado e o popup pode ter sido aberto sem conexão
                        myUser = FactoryApplication.GetInstance().getUsuarioApplication().GetAll().First();
                        Autenticacao.NumRegistroRM = myUser.NumRegistroRM;
                        Autenticacao.CodigoCurso = cursoPeriodo.CodigoCurso;
                        Autenticacao.PeriodoLetivo = cursoPeriodo.CodigoPeriodoLetivo;
                        ISincronizarApplication sincronizarApplication = FactoryApplication.GetInstance().getSincronizarApplication();
                        // The true flag is passed through to SincronizarDadosCurso unchanged. The
                        // course and term sent are the ones just saved, not the ones loaded at
                        // construction.
                        string retorno = await Task.Run(() => sincronizarApplication.SincronizarDadosCurso(Autenticacao, true));
                        if (retorno.Equals("Sucesso"))
                        {
                            // The popup is removed before the target page is opened, so the new
                            // page is not pushed underneath it.
                            await PopupNavigation.PopAsync();
                            ExibirPagina();
                        }
                        else
                        {
                            TravarVoltar = false;
                            await PopupNavigation.PopAsync();
                            // The alert is shown only after PopAsync completes.
                            await this.DisplayAlert("Alerta", retorno, "OK");
                        }
                    }
                    else
                    {
                        TravarVoltar = false;
                        await PopupNavigation.PopAsync();
                    }
                }
                
            }
            else
            {
                await this.DisplayAlert("Alerta", "Para fazer o sincronismo você precisa estar conectado a internet.", "OK");
            }
        }
        private async void ExibirPagina()
        {
            //Apenas carrega a página principal se eu não estiver na página de Configuração que clicou direto nela
            if (Pagina.Equals("Disciplina"))
            {
                await App.NavegarPaginaMasterDetail(new PortalProject.Paginas.DisciplinaPaginas.DisciplinaPage(), true);
            }
            if (Pagina.Equals("Atividade"))
            {
                await App.NavegarPaginaMasterDetail(new PortalProject.Paginas.AtividadePaginas.AtividadePage(), true);
            }
            if (Pagina.Equals("Nota"))
            {
                await App.NavegarPaginaMasterDetail(new PortalProject.Paginas.NotaPaginas.NotaPage(), true);
            }
            if (Pagina.Equals("Frequencia"))
            {
                await App.NavegarPaginaMasterDetail(new PortalProject.Paginas.FrequenciaPaginas.FrequenciaPage(), true);
            }
            if (Pagina.Equals("Horario"))
            {
                await App.NavegarPaginaMasterDetail(new PortalProject.Paginas.HorarioPaginas.HorarioPage(), true);
            }
            if (Pagina.Equals("PlanoEnsino"))
            {
                await App.NavegarPaginaMasterDetail(new PortalProject.Paginas.PlanoEnsinoPaginas.PlanoEnsinoPage(), true);
            }
        }
        private void AtualizarLabelMaster(string testo)
        {
            // Subscribers must use this same message key "MudarCursoPeriodo" and SincronismoPage
            // as the sender type to receive the new header text.
            MessagingCenter.Send(this, "MudarCursoPeriodo", testo);
        }

    }
}
