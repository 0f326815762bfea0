/*
 * Runs a library catalogue search with the three query values given to the constructor and lists
 * what it finds. Each time the page appears, it shows a busy indicator, checks connectivity, runs
 * the IBiblioteca search off the UI thread, then shows a result count and binds the list. Row
 * highlighting is cleared as soon as it happens. Tapping a row copies that item's fields into a
 * Data.Business.Acervo, stores it through the factory's acervo application and confirms with an
 * alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using Plugin.Connectivity;
using PortalProject.Appli.ViewModel;
using PortalProject.Biblioteca;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.BibliotecaPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsultaResultadoPage : ContentPage
    {
        /// <summary>
        /// Kept from the constructor so every reload in OnAppearing repeats the same query.
        /// </summary>
        string TipoBusca;
        string TextoConsulta;
        string Ordenacao;

        public ConsultaResultadoPage(string TipoBusca, string TextoConsulta, string Ordenacao)
        {
            InitializeComponent();

            this.TipoBusca = TipoBusca;
            this.TextoConsulta = TextoConsulta;
            this.Ordenacao = Ordenacao;

            //não autorizar seleção do item
            DesabilitarSelecao();
        }        

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CarregarLista();
        }

        /// <summary>
        /// Runs on every appearance, so returning to the page repeats the search.
        /// </summary>
        async void CarregarLista()
        {
            myIndicator.IsVisible = true;
            myIndicator.IsRunning = true;
            slConteudo.IsVisible = false;

            List<MAcervo> resultado = new List<MAcervo>();

            var minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                try
                {
                    // The search runs inside Task.Run so a slow call does not block the UI thread,
                    // and the await resumes on the UI context before the controls are touched.
                    resultado = await Task.Run(() =>
                    {
                        IBiblioteca biblioteca = DependencyService.Get<IBiblioteca>();
                        return biblioteca.Consulta(TipoBusca, TextoConsulta, Ordenacao, string.Empty);
                    });

                    // With zero results, ItemsSource is not assigned, so the list keeps whatever
                    // an earlier load bound to it.
                    if (resultado.Count().Equals(0))
                    {
                        lbResultado.Text = "Nenhum resultado encontrado";
                        slConteudo.IsVisible = true;
                        myIndicator.IsVisible = false;
                        myIndicator.IsRunning = false;
                    }
                    else
                    {
                        // For example, three items give the label "3 resultados encontrados".
                        lbResultado.Text = resultado.Count().ToString() + " resultados encontrados";
                        slConteudo.IsVisible = true;
                        myIndicator.IsVisible = false;
                        myIndicator.IsRunning = false;

                        lista_Resultado.ItemsSource = resultado;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Erro", ex.ToString(), "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");
            }
        }

        void DesabilitarSelecao()
        {
            // Resetting SelectedItem raises ItemSelected again with null, which sets null once
            // more and stops, so rows never stay highlighted.
            lista_Resultado.ItemSelected += (s, e) =>
            {
                ((ListView)s).SelectedItem = null;
            };
        }

        async void OnClickResultado(object sender, ItemTappedEventArgs args)
        {
            // obter item (model) do item selecionado no listview
           var myAcervo = (args.Item as MAcervo);

            //...Mapeador
            Data.Business.Acervo acervo = new Data.Business.Acervo();
            // Each tap builds a new Acervo from the tapped item's six fields and passes it to Add
            // once.
            acervo.Cod_acervo = myAcervo.Cod_acervo;
            acervo.Referencia = myAcervo.Referencia;
            acervo.Desc_tipo_obra = myAcervo.Desc_tipo_obra;
            acervo.Classificacao = myAcervo.Classificacao;
            acervo.Tot_exemplares = myAcervo.Tot_exemplares;
            acervo.Total_titulos = myAcervo.Total_titulos;

            //...gravar no banco
            IAcervoApplication acervoApplication = FactoryApplication.GetInstance().getAcervoApplication();
            acervoApplication.Add(acervo);

            // Shown only after Add returns, since Add runs synchronously on the UI thread.
            await DisplayAlert("", myAcervo.Referencia + " foi salvo(a) na lista de consultas.", "OK");
        }
    }
}
