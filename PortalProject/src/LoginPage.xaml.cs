/*
 * Handles the login screen. A button tap checks for a network connection and checks that both
 * fields are filled in, then shows a spinner and runs authentication on a background task. logar
 * encrypts the trimmed username, the password and the device identifier captured in the
 * constructor, then sends them with the cipher's salt to UsuarioApplication. On failure the page
 * calls DeletaAll and shows the returned message. On success it stores the credentials in
 * Settings, marks the app as authenticated and opens the configuration page.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using RequisicaoPattern;

using PortalProject.Appli.Helpers;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ApplicationImpl;
using PortalProject.Appli.ServiceResponse;

using PortalProject.Data.Helper;

using Plugin.Connectivity;

using IntegracaoServicoRESTPortable;
using IntegracaoServicoRESTPortable.Helpers;

namespace PortalProject.Paginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        string identificador;
        public LoginPage()
        {
            InitializeComponent();

            // Read once when the page is built; logar encrypts it as the third value on every
            // login attempt.
            identificador = DependencyService.Get<RequisicaoPattern.Identificador>().BuscarIndentificadorTelefone();
        }

        private async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            lblMensagem.Text = "Verificando credenciais";

            //verificar rede
            var minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(false))
            {
                await this.DisplayAlert("Alerta", "Você não está conectado, favor conectar.", "Ok", "Cancelar");
                return;
            }

            string erro = validaFormulario();
            if (!String.IsNullOrEmpty(erro))
            {
                await this.DisplayAlert("Alerta", erro, "Ok", "Cancelar");
                return;
            }

            ShowLoading();

            // The handlers passed to BeginInvokeOnMainThread touch controls and navigate, so they
            // are sent back to the main thread.
            await Task.Run(() =>
            {
                UsuarioResponse response = logar();

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (response.Acknowledge.Equals(AcknowledgeType.Failure))
                    {
                        IUsuarioApplication UsuarioNeg = FactoryApplication.GetInstance().getUsuarioApplication();
                        UsuarioNeg.DeletaAll();

                        // The alert is not awaited, so HideLoading runs while the alert is still
                        // open.
                        DisplayAlert("Alerta", response.Mensagem, "Ok", "Cancelar");
                    }
                    else
                    {
                        Settings.Usuario = txtUsuario.Text;
                        Settings.Senha = txtSenha.Text;
                        // Stored as the string "true" rather than as a bool.
                        Settings.Sincronizar = "true";
                        App.foiAutenticado = true;

                        App.NavegarPaginaMasterDetail(new PortalProject.Paginas.ConfiguracaoPaginas.ConfiguracaoPage(true), true);
                    }

                    // Runs after both outcomes, so the button is enabled again after a failure.
                    HideLoading();
                });
            });

        }

        /// <summary>
        /// Disabling the button and hiding the form stops a second tap from starting another login
        /// while one is running.
        /// </summary>
        public void ShowLoading()
        {
            loading.IsRunning = true;
            loading.IsVisible = true;
            btnLogin.IsEnabled = false;
            slConteudo.IsVisible = false;
        }

        public void HideLoading()
        {
            loading.IsRunning = false;
            loading.IsVisible = false;
            btnLogin.IsEnabled = true;
            slConteudo.IsVisible = true;

        }


        public UsuarioResponse logar()
        {


            // Text made only of spaces passes validaFormulario and arrives here as an empty
            // string.
            string usuario = txtUsuario.Text.Trim();
            string senha = txtSenha.Text.Trim();

            // One instance encrypts all three values, so its salt matches each of them when passed
            // along.
            Criptografia cripto = new Criptografia();

            byte[] user = cripto.Criptografar(usuario);
            byte[] pwd = cripto.Criptografar(senha);
            byte[] id = cripto.Criptografar(identificador);

            IUsuarioApplication autenticar = new UsuarioApplication();
            return autenticar.AutenticarUsuario(user, pwd, cripto.salt, id);
        }

        /// <summary>
        /// Returns the first error found, or an empty string when both fields have text.
        /// </summary>
        private string validaFormulario()
        {
            if (txtUsuario.Text == null)
                return "Favor preencher o campo de usuário";
            else if (txtUsuario.Text.Equals(""))
                return "Favor preencher o campo de usuário";

            if (txtSenha.Text == null)
                return "Favor preencher o campo senha";
            else if (txtSenha.Text.Equals(""))
                return "Favor preencher o campo senha";

            return "";
        }



    }
}
