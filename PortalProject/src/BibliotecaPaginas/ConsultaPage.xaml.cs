/*
 * Lets the user build a library catalogue query. Two pickers are filled with search-type and
 * sort-order labels, and their selection handlers copy the chosen label into fields. The consult
 * button checks the term and strips accents from the search type, sort order and term through the
 * IBiblioteca dependency service. It then opens ConsultaResultadoPage with those three strings,
 * but only when the device reports a network connection.
 */
using System;
using System.Collections.Generic;
using Plugin.Connectivity;
using PortalProject.Biblioteca;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.BibliotecaPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsultaPage : ContentPage
    {
        //variáveis que recebem valor da Seleção das listas
        private string myBusca;
        private string myOrdenacao;
        /// <summary>
        /// Holds the connectivity reading taken on each consult click.
        /// </summary>
        private bool minhaConexao;
        public ConsultaPage()
        {
            InitializeComponent();
            iniciarTela();
        }

        private void iniciarTela()
        {
          
            CarregarBusca();
            CarregarOrdenacao();
        }

        /// <summary>
        /// Lista de opções de ordenação da busca
        /// </summary>
        private void CarregarOrdenacao()
        {
            var lstOrdenacao = new List<string>
            {
                "Título",
                "Ano publicação",
                "Código de Acesso",
                "Referência",
                "Tipo de Obra",
                "Idioma",
                "Classificacão",
                "Descrição Física"
            };

            foreach (var item in lstOrdenacao)
            {
                pkOrdenacao.Items.Add(item);
            }

            // Index 0 makes "Título" the default sort order before the user picks anything.
            pkOrdenacao.SelectedIndex = 0;
        }

        /// <summary>
        /// Carregar lista das formas de busca
        /// </summary>
        private void CarregarBusca()
        {
            var lstBusca = new List<string>
            {
                "Título",
                "Assunto",
                "Autor",
                "Livre"
            };

            foreach (var item in lstBusca)
            {
                pkBusca.Items.Add(item);
            }

            pkBusca.SelectedIndex = 0;
        }

        /// <summary>
        /// Evento de consultar o acervo
        /// </summary>
        private async void OnConsultarClicked(object sender, EventArgs e)
        {
            //valida campo termo
            if (string.IsNullOrEmpty(txtTermo.Text))
            {
                // Only null or empty text is rejected, so a term made only of spaces passes this
                // check and reaches the results page.
                await DisplayAlert("Alerta", "Digite o termo antes de consultar.", "OK");
                return;
            }

            //remover acentos
            myBusca = DependencyService.Get<IBiblioteca>().RemoverAcento(myBusca);
            // The accent-free values overwrite the fields, so they stay stored this way until a
            // picker handler replaces them.
            myOrdenacao = DependencyService.Get<IBiblioteca>().RemoverAcento(myOrdenacao);
            var myTermo = DependencyService.Get<IBiblioteca>().RemoverAcento(txtTermo.Text);

            //valida conexão
            minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            { 
                    // The arguments go in the order search type, term, sort order.
                    await Navigation.PushAsync(
                        new ConsultaResultadoPage(myBusca, myTermo, myOrdenacao));
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
            }

        }

        /// <summary>
        /// Retorno da escolha do tipo de busca
        /// </summary>
        public void OnSelectBusca(object sender, EventArgs e)
        {
            // SelectedItem is null when the picker has no selection, and then myBusca becomes
            // null.
            myBusca = pkBusca.SelectedItem as string;
        }

        /// <summary>
        /// Retorno na escola do tipo de ordenação
        /// </summary>
        public void OnSelectOrdenacao(object sender, EventArgs e)
        {
            // Works like OnSelectBusca, but for the sort-order picker.
            myOrdenacao = pkOrdenacao.SelectedItem as string;
        }
    }
}
