/*
 * Lists the saved Acervo records with a count label, reloading them from the acervo application
 * whenever the page appears. Removal handlers delete one record, or all of them after
 * confirmation, then clear the list source and rerun the appearing logic to refresh the display.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Data.Business;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace PortalProject.Paginas.BibliotecaPaginas
{
    public partial class ConsultaSalvaPage : ContentPage
    {

        public ConsultaSalvaPage()
        {
            InitializeComponent();
            // Registered once, so tapped rows never stay highlighted.
            DesabilitarSelecao();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            CarregarLista();
        }

        private void CarregarLista()
        {
            IAcervoApplication appAcervo = FactoryApplication.GetInstance().getAcervoApplication();

            List<Acervo> listaAcervo = appAcervo.GetAll().ToList();

            // With no records only the label changes and ItemsSource keeps its prior value; three
            // records give "3 consultas salvas.".
            if (listaAcervo.Count().Equals(0))
            {
                lbAcervo.Text = "Nenhuma consulta salva.";
            }
            else
            {
                lbAcervo.Text = listaAcervo.Count().ToString() + " consultas salvas.";
                lista_Acervo.ItemsSource = listaAcervo;
            }
        }

        private void DesabilitarSelecao()
        {
            lista_Acervo.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };
        }

        public void OnRemoverClick(object sender, EventArgs e)
        {
            var mi = ((MenuItem)sender);

            // The row's Acervo arrives through the context menu item's CommandParameter.
            var acervo = mi.CommandParameter as Acervo;

            IAcervoApplication appAcervo = FactoryApplication.GetInstance().getAcervoApplication();

            appAcervo.Delete(acervo);

            // Cleared first because an empty reload never reassigns the source, which would leave
            // deleted rows shown.
            lista_Acervo.ItemsSource = null;

            OnAppearing();
        }

        public async void OnClickExcluir(object sender, EventArgs e)
        {
            bool resposta = await DisplayAlert("Alerta", "Deseja realmente limpar sua lista de consultas salvas?", "Sim", "Não");

            // Answering "Não" deletes nothing.
            if (resposta.Equals(true))
            {
                IAcervoApplication appAcervo = FactoryApplication.GetInstance().getAcervoApplication();

                appAcervo.DeletaAll();

                lista_Acervo.ItemsSource = null;

                OnAppearing();
            }
        }
    }
}
