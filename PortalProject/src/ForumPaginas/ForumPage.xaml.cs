/*
 * Shows the disciplines fetched for the locally stored user and opens a TopicoPage for the tapped
 * one. Each time the page appears, CarregarLista checks connectivity, sends the first stored
 * user's registration number to the forum service on a background thread, and fills the list only
 * when no message comes back and at least one discipline is returned. Otherwise it shows an alert.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.ForumPaginas
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForumPage : ContentPage
	{
		private bool minhaConexao;
		private IForumApplication forumApplication;
		private IUsuarioApplication usuarioApplication;

		public ForumPage()
		{
			InitializeComponent();
			DesabilitarSelecao();
		}

		private async void OnClickDisciplina(object sender, ItemTappedEventArgs args) 
		{
			FDisciplina myDisciplina = args.Item as FDisciplina;
			await Navigation.PushAsync(new TopicoPage(myDisciplina));
		}

		private void DesabilitarSelecao() 
		{
			// Clearing SelectedItem inside the handler keeps rows from staying highlighted after a
			// tap.
			lista_disciplina.ItemSelected += (sender, e) =>
			{
				((ListView)sender).SelectedItem = null;
			};
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			CarregarLista();
		}

		private async void CarregarLista() 
		{
			minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

			if(minhaConexao.Equals(true)) 
			{
				// Clearing first means an empty result leaves the list blank instead of showing
				// the previous load.
				lista_disciplina.ItemsSource = null;
				slConteudo.IsVisible = false;
				myIndicator.IsVisible = true;
				myIndicator.IsRunning = true;

				forumApplication = FactoryApplication.GetInstance().getForumApplication();
				Autenticacao autenticacao = new Autenticacao();
				usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
				// First() needs at least one stored user and throws if there is none.
				Usuario myUser = usuarioApplication.GetAll().ToList().First();
				autenticacao.NumRegistroRM = myUser.NumRegistroRM;
				var retorno = await Task.Run(() => forumApplication.RetornaDisciplinas(autenticacao));
				slConteudo.IsVisible = true;
				myIndicator.IsVisible = false;
				myIndicator.IsRunning = false;
				// A non-empty Message means failure and is shown to the user instead of the list.
				if (string.IsNullOrEmpty(retorno.Message))
				{
					if (!retorno.Disciplinas.Count().Equals(0))
					{
						lista_disciplina.ItemsSource = retorno.Disciplinas;
					}

				}
				else
				{
					await DisplayAlert("Alerta", retorno.Message, "OK");
				}
			}
			else 
			{
				await DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");
			}
		}

	}
}
