/*
 * Builds the side menu of the master-detail shell: a header with the course label and the
 * student's name and photo, and a fixed list of twelve entries. Tapping an entry navigates through
 * App.NavegarPaginaMasterDetail to the page whose entry Text matches. Five of those destinations
 * first check for a network connection. When the page appears it reloads everything, unless it was
 * built with Autenticacao false, in which case the header is blanked. CarregarLista also fills the
 * static NomeCurso, PeriodoAtual and NomeAluno, which are shared across all instances. The course
 * label can also be replaced later by MessagingCenter messages sent from ConfiguracaoPage and
 * SincronismoPage.
 */
using PortalProject.Appli.Utils;
using PortalProject.Appli.ViewModel;
using PortalProject.Paginas.AtividadePaginas;
using PortalProject.Paginas.ConfiguracaoPaginas;
using PortalProject.Paginas.FinanceiroPaginas;
using PortalProject.Paginas.FrequenciaPaginas;
using PortalProject.Paginas.NotaPaginas;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using Plugin.Connectivity;
using PortalProject.Paginas.HorarioPaginas;
using PortalProject.Paginas.DisciplinaPaginas;
using PortalProject.Paginas.PlanoEnsinoPaginas;
using PortalProject.Paginas.UniSolicitacaoPaginas;
using PortalProject.Paginas.NotificacaoPaginas;
using PortalProject.Paginas.BibliotecaPaginas;
using PortalProject.Data.Business;
using System.Linq;
using PortalProject.Paginas.ForumPaginas;

namespace PortalProject.Paginas.MasterDetailPaginas {
    public partial class MenuPage : ContentPage {
        private List<MMenu> myMenu;
        /// <summary>
        /// When false, OnAppearing clears the header labels and does not build the menu list.
        /// </summary>
        private bool Autenticacao;
        /// <summary>
        /// Static, so the value set by whichever instance loaded last is visible through the type.
        /// It stays null until CarregarLista has run.
        /// </summary>
        public static String NomeCurso;
        public static String PeriodoAtual;
        public static String NomeAluno;

        private Usuario myUser;

        /// <summary>
        /// Only this constructor disables the selection highlight. It also turns loading on by
        /// setting Autenticacao to true.
        /// </summary>
        public MenuPage() {
            InitializeComponent();
            DesabilitarSelecao();
            Autenticacao = true;
            //Assinar
            MessagingCenter.Subscribe<ConfiguracaoPage, string>(this, "MyCommandName", (sender, arg) => {
                lbCurso.Text = arg;
            });
            //Assinar
            MessagingCenter.Subscribe<SincronismoPage, string>(this, "MudarCursoPeriodo", (sender, arg) => {
                lbCurso.Text = arg;
            });
        }
        /// <summary>
        /// The caller decides whether OnAppearing loads data. Both MessagingCenter subscriptions
        /// are still registered, so the label can be filled by a message even when Autenticacao is
        /// false.
        /// </summary>
        public MenuPage(bool Autenticacao) {
            InitializeComponent();
            this.Autenticacao = Autenticacao;
            //Assinar
            MessagingCenter.Subscribe<ConfiguracaoPage, string>(this, "MyCommandName", (sender, arg) => {
                lbCurso.Text = arg;
            });
            //Assinar
            MessagingCenter.Subscribe<SincronismoPage, string>(this, "MudarCursoPeriodo", (sender, arg) => {
                lbCurso.Text = arg;
            });
        }
        /// <summary>
        /// Removes only the ConfiguracaoPage "MyCommandName" subscription, and only when disposing
        /// is true. The "MudarCursoPeriodo" subscription is not touched here.
        /// </summary>
        public void Dispose(bool disposing) {
            if (disposing)  {
                MessagingCenter.Unsubscribe<ConfiguracaoPage>(this, "MyCommandName");
            }
        }
        private bool minhaConexao;
        private void IniciarTela() {
            IUsuarioApplication usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
            // Needs at least one stored user, because First throws on an empty sequence.
            myUser = usuarioApplication.GetAll().ToList().First();
            NomeAluno = myUser.NomeUsuario;

            minhaConexao = CrossConnectivity.Current.IsConnected;
            if(minhaConexao.Equals(true)) {
                // The photo URL is URLUtils.UrlImagemAluno with the user ID appended. For example,
                // ID 42 gives the prefix followed by "42". Offline, the bundled coruja.jpg is
                // shown instead.
                ImgUsuario.Source = URLUtils.UrlImagemAluno + myUser.ID_Usuario;
            } else {
                ImgUsuario.Source = "coruja.jpg";
            }

            lbNomeAluno.Text = NomeAluno;
        }

