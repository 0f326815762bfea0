/*
 * Shows the class schedule for the current course period, either from locally stored data or
 * fetched from the server. The constructor reads the first stored course-period record once, and
 * every OnAppearing calls CarregarLista again, which picks the source from that record's
 * ControleOnline flag. The online path checks connectivity, builds an Autenticacao from the first
 * stored user and the period code, and builds OnHorario on a background thread while a busy
 * indicator hides the content. A toolbar button opens the sync popup with "Horario" as its
 * argument.
 */
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using System.Linq;
using Plugin.Connectivity;
using PortalProject.Paginas.ConfiguracaoPaginas;
using PortalProject.Appli.ServiceRequest;

namespace PortalProject.Paginas.HorarioPaginas {
    public partial class HorarioPage : ContentPage {
        Autenticacao autenticacao;
        private bool minhaConexao;
        CursoPeriodo myCursoPeriodo;

        public HorarioPage() {
            InitializeComponent();
            DesabilitarSelecao();
            AdicionarToolbarItem();

            //Curso Periodo
            ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
            // Needs at least one stored course-period record, because First throws
            // InvalidOperationException on an empty sequence. The record is read only here, so
            // each OnAppearing reuses the same flag and period code.
            myCursoPeriodo = cursoPeriodoApplication.GetAll().ToList().First();
        }
        protected override void OnAppearing() {
            base.OnAppearing();

            CarregarLista();
        }

        /// <summary>
        /// This is async void because Command accepts an Action, so the popup push runs as
        /// fire-and-forget from the toolbar tap.
        /// </summary>
        private async void OnClickConfig() {
            await PopupNavigation.PushAsync(new SincronismoPage("Horario"), true);
        }

        private void AdicionarToolbarItem() {
            // Adicionar MenuItem (Sincronismo) na Toolbar
            
            this.ToolbarItems.Add(new ToolbarItem {
                Icon = "sincronizacao.png",
                Order = ToolbarItemOrder.Primary,
                Command = new Command(OnClickConfig),
            });
        }

        private void CarregarLista() {
            // Only the exact, case-sensitive string "On" takes the online path; any other value
            // reads local data.
            if(myCursoPeriodo.ControleOnline.Equals("On")) {
                ListarOnline();
            } else {
                ListarOffline();
            }
        }

        private void ListarOffline() {
            MHorario myHorario = new MHorario();

            var result = myHorario.All;

            int Conta = result.Count();
            // When the result is empty, only the label text is set and ItemsSource keeps whatever
            // it held before.
            if (Conta.Equals(0)) {
                lbHorario.Text = "Horário ainda não disponível para esse período letivo.";
            } else {
                //Listar Horario
                lista_horarios.ItemsSource = result;
            }
        }

        private async void ListarOnline() {
            minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true)) {
                slConteudo.IsVisible = false;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                IUsuarioApplication usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                var myUser = usuarioApplication.GetAll().ToList().First();
            
                //Preencher Autenticação
                autenticacao = new Autenticacao();
                autenticacao.NumRegistroRM = myUser.NumRegistroRM;
                autenticacao.PeriodoLetivo = myCursoPeriodo.CodigoPeriodoLetivo;

                // OnHorario is built inside Task.Run so its work runs off the UI thread while the
                // indicator animates. The code after the await changes controls again, so it
                // relies on resuming on the UI thread.
                var myHorarios = await Task.Run(() => new OnHorario(autenticacao));

                // The content and indicator are restored before the result is checked, so both the
                // success path and the failure path leave the page interactive.
                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // A non-empty Message is treated as failure: the list and label are left
                // unchanged and the message is shown.
                if (myHorarios.Message.Equals("")) {
                    var result = myHorarios.All;

                    int Conta = result.Count();
                    if (Conta.Equals(0)) {
                        lbHorario.Text = "Horário ainda não disponível para esse período letivo.";
                    } else {
                        lista_horarios.ItemsSource = result;
                    }
                } else {
                    await DisplayAlert("Alerta", myHorarios.Message, "OK");
                }
            } else {
                await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
            }
        }

        private void DesabilitarSelecao() {
            // Clearing the selection as soon as it is made keeps schedule rows from staying
            // highlighted.
            lista_horarios.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };
        }

    }
}
