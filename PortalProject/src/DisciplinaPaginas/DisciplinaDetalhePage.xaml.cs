/*
 * Shows the lesson list for one discipline, loaded each time the page appears from either local
 * data or a remote request, depending on the course period's ControleOnline flag. The constructor
 * stores the discipline, authentication and course period that the loaders and the tap handler
 * read later. The online path checks connectivity, shows a busy indicator and builds the lesson
 * object on a worker thread. It then fills the list or shows the returned message in an alert.
 * Tapping a lesson pushes AulaPage with the same authentication and course period.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using PortalProject.Paginas.AulaPaginas;
using PortalProject.Paginas.ConfiguracaoPaginas;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.DisciplinaPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisciplinaDetalhePage : ContentPage
    {
        //Variaves auxiliares
        private Disciplina disciplina;
        private Autenticacao autenticacao;
        private CursoPeriodo cursoPeriodo;
        /// <summary>
        /// Overwritten on every online load and read only inside ListarOnline.
        /// </summary>
        private bool minhaConexao;
        private AulaS myAulaS;
        public DisciplinaDetalhePage(Disciplina disciplina, Autenticacao autenticacao, CursoPeriodo cursoPeriodo)
        {
            InitializeComponent();
            // Must come after InitializeComponent, which assigns the XAML-named lista_aulas that
            // the handler is attached to.
            DesabilitarSelecao();
            this.disciplina = disciplina;
            this.autenticacao = autenticacao;
            this.cursoPeriodo = cursoPeriodo;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including the return from AulaPage, so the list is rebuilt
            // each time instead of once in the constructor.
            CarregarLista();
        }
        private void CarregarLista()
        {
            // String Equals is ordinal and case-sensitive, so any value other than exactly "On"
            // takes the offline path.
            if (cursoPeriodo.ControleOnline.Equals("On"))
            {//Trabalha Online 
                ListarOnline();
            }
            else
            {//Trabalha Offline
                ListarOffline();
            }
        }
        private void ListarOffline()//Metodo local da lista de aulas.
        {
            // Lessons are looked up by CodigoDisciplina alone, which the offline Disciplina built
            // by DisciplinaPage does carry.
            List<MAula> aulas = new MAula(disciplina.CodigoDisciplina,true).All;
            // With no lessons only the label changes, and ItemsSource keeps whatever it held
            // before.
            if (aulas.Count().Equals(0))
            {
                lbDisciplina.Text = "Plano de aula ainda não disponível para essa disciplina.";
            }
            else
            {
                lbDisciplina.Text = "DISCIPLINA: " + disciplina.NomeDisciplina;
                lista_aulas.ItemsSource = aulas;
            }
        }
        /// <summary>
        /// As async void, this returns to CarregarLista at its first await, so OnAppearing finishes
        /// before the lessons arrive.
        /// </summary>
        private async void ListarOnline()//Metodo local da lista de aulas.
        {
            minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                slConteudo.IsVisible = false;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                AulaRequest aulaRequest = new AulaRequest();
                aulaRequest.autenticacao = autenticacao;
                aulaRequest.IdPerlet = cursoPeriodo.IdPerlet.ToString();
                aulaRequest.IdTurmaDisc = disciplina.IdTurmaDisc;
                // The OnAula constructor performs the request, so it runs on a worker thread; the
                // code after the await resumes on the UI thread, where the indicator and list may
                // be updated.
                OnAula myAulas = await Task.Run(() => RetornaAulas(aulaRequest));
                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;
                // An empty Message means success; any other text is shown as-is in the alert, and
                // the list is left unchanged.
                if (myAulas.Message.Equals(""))
                {
                    List<OnAula> aulas = myAulas.All;
                    if (aulas.Count().Equals(0))
                    {
                        lbDisciplina.Text = "Plano de aula ainda não disponível para essa disciplina.";
                    }
                    else
                    {
                        lbDisciplina.Text = "DISCIPLINA: " + disciplina.NomeDisciplina;
                        lista_aulas.ItemsSource = aulas;
                    }
                }
                else
                {
                    await DisplayAlert("Alerta",myAulas.Message, "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta","Sem conexão com a internet.", "OK");
            }
        }
        private OnAula RetornaAulas(AulaRequest aulaRequest)
        {
            return new OnAula(aulaRequest);
        }
        private void DesabilitarSelecao()
        {
            // Clearing the selection as soon as it is made keeps a row from staying highlighted;
            // navigation is handled by the tap handler instead.
            lista_aulas.ItemSelected += (object sender, SelectedItemChangedEventArgs e) =>
               {
                   var list = (ListView)sender;
                   list.SelectedItem = null;
               };
        }
        private async void OnClickAula(object sender, ItemTappedEventArgs args)
        {
            
            //Se o curso for ONLINE, essa parte do codigo executa.
            if (cursoPeriodo.ControleOnline.Equals("On"))
            {
                myAulaS = args.Item as AulaS;
                await Navigation.PushAsync(new AulaPage(myAulaS, autenticacao, cursoPeriodo));

            }
            else
            {//Se o curso for OFFLINE, essa parte do codigo executa.
                Aula myAula = args.Item as Aula;
                await Navigation.PushAsync(new AulaPage(myAula, autenticacao, cursoPeriodo));
            }
        }

    }
}
