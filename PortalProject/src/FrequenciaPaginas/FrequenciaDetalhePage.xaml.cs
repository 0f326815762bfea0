/*
 * Shows the absences of one discipline and opens the lesson details for a tapped absence. The
 * period's ControleOnline value decides the mode. When it is "On", the list comes from a remote
 * call built from the DisciplinaFrequencia and Autenticacao given to the second constructor.
 * Otherwise it comes from local storage, keyed by the MFrequencia given to the first constructor.
 * Each constructor fills only the fields its own mode reads, so the constructor used must match
 * the period's mode, and taps are routed by the same check to AulaPage or to an alert.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using Plugin.Connectivity;
using PortalProject.Paginas.AulaPaginas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.FrequenciaPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrequenciaDetalhePage : ContentPage
    {

        /// <summary>
        /// autenticacao and myFrequencia are set only by the online constructor and read only by
        /// ListarOnline; myMFrequencia is set only by the offline constructor and read only by
        /// ListarOffline.
        /// </summary>
        private Autenticacao autenticacao;
        private CursoPeriodo cursoPeriodo;
        private DisciplinaFrequencia myFrequencia;
        private MFrequencia myMFrequencia;

        public FrequenciaDetalhePage(MFrequencia myMFrequencia, CursoPeriodo cursoPeriodo)
        {
            InitializeComponent();
            // Must come after InitializeComponent, because lista_faltas exists only once the XAML
            // has been loaded.
            DesabilitarSelecao();
            this.myMFrequencia = myMFrequencia;
            this.cursoPeriodo = cursoPeriodo;
            lbDisciplina.Text = "DISCIPLINA: " + myMFrequencia.NomeDisciplina;


        }

        public FrequenciaDetalhePage(DisciplinaFrequencia myFrequencia, Autenticacao autenticacao, CursoPeriodo cursoPeriodo)
        {
            InitializeComponent();
            DesabilitarSelecao();

            lbDisciplina.Text = "DISCIPLINA: " + myFrequencia.NomeDisciplina;

            this.myFrequencia = myFrequencia;
            this.autenticacao = autenticacao;
            this.cursoPeriodo = cursoPeriodo;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning from AulaPage reloads the list.
            CarregarLista();
        }

        private async void CarregarLista()
        {
            if (cursoPeriodo.ControleOnline.Equals("On"))
            {
                ListarOnline();
            }
            else
            {
                ListarOffline();
            }
        }

        private void ListarOffline()
        {
            IAulaFrequenciaApplication frequenciaApplication = FactoryApplication.GetInstance().getAulaFrequenciaApplication();
            // The stored absences are looked up by discipline code and materialized with ToList
            // before being bound to the ListView.
            List<AulaFrequencia> faltas = frequenciaApplication.GetFaltasByDisciplina(this.myMFrequencia.CodigoDisciplina).ToList();
            lista_faltas.ItemsSource = faltas;
        }

        private async void ListarOnline()
        {

            bool minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            {
                // The content is hidden and the spinner shown while the request runs on a worker
                // thread; both are restored right after the await, before the result is checked,
                // so they are reset even when an alert follows.
                slConteudo.IsVisible = false;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                // Atribuindo valores a classe de request do business faltas
                NotaRequest notaRequest = new NotaRequest();
                notaRequest.Autenticacao = this.autenticacao;
                notaRequest.IdTurmaDisc = this.myFrequencia.IdTurmaDisc;

                // Instanciando a requisição que vai fazer
                IAulaFrequenciaApplication frequenciaApplication = FactoryApplication.GetInstance().getAulaFrequenciaApplication();

                // Controlando a thread e chamando o método para retornar a frequencia.
                FaltaResponse retorno = await Task.Run(() => frequenciaApplication.RetornarFrequencia(notaRequest));

                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // Validação do retorno
                if (retorno.Message.Equals(""))
                {
                    if (retorno.Faltas.Count().Equals(0))
                    {
                        // With no absences, the discipline label itself is overwritten with the
                        // notice, and nothing is bound.
                        lbDisciplina.Text = "Faltas ainda não disponíveis para esse período letivo.";
                    }
                    else
                    {
                        this.lista_faltas.ItemsSource = retorno.Faltas;
                    }
                }
                else
                {
                    await this.DisplayAlert("Alerta!", retorno.Message, "OK");
                    return;
                }
            }
            else
            {
                await this.DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
                return;
            }
        }

        private void DesabilitarSelecao()
        {
            // Clearing SelectedItem removes the highlight after each selection, while taps are
            // still handled through ItemTapped.
            this.lista_faltas.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }


        private async void OnClickFalta(object sender, ItemTappedEventArgs args)
        {
            if (cursoPeriodo.ControleOnline.Equals("On"))
            {
                // Online items are Falta objects, where a CodigoAula of 0 means no lesson is
                // linked: CodigoAula 0 shows the alert, while 15 opens AulaPage.
                Falta myFalta = args.Item as Falta;

                // Chamando a tela de detalhe caso tenha uma aula cadastrada
                if (!myFalta.CodigoAula.Equals(0))
                {
                    await Navigation.PushAsync(new AulaPage(myFalta, cursoPeriodo));
                }
                else
                {
                    await this.DisplayAlert("Alerta", "Aula ainda não disponível no Plano de Aula da disciplina.", "OK");
                    return;
                }
            }
            else
            {
                AulaFrequencia myAulaFrequencia = args.Item as AulaFrequencia;

                // Chamando uma consulta na classe de application.
                IAulaApplication aulaApplication = FactoryApplication.GetInstance().getAulaApplication();
                IEnumerable<Aula> aulas = aulaApplication.RetornaDetalheAula(myAulaFrequencia.CodigoAulaFrequencia);

                // Chamando a tela de detalhe caso tenha uma aula cadastrada
                if (!aulas.Count().Equals(0) && aulas.Count().Equals(1))
                {
                    Aula myAula = aulas.ToList().First();
                    await Navigation.PushAsync(new AulaPage(myAula, cursoPeriodo));
                }
                else
                {
                    await this.DisplayAlert("Alerta", "Aula ainda não disponível no Plano de Aula da disciplina.", "OK");
                    return;
                }
            }
        }

    }
}
