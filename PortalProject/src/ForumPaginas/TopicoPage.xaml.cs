/*
 * Shows the forum topics of one discipline in a list and opens a detail page for the tapped topic.
 * Each time the page appears it checks connectivity, hides the content behind a busy indicator and
 * fetches topics for the discipline's class id on a background thread. It then rewrites each
 * topic's image URL, message text and subject before binding the list. A failed request or a
 * missing connection is reported in an alert instead.
 */
using PortalProject.Appli.Utils;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Data.Business;
using System.Linq;
using PortalProject.Appli.ViewModel;
using System;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Net;
using Plugin.Connectivity;

namespace PortalProject.Paginas.ForumPaginas
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopicoPage : ContentPage
    {
        bool minhaConexao;
        IForumApplication forumApplication;
        IUsuarioApplication usuarioApplication;
        private FDisciplina myDisciplina;

        public TopicoPage(FDisciplina myDisciplina)
        {
            this.myDisciplina = myDisciplina;
            InitializeComponent();
            // The handler is attached once here rather than in OnAppearing, so it is not added
            // again on each appearance.
            DesabilitarSelecao();
        }

        async void OnClickTopico(object sender, ItemTappedEventArgs args)
        {
            FTopico myTopico = args.Item as FTopico;

            await Navigation.PushAsync(new TopicoDetalhePage(myTopico));


        }

        private void DesabilitarSelecao()
        {
            lista_topicos.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The list reloads on every appearance, including when returning from the detail page.
            CarregarLista();
        }

        private async void CarregarLista()
        {
            minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            {
                // Clearing the items first keeps old topics from showing behind the indicator
                // while the request runs.
                this.lista_topicos.ItemsSource = null;

                this.myIndicator.IsVisible = true;
                this.myIndicator.IsRunning = true;
                this.slConteudo.IsVisible = false;


                TopicoRequest topicoRequest = new TopicoRequest();
                usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // First throws when no user is stored, so this step assumes at least one exists.
                Usuario myUser = usuarioApplication.GetAll().ToList().First();
                topicoRequest.IdTurmaDisc = myDisciplina.IdTurmaDisc;
                forumApplication = FactoryApplication.GetInstance().getForumApplication();
                // The synchronous request runs on a pool thread, and the code after the await goes
                // back to the UI context, which lets it update the controls.
                var retorno = await Task.Run(() => forumApplication.RetornaTopicos(topicoRequest));

                this.slConteudo.IsVisible = true;
                this.myIndicator.IsVisible = false;
                this.myIndicator.IsRunning = false;
                // An empty Message means success, while any text is shown as an alert and the list
                // stays empty.
                if (string.IsNullOrEmpty(retorno.Message))
                {
                    if (!retorno.Topicos.Count().Equals(0))
                    {
                        foreach (var topico in retorno.Topicos)
                        {
                            // The image URL is the base address with the user id appended, so id
                            // 42 gives UrlImagemAluno followed by "42".
                            topico.Image = URLUtils.UrlImagemAluno + topico.IdUsuario.ToString();
                            topico.Mensagem = RemoverHTML(topico.Mensagem);

                            topico.Assunto = topico.Assunto.ToUpper();

                        }
                        lbTopico.Text = myDisciplina.NomeDisciplina;
                        this.lista_topicos.ItemsSource = retorno.Topicos;


                    }
                    else
                    {
                        lbTopico.Text = "Nenhum tópico nessa disciplina.";

                    }

                }
                else
                {

                    await this.DisplayAlert("Alerta", retorno.Message, "OK");
                }
            }
            else
            {
                await this.DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");


            }
        }

        private string RemoverHTML(string mensagem)
        {
            // For example, "<b>A &amp; B</b><br" loses both tags and the unclosed "<br", leaving
            // "A &amp; B", which decoding turns into "A & B". Note that "&nbsp;" is removed rather
            // than replaced, so the words around it join.
            string retorno = Regex.Replace(mensagem, @"<[^>]*(>|$)|&nbsp;|&zwnj;|&raquo;|&laquo;", string.Empty).Trim();

            return WebUtility.HtmlDecode(retorno);
        }
    }
}
