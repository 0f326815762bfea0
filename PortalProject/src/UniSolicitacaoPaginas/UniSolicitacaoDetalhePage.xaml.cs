using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.UniSolicitacaoPaginas
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UniSolicitacaoDetalhePage : ContentPage
	{
        bool minhaConexao;
        ISolicitacaoApplication solicitacaoApplication;
        IUsuarioApplication usuarioApplication;

        SSolicitacao mySolicitacao;
        public UniSolicitacaoDetalhePage(SSolicitacao mySolicitacao)
		{
			InitializeComponent ();//Inicializar componentes
            this.mySolicitacao = mySolicitacao;
            DesabilitarSelecao();
        }

        //Desabilita a seleção do usuario na lista
        private void DesabilitarSelecao()
        {
            // Clearing SelectedItem raises ItemSelected again with null; setting null again stops
            // the repeat.
            lista_atendimento.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning to the page repeats the connection check and
            // request.
            CarregarLista();//Carrega a lista a cada redirecionamento para página
        }

        //Carregar a lista da API
        private async void CarregarLista()
        {
            minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                lbAtendimento.IsVisible = false;//label inicialmente não é visivel
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;//Loading do indicator
                lista_atendimento.IsVisible = false;
                solicitacaoApplication = FactoryApplication.GetInstance().getSolicitacaoApplication();
                AtendimentoRequest atendimentoRequest = new AtendimentoRequest();

                //Armazena os dados do usuario logado.
                usuarioApplication = FactoryApplication.GetInstance().getUsuarioApplication();
                // Assumes at least one stored user; First() throws on an empty store.
                Usuario myUser = usuarioApplication.GetAll().ToList().First();

                atendimentoRequest.IdSolicitacao = mySolicitacao.IdSolicitacao;//atributos

                // The call runs on a worker thread so the indicator keeps spinning; the UI updates
                // after the await resume on the calling context.
                AtendimentoResponse retorno = await Task.Run(() => solicitacaoApplication.BuscarAtendimentos(atendimentoRequest));//Chamando metodo e aguardando retorno

                //Ativar assim que tiver response
                lbAtendimento.IsVisible = true;
                lista_atendimento.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // An empty Mensagem means success; any text is shown as the error and the list is
                // left as it was.
                if (string.IsNullOrEmpty(retorno.Mensagem))//Se a mensagem for null (siginifica que a rquisição foi um sucesso)
                {
                    if(!retorno.Atendimentos.Count().Equals(0))
                    {
                        //Verifica se é uma resposta ou correção de um atendimento pelo indicadorResposta
                        foreach (SAtendimento atendimento in retorno.Atendimentos)
                        {
                            if (!string.IsNullOrEmpty(atendimento.Resposta))
                            {
                                atendimento.Resposta = RemoverHTML(atendimento.Resposta);//Pre processamento do retorno 
                                // The XAML binds IsVisible to these strings; the platform's bool
                                // converter turns "True"/"False" into visibility. A reply hides
                                // the status row, since both share grid row 2.
                                atendimento.IndicadorResposta = "True";
                                atendimento.IndicadorSituacao = "False";
                            }
                            else
                            {
                                atendimento.IndicadorResposta = "False";

                                if (!string.IsNullOrEmpty(atendimento.Situacao))//Se a situação não é null
                                {
                                    // Status shows only when there is no reply; with neither, the
                                    // entry shows just the handler and end date.
                                    atendimento.IndicadorSituacao = "True";
                                }
                                else
                                {
                                    atendimento.IndicadorSituacao = "False";
                                }
                            }
                        }

                        lbAtendimento.Text = mySolicitacao.Assunto;
                        lista_atendimento.ItemsSource = retorno.Atendimentos;
                    }
                    else
                    {
                        lbAtendimento.Text = "Nenhum atendimento foi realizado para essa solicitação.";
                    }
                }
                else
                {
                    await DisplayAlert("Alerta", retorno.Mensagem, "OK");//Se retornar algum erro de Request, Não Found. Unauthorizerd
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet!", "OK");
            }
        }

        //Função que remove qualquer HTML da resposta
        private string RemoverHTML(string resposta)
        {
            // The tag pattern also matches an unclosed tag at end of text, e.g. "Ok <b" becomes
            // "Ok". The four named entities are removed, not decoded, so a &nbsp; between words
            // joins them.
            string respostaSemHTML = Regex.Replace(
               resposta, @"<[^>]*(>|$)|&nbsp;|&zwnj;|&raquo;|&laquo;", string.Empty).Trim();
            // Decoding runs after tag removal, so an encoded "&lt;b&gt;" survives as literal "<b>"
            // text instead of being stripped.
            return WebUtility.HtmlDecode(respostaSemHTML);//Tratando acentuação
        }
    }
}
