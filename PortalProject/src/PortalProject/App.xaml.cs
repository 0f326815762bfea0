/*
 * Xamarin.Forms application root that prepares the database on construction, chooses the first
 * master-detail page from stored users and course periods, and offers static helpers for syncing
 * and navigation. The static MasterDetail must be assigned before NavegarPaginaMasterDetail or
 * UpdateMasterPage run, since both dereference it. ExibirPaginaInicial turns the stored data into
 * a case string, which ChamarIniciarApp maps to a MyMasterDetailPage constructor.
 */
using PortalProject.Appli.ApplicationImpl;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Data.Business;
using PortalProject.Data.BancoDeDados;
using PortalProject.Paginas.MasterDetailPaginas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PortalProject
{
    public partial class App : Application
    {
        public static MasterDetailPage MasterDetail { get; set; }
        //PARA SINCRONIZAR
        public static bool sincronizar = true;
        public static bool foiAutenticado = false;

        public App()
        {
            InitializeComponent();
            // The instance is not kept, so only its constructor's work matters here.
            IniciarBancoDeDados BD = new IniciarBancoDeDados();
        }

        public static string SincronizarApp(Autenticacao myAut)
        {
            ISincronizarApplication mysinc = new SincronizarApplication();
            // Returns whatever text the course sync produces for the given authentication.
            return mysinc.SincronizarDadosCursos(myAut);
        }

        public static async Task NavegarPaginaMasterDetail(Page myPage, bool NavegacaoInterna)
        {
            // True replaces Detail with a fresh NavigationPage rooted at myPage, dropping the old
            // back stack. False pushes onto the current Detail's navigation stack. Both first
            // close the menu.
            if (NavegacaoInterna.Equals(true))
            {
                MasterDetail.IsPresented = false;
                MasterDetail.Detail = new NavigationPage(myPage);
            }
            else
            {
                MasterDetail.IsPresented = false;
                await MasterDetail.Detail.Navigation.PushAsync(myPage);
            }
        }

        public static void UpdateMasterPage(Page myMasterPage)
        {
            MasterDetail.Master = myMasterPage;
        }

        public void ExibirPaginaInicial()
        {
            IUsuarioApplication usuarioApp = FactoryApplication.GetInstance().getUsuarioApplication();
            ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
            List<CursoPeriodo> listaCursos = cursoPeriodoApplication.GetAll().ToList();
            // The user check comes first, so with no users the case is "Não registrado" whatever
            // the course count. For example, one user and zero course periods gives
            // "Configuração", which builds MyMasterDetailPage(true).
            if (usuarioApp.GetAll().ToList().Count().Equals(0))
            {
                ChamarIniciarApp("Não registrado");
            }
            else
            {
                if(listaCursos.Count().Equals(0))
                {
                    ChamarIniciarApp("Configuração");
                }
                else
                {
                    ChamarIniciarApp("Registrado");
                }
            }
        }

        public void ChamarIniciarApp(string TipoCaso)
        {
            // Matching is exact and case-sensitive. Any other string leaves MainPage unchanged.
            if (TipoCaso.Equals("Não registrado"))
            {
                MainPage = new MyMasterDetailPage(false);
            }
            if (TipoCaso.Equals("Configuração"))
            {
                MainPage = new MyMasterDetailPage(true);
            }
            if (TipoCaso.Equals("Registrado"))
            {
                MainPage = new MyMasterDetailPage();
            }
            if (TipoCaso.Equals("Notificações"))
            {
                MainPage = new MyMasterDetailPage(TipoCaso);
            }
               
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
