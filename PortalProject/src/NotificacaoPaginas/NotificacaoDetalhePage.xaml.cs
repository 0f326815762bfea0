/*
 * Shows one notification in detail: the constructor stores it and sets the page title from it, and
 * each appearance refills the image and message from that stored notification.
 */
using PortalProject.Appli.ViewModel;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.NotificacaoPaginas
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificacaoDetalhePage : ContentPage
    {
        /// <summary>
        /// Set only in the constructor and read on every appearance, so a null argument fails at
        /// the Title line.
        /// </summary>
        MNotificacao myNotificacao;

        
        public NotificacaoDetalhePage(MNotificacao myNotificacao)
        {
            InitializeComponent();

            this.myNotificacao = myNotificacao;

            this.Title = myNotificacao.Titulo;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, not only the first.
            this.CarregarLista();
        }

        private void CarregarLista()
        {
            
            // Não possui imagem, oculta a imagem
            if (String.IsNullOrEmpty(this.myNotificacao.UrlImagem))
            {
                // An empty URL is treated like a null one.
                this.imgNotificacao.IsVisible = false;
            }
            else
            {
                this.imgNotificacao.IsVisible = true; // Exibe o controle para possibilitar a carga da imagem
                this.imgNotificacao.Source = this.myNotificacao.UrlImagem; // Carrega a imagem
            }


            this.lbMensagem.Text = this.myNotificacao.Mensagem;
        }

    }
}
