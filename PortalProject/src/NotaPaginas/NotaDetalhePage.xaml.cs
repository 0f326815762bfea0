/*
 * Shows the per-assessment grades of one discipline, and picks its data source from the course
 * period's ControleOnline flag each time the page appears. The two constructors set it up for the
 * two modes. The MNota one serves the offline path, which reads stored grades by discipline code.
 * The DisciplinaNota one, which also takes an Autenticacao, serves the online path: after a
 * connectivity check it requests details by class-discipline id. Both constructors set the
 * discipline label and turn off row selection before the list is filled.
 */
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using Plugin.Connectivity;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.NotaPaginas
{
    public partial class NotaDetalhePage : ContentPage
    {
        /// <summary>
        /// Set only by the online constructor; its IdTurmaDisc identifies the class-discipline in
        /// the detail request.
        /// </summary>
        DisciplinaNota nota;
        Autenticacao autenticacao;
        /// <summary>
        /// Set only by the offline constructor; its CodigoDisciplina keys the lookup of stored
        /// grades.
        /// </summary>
        MNota myMNota;
        CursoPeriodo myCursoPeriodo;

        public NotaDetalhePage(MNota myMNota, CursoPeriodo myCursoPeriodo)
        {
            InitializeComponent();

            this.myMNota = myMNota;
            this.myCursoPeriodo = myCursoPeriodo;

            lbDisc.Text = "DISCIPLINA: " + myMNota.NomeDisciplina;

            DesabilitarSelecao();
        }

        public NotaDetalhePage(DisciplinaNota nota, Autenticacao autenticacao, CursoPeriodo myCursoPeriodo)
        {
            InitializeComponent();

            this.nota = nota;
            this.autenticacao = autenticacao;
            this.myCursoPeriodo = myCursoPeriodo;

            DesabilitarSelecao();

            lbDisc.Text = "DISCIPLINA: " + nota.NomeDisciplina;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the list is reloaded each time the page comes back into
            // view, not only on first show.
            CarregarLista();
        }

        void CarregarLista()
        {
            // Only the exact string "On" picks the online path; any other value, including a
            // different casing, uses stored data.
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
            // ToList runs the stored-grade query once, so the ListView binds to a fixed list.
            var lista = notaApplication.GetByDisciplina(myMNota.CodigoDisciplina).ToList();

            lista_nota_detalhe.ItemsSource = lista;
        }

        async void ListarOnline()
        {
            var minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            {
                // Content is hidden and the spinner shown while the request is made; both are
                // restored once it returns.
                slConteudo.IsVisible = false;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                var notaRequest = new NotaRequest();

                notaRequest.Autenticacao = autenticacao;
                notaRequest.IdTurmaDisc = nota.IdTurmaDisc;

                var notaApplication = FactoryApplication.GetInstance().getNotaApplication();
                // The request is made synchronously here, so the spinner is turned off as soon as
                // this call returns.
                var retorno = notaApplication.DetalharNota(notaRequest);

                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // An empty Mensagem marks success; any other text is shown in an alert and
                // ItemsSource is left unchanged.
                if (retorno.Mensagem.Equals(""))
                {
                    if (retorno.Notas.Count().Equals(0))
                    {
                        // With no assessments the discipline label is reused for the notice, and
                        // ItemsSource is not set.
                        lbDisc.Text = "Notas ainda não disponíveis para esse período letivo.";
                    }
                    else
                    {
                        foreach (var avaliacao in retorno.Notas)
                        {
                            // Both ValorAluno and ValorAvaliacao are rewritten in place through
                            // RetornaValor before binding, so the list shows the converted values.
                            avaliacao.ValorAluno = Appli.Utils.FunctionUtils.RetornaValor(avaliacao.ValorAluno);
                            avaliacao.ValorAvaliacao = Appli.Utils.FunctionUtils.RetornaValor(avaliacao.ValorAvaliacao);
                        }

                        lista_nota_detalhe.ItemsSource = retorno.Notas;
                    }
                }
                else
                {
                    await DisplayAlert("Alerta!", retorno.Mensagem, "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
            }
        }

        private void DesabilitarSelecao()
        {
            // Clearing SelectedItem inside ItemSelected keeps rows from staying highlighted; the
            // reset raises ItemSelected again with a null item, which only clears it once more.
            lista_nota_detalhe.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }
    }
}
