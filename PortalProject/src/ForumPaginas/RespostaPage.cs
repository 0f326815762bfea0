using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using PortalProject.Appli.ViewModel;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Data.Business;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;

namespace PortalProject.Paginas.ForumPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RespostaPage : ContentPage
    {
        bool minhaConexao;
        FTopico myTopico;
        /// <summary>
        /// Null when the page is built with the one-argument constructor, which makes a send insert
        /// a new reply; the value "Editar" makes it update the topic instead.
        /// </summary>
        string tipoMensagem;

        /// <summary>
        /// Opens the page to reply to myTopico, with tipoMensagem left null.
        /// </summary>
        public RespostaPage(FTopico myTopico)
        {
            InitializeComponent();
            this.myTopico = myTopico;
        }

        /// <summary>
        /// The chained constructor has already run InitializeComponent.
        /// </summary>
        public RespostaPage(FTopico myTopico, string tipoMensagem) : this(myTopico)
        {
            this.tipoMensagem = tipoMensagem;
            Title = tipoMensagem;

            // Only in edit mode is the box prefilled with the topic's current text, so the user
            // changes the existing message rather than typing a new one.
            if (tipoMensagem.Equals("Editar"))
            {
                edtMensagem.Text = myTopico.Mensagem;
            }
        }

        async void OnClickEnviar(object sender, EventArgs args)
        {
            // Null or empty text stops here, before any connectivity check or request, but text of
            // only spaces passes.
            if (String.IsNullOrEmpty(edtMensagem.Text))
            {
                await DisplayAlert("Alerta", "Campo Resposta obrigatório.", "OK");
                return;
            }
            // Connectivity is read on each tap rather than once at construction, so a connection
            // lost after the page opened is still caught.
            minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true)) 
            {
                // The literal goes first so a null tipoMensagem falls to insert instead of
                // throwing.
                // The button stays disabled until the request finishes, so a second tap sends
                // nothing.
                btnEnviar.IsEnabled = false;
                if ("Editar".Equals(tipoMensagem))
                {
                    await EditarMensagem();
                }
                else
                {
                    await InserirMensagem();
                }
                btnEnviar.IsEnabled = true;
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");
            }
        }

        async Task EditarMensagem()
        {
            IUsuarioApplication myUsuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
            Usuario myUser = myUsuarioApplication.GetAll().ToList().First();

            // The edit request carries only the topic id and the new text, without the user, class
            // or parent fields that an insert sets.
            ComentarioRequest comentarioRequest = new ComentarioRequest();
            comentarioRequest.IdTopico = myTopico.IdTopico;
            comentarioRequest.Mensagem = edtMensagem.Text;

            IForumApplication forumApplication = FactoryApplication.GetInstance().getForumApplication();
            // Task.Run keeps the blocking service call off the UI thread, and the await resumes
            // where navigation and alerts can run.
            MessageResponse retorno = await Task.Run( () => forumApplication.AtualizarTopico(comentarioRequest));

            // Only the exact text "Sucesso" counts as success; any other text is shown in the
            // alert and the page stays open so the user can send again.
            if (retorno.Mensagem.Equals("Sucesso"))
            {
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Alerta", "Erro: " + retorno.Mensagem, "OK");
            }
        }

        async Task InserirMensagem()
        {
            IUsuarioApplication myUsuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
            // The first stored user becomes the author; First throws InvalidOperationException if
            // no user is stored.
            Usuario myUser = myUsuarioApplication.GetAll().ToList().First();

            ComentarioRequest comentarioRequest = new ComentarioRequest();
            comentarioRequest.IdUsuario = myUser.ID_Usuario;
            comentarioRequest.IdTurmaDisc = myTopico.IdTurmaDisc;
            comentarioRequest.Mensagem = edtMensagem.Text;
            // Setting Parente to the answered topic's id files the new message as a reply under
            // that topic.
            comentarioRequest.Parente = myTopico.IdTopico;

            IForumApplication forumApplication = FactoryApplication.GetInstance().getForumApplication();
            MessageResponse retorno = await Task.Run( () => forumApplication.InserirTopico(comentarioRequest));

            if (retorno.Mensagem.Equals("Sucesso"))
            {
                // Closing the page on success returns the user to the page that opened it.
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Alerta", "Erro: " + retorno.Mensagem, "OK");
            }
        }
    }
}
