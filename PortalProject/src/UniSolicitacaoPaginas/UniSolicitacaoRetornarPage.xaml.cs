/*
 * Lets the user send a written response to a request shown on this page and closes the page once
 * the server reports success. The button handler checks that the response text isn't empty, then
 * hands off to RetornarSolicitacao. That method checks connectivity, hides the form while the
 * service call runs, and builds the request from the stored request's id, the stored user's id and
 * the typed text. It then shows the server's message.
 */
using System;
using System.Linq;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ViewModel;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Data.Business;
using System.Threading.Tasks;
using Plugin.Connectivity;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PortalProject.Paginas.UniSolicitacaoPaginas
{	
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UniSolicitacaoRetornarPage : ContentPage
	{
        /// <summary>
        /// Refreshed at the start of each RetornarSolicitacao call and read only there.
        /// </summary>
        private Boolean minhaConexao;
        private SSolicitacao solicitacao;
        private ISolicitacaoApplication solicitacaoApplication;

        /// <summary>
        /// The given request supplies the IdSolicitacao sent when responding.
        /// </summary>
        public UniSolicitacaoRetornarPage (SSolicitacao solicitacao)
		{
            InitializeComponent();

            this.solicitacao = solicitacao;

        }

        /// <summary>
        /// RetornarSolicitacao is started without being awaited, so this handler returns before the
        /// call completes.
        /// </summary>
        private async void OnClickRetornar(object sender, EventArgs args)
        {
            if (String.IsNullOrEmpty(edtMensagem.Text))
            {
                await DisplayAlert("Atenção", "O campo resposta é obrigatório.", "OK");
                return;
            }

            RetornarSolicitacao();
        }

        private async void RetornarSolicitacao()
        {
            minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            {
                // Hiding the form and button while the call runs also keeps the button from being
                // pressed again until they are restored.
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                slConteudo.IsVisible = false;
                btnRetornar.IsVisible = false;

                IUsuarioApplication usuarioAplication;
                Usuario myUser;

                usuarioAplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // First throws on an empty sequence, so at least one stored user is expected.
                myUser = usuarioAplication.GetAll().ToList().First();

                SolicitacaoRetornarRequest solicitacaoRetornarRequest = new SolicitacaoRetornarRequest();
                solicitacaoRetornarRequest.IdSolicitacao = solicitacao.IdSolicitacao;
                solicitacaoRetornarRequest.IdUsuario = myUser.ID_Usuario;
                solicitacaoRetornarRequest.Resposta = edtMensagem.Text;

                solicitacaoApplication = FactoryApplication.GetInstance().getSolicitacaoApplication();

                // The service call runs on a thread-pool thread, and after the await, execution
                // returns to the UI context so the controls below can be changed.
                MensagemResponse retorno = await Task.Run(() => solicitacaoApplication.RetornarSolicitacao(solicitacaoRetornarRequest));

                slConteudo.IsVisible = true;
                btnRetornar.IsVisible = true;

                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // Only the exact text "Sucesso" counts as success. Any other message is shown as
                // it is, and the page stays open for another try.
                if (retorno.Mensagem.Equals("Sucesso"))
                {
                    // The confirmation is shown while the page is still on the stack, then the
                    // page is closed.
                    await DisplayAlert("Alerta", "Solicitação retornada com sucesso.", "OK");
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Alerta", retorno.Mensagem, "OK");
                }

            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet", "OK");
            }


        }
    }
}
