/*
 * Builds the app's master-detail shell in one of three starting states: the menu with
 * DisciplinaPage, a LoginPage or ConfiguracaoPage chosen by a flag, or NotificacaoPage. Each
 * constructor wraps its detail page in a NavigationPage and then stores itself in
 * App.MasterDetail.
 */
using System;
using PortalProject.Data;
using PortalProject.Paginas.ConfiguracaoPaginas;
using PortalProject.Paginas.DisciplinaPaginas;
using PortalProject.Paginas.NotificacaoPaginas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.MasterDetailPaginas
{
    public partial class MyMasterDetailPage : MasterDetailPage
	{
        bool Autenticacao;
        string notificacao;

        public MyMasterDetailPage()
		{
			InitializeComponent();
            Autenticacao = true;

            Master = new MenuPage();
			Detail = new NavigationPage(new DisciplinaPage());

            App.MasterDetail = this;
		}

        public MyMasterDetailPage(bool Autenticacao)
        {
            InitializeComponent();
            this.Autenticacao = Autenticacao;

            // False opens LoginPage and true opens ConfiguracaoPage(true); both branches build the
            // menu with MenuPage(false).
            if (Autenticacao.Equals(false))
            {
                Master = new MenuPage(false);
                Detail = new NavigationPage(new LoginPage());
            }
            else
            {

                Master = new MenuPage(false);
                Detail = new NavigationPage(new ConfiguracaoPage(true));
            }
            
            App.MasterDetail = this;
        }

        public MyMasterDetailPage(string notificacao)
        {
            InitializeComponent();
            // The string is only kept in the field and is not passed to NotificacaoPage.
            this.notificacao = notificacao;

            Master = new MenuPage();
            Detail = new NavigationPage(new NotificacaoPage());

            App.MasterDetail = this;
        }
    }
}
