/*
 * Shows a forum topic followed by its replies. Each time the page appears it checks connectivity,
 * fetches the replies for the topic's id off the UI thread, and prepares each one: avatar URL,
 * plain-text message, an edit flag set when the author is the first stored user, and a reply flag
 * with a color. The opened topic is then placed at the head of the list. The tap handlers open
 * RespostaPage with a row's topic and a mode string: "Responder", "Retornar" or "Editar".
 */
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.ForumPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopicoDetalhePage : ContentPage
    {
        private bool minhaConexao;
        private Appli.ApplicationInterface.IForumApplication forumApplication;
        private Appli.ApplicationInterface.IUsuarioApplication usuarioApplication;
        private FTopico myTopico;

        public TopicoDetalhePage(FTopico myTopico)
        {
            InitializeComponent();
            DesabilitarSelecao();
            this.myTopico = myTopico;
        }

        void DesabilitarSelecao()
        {
            // Clearing the selection inside the handler raises ItemSelected again with a null
            // item, which just sets it to null once more. Rows therefore act only through their
            // tap handlers and never stay highlighted.
            lista_topicos.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loading happens on every appearance, so coming back from RespostaPage reloads the
            // replies.
            CarregarLista();
        }
        async void OnClickAdicionar(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new RespostaPage(myTopico, "Responder"));
        }

        async void CarregarLista()
        {
            minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

            if (minhaConexao.Equals(true))
            {
                // The old source is cleared first so replies from the previous load are not shown
                // while the new request runs.
                lista_topicos.ItemsSource = null;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                slConteudo.IsVisible = false;

                forumApplication = FactoryApplication.GetInstance().getForumApplication();
                var topicoRequest = new TopicoRequest();

                usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // First requires at least one stored user and throws when the store is empty.
                Usuario myUser = usuarioApplication.GetAll().ToList().First();

                topicoRequest.Parente = myTopico.IdTopico;


                // Task.Run keeps the request off the UI thread, and the code after the await
                // resumes in the caller's context to update the controls.
                TopicoResponse retorno = await Task.Run(() => forumApplication.RetornaDetalheTopicos(topicoRequest));

                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;
                // An empty Message means success, and any other text is shown to the user as an
                // alert.
                if (string.IsNullOrEmpty(retorno.Message))
                {
                    if (!retorno.Topicos.Count().Equals(0))
                    {
                        foreach (FTopico topico in retorno.Topicos)
                        {
                            topico.Image = URLUtils.UrlImagemAluno + topico.IdUsuario.ToString();
                            topico.Mensagem = RemoverHTML(topico.Mensagem);
                            // The flags are the strings "True" and "False" rather than booleans.
                            if (topico.IdUsuario.Equals(myUser.ID_Usuario))
                            {
                                topico.IndicadorEdicao = "True";
                            }
                            else
                            {
                                topico.IndicadorEdicao = "False";
                            }

                            // An empty indicator gives "#c4ba00" and enables replying, "3" gives
                            // Violet and disables it, and any other value gives Green and enables
                            // it.
                            if (string.IsNullOrEmpty(topico.IndicadorResposta))
                            {
                                topico.CorTopico = "#c4ba00";
                                topico.IndicadorResposta = "True";
                            }
                            else if (topico.IndicadorResposta.Equals("3"))
                            {
                                topico.IndicadorResposta = "False";
                                topico.CorTopico = "Violet";
                            }
                            else
                            {
                                topico.IndicadorResposta = "True";
                                topico.CorTopico = "Green";
                            }
                        }
                        // Reverse, Add and Reverse again put the opened topic first while keeping
                        // the replies in their order, for example [A,B] becomes [B,A], then
                        // [B,A,T], then [T,A,B].
                        retorno.Topicos.Reverse();
                        // An opened topic with no indicator is shown in orange with both replying
                        // and editing disabled.
                        if (string.IsNullOrEmpty(myTopico.IndicadorResposta))
                        {
                            myTopico.IndicadorResposta = "False";
                            myTopico.IndicadorEdicao = "False";
                            myTopico.CorTopico = "#FFA500";
                        }
                        retorno.Topicos.Add(myTopico);
                        retorno.Topicos.Reverse();

                        lbTopico.Text = myTopico.Assunto;
                        lista_topicos.ItemsSource = retorno.Topicos;
                    }
                    else
                    {
                        // With no replies the list keeps its cleared source, so the opened topic
                        // itself is not listed either.
                        lbTopico.Text = "Nenhuma mensagem no tópico.";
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

        private string RemoverHTML(string mensagem)
        {
            // The pattern also matches a tag left unclosed at the end of the text through "(>|$)".
            // The listed entities are removed before HtmlDecode so they do not turn into invisible
            // or stray characters. Tags are stripped before decoding, so an encoded "&lt;b&gt;"
            // remains as visible text.
            string semTags = Regex.Replace(mensagem, @"<[^>]*(>|$)|&nbsp;|&zwnj;|&raquo;|&laquo;", string.Empty).Trim();
            // Decoding turns the remaining entities, such as "&amp;", into their characters.
            return WebUtility.HtmlDecode(semTags);
        }

        async void OnRetornarClick(object sender, EventArgs args)
        {
            var myArgs = args as TappedEventArgs;
            // The tapped row's topic arrives as the gesture's parameter and is passed on
            // unchanged.
            FTopico topico = myArgs.Parameter as FTopico;
            await Navigation.PushAsync(new RespostaPage(topico, "Retornar"));
        }

        async void OnEditarClick(object sender, EventArgs args)
        {
            var myArgs = args as TappedEventArgs;
            FTopico topico = myArgs.Parameter as FTopico;
            await Navigation.PushAsync(new RespostaPage(topico, "Editar"));
        }
    }
}