        protected override void OnAppearing() {
            base.OnAppearing();

            if (Autenticacao.Equals(false)) {
                lbCurso.Text = "";
                lbNomeAluno.Text = "";
            } else {
                CarregarLista();
            }
        }

        private void CarregarLista() {
            //Curso e Periodo
            ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
            // The course period comes from RetornaCursoPeriodo here, not from the first stored
            // record as in HorarioPage.
            CursoPeriodo myCurso = cursoPeriodoApplication.RetornaCursoPeriodo();

            NomeCurso = myCurso.NomeCurso;
            PeriodoAtual = myCurso.DescricaoPeriodoLetivo;

            // For example, "Direito" with period code "ABC" shows "Direito - ABC". PeriodoAtual
            // keeps the description, while the label shows the code.
            lbCurso.Text = NomeCurso + " - " + myCurso.CodigoPeriodoLetivo;

            //Dados do Aluno
            IniciarTela();

            // Menu
            myMenu = new List<MMenu>();
            // The entries are rebuilt on every appearance, so each reload creates a fresh list for
            // ItemsSource.
            MMenu myMenuItemHome = new MMenu {
                Text = "HOME",
                Icon = "inicio.png"
            };

            MMenu myMenuItemNota = new MMenu {
                Text = "NOTAS",
                Icon = "nota.png"
            };

            MMenu myMenuItemAtividade = new MMenu {
                Text = "ATIVIDADES",
                Icon = "atividade.png"
            };

            MMenu myMenuItemFrequencia = new MMenu {
                Text = "FREQUÊNCIA",
                Icon = "frequencia.png"
            };

            MMenu myMenuItemBiblioteca = new MMenu {
                Text = "BIBLIOTECA",
                Icon = "biblioteca.png"
            };

            MMenu myMenuItemPensino = new MMenu {
                Text = "PLANO DE ENSINO",
                Icon = "pensino.png"
            };

            MMenu myMenuItemFinanceiro = new MMenu {
                Text = "FINANCEIRO",
                Icon = "financeiro.png"
            };

            MMenu myMenuItemHorario = new MMenu {
                Text = "HORÁRIO",
                Icon = "horario.png"
            };

            MMenu myMenuItemSolicitacao = new MMenu {
                Text = "SOLICITAÇÕES",
                Icon = "solicitacao.png"
            };
            MMenu myMenuItemNotificacao = new MMenu {
                Text = "NOTIFICAÇÕES",
                Icon = "notificacao.png"
            };

            MMenu myMenuItemConfiguracao = new MMenu {
                Text = "CONFIGURAÇÕES",
                Icon = "configuracao.png"
            };

            MMenu myMenuItemForum = new MMenu {
                Text = "FORUM",
                Icon = "chat.png"
            };
            
            // The order of the Add calls sets the display order, so FORUM appears before
            // NOTIFICAÇÕES even though it is declared after them.
            myMenu.Add(myMenuItemHome);
            myMenu.Add(myMenuItemNota);
            myMenu.Add(myMenuItemAtividade);
            myMenu.Add(myMenuItemFrequencia);
            myMenu.Add(myMenuItemBiblioteca);
            myMenu.Add(myMenuItemPensino);
            myMenu.Add(myMenuItemFinanceiro);
            myMenu.Add(myMenuItemHorario);
            myMenu.Add(myMenuItemSolicitacao);
            myMenu.Add(myMenuItemForum);
            myMenu.Add(myMenuItemNotificacao);
            myMenu.Add(myMenuItemConfiguracao);

            lista_menu.ItemsSource = myMenu;
        }

