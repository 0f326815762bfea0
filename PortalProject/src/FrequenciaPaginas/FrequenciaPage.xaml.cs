/*
 * Lists the student's attendance per discipline and leads to the absence detail page. The
 * constructor loads the first stored CursoPeriodo, whose ControleOnline value ("On" or anything
 * else) picks online or offline mode for both loading and taps. Online loading builds an
 * Autenticacao from the first stored Usuario and fetches the frequencies remotely. It then
 * computes each discipline's percentage and colour and keeps the Autenticacao in a field that tap
 * handling later passes to FrequenciaDetalhePage. Offline loading reads stored MFrequencia rows,
 * and a toolbar button opens a synchronisation popup.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using PortalProject.Appli.ViewModel;
using Plugin.Connectivity;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using PortalProject.Paginas.ConfiguracaoPaginas;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.FrequenciaPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrequenciaPage : ContentPage
    {

        /// <summary>
        /// Filled only by ListarOnline; the online tap branch passes it on, relying on the list
        /// having been loaded before any item can be tapped.
        /// </summary>
        private Autenticacao autenticacao;
        private CursoPeriodo myCursoPeriodo;

        public FrequenciaPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because lista_frequencia exists only after the XAML
            // is loaded.
            DesabilitarSelecao();
            AdicionarToolbarItem();

            ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
            // First() throws on an empty sequence, so the page needs at least one stored
            // CursoPeriodo before it can be built.
            myCursoPeriodo = cursoPeriodoApplication.GetAll().ToList().First();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so the list and the Autenticacao are rebuilt after
            // returning from the detail page or from the popup.
            CarregarLista();

        }

        private async void OnClickConfig()
        {
            // Shown as an animated popup over the page, not pushed onto the navigation stack.
            await PopupNavigation.PushAsync(new SincronismoPage("Frequencia"), true);
        }

        private void AdicionarToolbarItem()
        {
            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "sincronizacao.png",
                Order = ToolbarItemOrder.Primary,
                Command = new Command(OnClickConfig)
            });
        }

        private void CarregarLista()
        {
            if (myCursoPeriodo.ControleOnline.Equals("On"))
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
            IEnumerable<MFrequencia> frequenciaIEnumerable = frequenciaApplication.RetornaFrequencia();

            if (frequenciaIEnumerable.Count().Equals(0))
            {
                lbFrequencia.Text = "Frequência ainda não disponível para esse período letivo.";
            }
            else
            {
                // The list is sorted alphabetically by discipline name; the query stays lazy and
                // is enumerated when the ListView reads it.
                this.lista_frequencia.ItemsSource = frequenciaIEnumerable.OrderBy(x => x.NomeDisciplina);
            }

        }

        private async void ListarOnline()
        {
            bool minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            {
                slConteudo.IsVisible = false;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                IUsuarioApplication usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // Uses the first stored user, so an empty user table makes First() throw.
                Usuario myUser = usuarioApplication.GetAll().ToList().First();

                // Preenchendo a classe de autenticação com o usuario
                this.autenticacao = new Autenticacao();
                // Only the registration number is set on the authentication object sent with the
                // request.
                this.autenticacao.NumRegistroRM = myUser.NumRegistroRM;

                // Preenchendo a classe de disciplina request com os parametros
                DisciplinaRequest disciplinaRequest = new DisciplinaRequest();
                disciplinaRequest.IdPerlet = myCursoPeriodo.IdPerlet;
                disciplinaRequest.CodigoCurso = myCursoPeriodo.CodigoCurso;
                disciplinaRequest.CodigoPeriodoLetivo = myCursoPeriodo.CodigoPeriodoLetivo;
                disciplinaRequest.autenticacao = this.autenticacao;

                // Instanciando a requisição que vai fazer
                IAulaFrequenciaApplication frequenciaApplication = FactoryApplication.GetInstance().getAulaFrequenciaApplication();

                // Controlando a thread e chamando o método para retornar a frequência
                FrequenciaResponse retorno = await Task.Run(() => frequenciaApplication.RetornarFrequencias(disciplinaRequest));

                // The content and spinner are restored before the result is inspected, so they are
                // reset on every outcome that returns from the call.
                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // Validação do retorno do método
                if (retorno.Mensagem.Equals(""))
                {
                    if (retorno.AulasFrequencia.Count().Equals(0))
                    {
                        lbFrequencia.Text = "Frequência ainda não disponíveis para esse período letivo.";

                    }
                    else
                    {
                        // Calculando a frequência das aulas das disciplinas
                        foreach (DisciplinaFrequencia frequencia in retorno.AulasFrequencia)
                        {
                            // The class count and the absence count give a decimal percentage,
                            // which drives both the displayed text and the colour.
                            decimal resultado = FunctionUtils.CalculaFrequencia(frequencia.QuantidadeAulas, frequencia.Falta);

                            // N2 keeps two decimals in the current culture, so 87.5 becomes
                            // "87.50", or "87,50" where a comma is the decimal separator.
                            frequencia.FrequenciaDisciplina = resultado.ToString("N2");
                            frequencia.CorFrequencia = FunctionUtils.RetornaCorFrequencia(resultado);
                        }

                        // The items are filled in place above, then sorted by name and
                        // materialized before binding.
                        this.lista_frequencia.ItemsSource = retorno.AulasFrequencia.OrderBy(x => x.NomeDisciplina).ToList();
                    }
                }
                else
                {
                    await this.DisplayAlert("Alerta!", retorno.Mensagem, "OK");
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
            this.lista_frequencia.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }

        private async void OnClickFrequencia(object sender, ItemTappedEventArgs args)
        {
            if (myCursoPeriodo.ControleOnline.Equals("On"))
            {
                DisciplinaFrequencia myFrequencia = args.Item as DisciplinaFrequencia;

                // Verifica se o aluno tem faltas na disciplina.
                if (myFrequencia.Falta.Equals(0))
                {
                    await this.DisplayAlert("Alerta", "Você não possui faltas nessa disciplina.", "OK");
                }
                else
                {
                    // Passes the Autenticacao built during online loading, which matches the
                    // detail page's online constructor.
                    await Navigation.PushAsync(new FrequenciaDetalhePage(myFrequencia, this.autenticacao, myCursoPeriodo));
                }

            }
            else
            {
                MFrequencia myMFrequencia = args.Item as MFrequencia;

                // Verifica se o aluno tem faltas na disciplina.
                if (myMFrequencia.Falta.Equals("0"))
                {
                    await this.DisplayAlert("Alerta", "Você não possui faltas nessa disciplina.", "OK");
                }
                else
                {
                    // Uses the detail page's offline constructor, which stores only the
                    // MFrequencia and the period.
                    await Navigation.PushAsync(new FrequenciaDetalhePage(myMFrequencia, myCursoPeriodo));
                }

            }
        }
    }
}