        private string GerarMenu() {
            return "Sucesso";
        }

        /// <summary>
        /// Selection is cleared at once so no row stays highlighted. Navigation is driven by the
        /// tapped item in OnClickMenu, not by the selection.
        /// </summary>
        private void DesabilitarSelecao() {
            lista_menu.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };
        }

        /// <summary>
        /// Each entry's displayed Text is also its dispatch key, so renaming a menu entry means
        /// changing the matching string here. The checks are separate ifs rather than else-ifs, but
        /// the texts are all different, so at most one branch runs for a given tap.
        /// </summary>
        private async void OnClickMenu(object sender, ItemTappedEventArgs args) {
            var myMenuItem = args.Item as MMenu;

            if (myMenuItem.Text.Equals("HOME")) {
                await App.NavegarPaginaMasterDetail(new DisciplinaPage(), true);
            }
            if (myMenuItem.Text.Equals("TESTE")) {
                await App.NavegarPaginaMasterDetail(new UniSolicitacaoAnexoPage(), true);
            }
            if (myMenuItem.Text.Equals("NOTAS")) {
                await App.NavegarPaginaMasterDetail(new NotaPage(), true);
            }
            if (myMenuItem.Text.Equals("ATIVIDADES")) {
                await App.NavegarPaginaMasterDetail(new AtividadePage(), true);
            }
           if (myMenuItem.Text.Equals("FREQUÊNCIA")) {
                await App.NavegarPaginaMasterDetail(new FrequenciaPage(), true);
            }
            if (myMenuItem.Text.Equals("CONFIGURAÇÕES")) {
                await App.NavegarPaginaMasterDetail(new ConfiguracaoPage(), true);
            }
            if (myMenuItem.Text.Equals("HORÁRIO")) {
                await App.NavegarPaginaMasterDetail(new HorarioPage(), true);
            }
            // NOTIFICAÇÕES, PLANO DE ENSINO, SOLICITAÇÕES, FINANCEIRO and FORUM check connectivity
            // at tap time and show an alert instead of navigating when offline. The other entries
            // navigate without checking.
            if (myMenuItem.Text.Equals("NOTIFICAÇÕES")) {
                minhaConexao = CrossConnectivity.Current.IsConnected;
                if(minhaConexao.Equals(true)) {
                    await App.NavegarPaginaMasterDetail(new NotificacaoPage(), true);
                } else {
                    await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
                }
                
            }
            if (myMenuItem.Text.Equals("PLANO DE ENSINO")) {
                minhaConexao = CrossConnectivity.Current.IsConnected;
                if (minhaConexao.Equals(true)) {
                    await App.NavegarPaginaMasterDetail(new PlanoEnsinoPage(), true);
                } else {
                    await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
                }
                
            }
            if (myMenuItem.Text.Equals("SOLICITAÇÕES")) {
                minhaConexao = CrossConnectivity.Current.IsConnected;
                if (minhaConexao.Equals(true)) {
                    await App.NavegarPaginaMasterDetail(new UniSolicitacaoPage(), true);
                } else {
                    await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
                }
                
            }
            if (myMenuItem.Text.Equals("FINANCEIRO")) {
                minhaConexao = CrossConnectivity.Current.IsConnected;
                if (minhaConexao.Equals(true)) {
                    await App.NavegarPaginaMasterDetail(new FinanceiroPage(), true);
                } else {
                    await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
                }
                
            }
            if (myMenuItem.Text.Equals("BIBLIOTECA")) {
                await App.NavegarPaginaMasterDetail(new BibliotecaPage(), true);
            }
            if (myMenuItem.Text.Equals("FORUM")) {
                minhaConexao = CrossConnectivity.Current.IsConnected;
                if (minhaConexao.Equals(true)) {
                    await App.NavegarPaginaMasterDetail(new ForumPage(), true);
                } else {
                    await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
                }
            }
        }
    }

}
