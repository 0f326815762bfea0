/*
 * Lets the user pick files to attach to a request, then registers the request and uploads the
 * files. Picked files accumulate in Arquivos, which feeds the list on screen and is sent whole to
 * the attachment service. Saving runs RegistrarSolicitacao first; only when it returns "Sucesso"
 * does it set registrada and call AnexarArquivos, so later saves skip registration and resend only
 * the attachments. Both service calls run through Task.Run behind a busy indicator that hides the
 * page content.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using Plugin.Connectivity;
using Plugin.FilePicker;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.UniSolicitacaoPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UniSolicitacaoAnexoPage : ContentPage
    {
        private Boolean minhaConexao;
        private SMSolicitacao solicitacao;
        private ISolicitacaoApplication solicitacaoApplication;
        /// <summary>
        /// Only OnClickAdicionar adds to this list and nothing here removes entries, so every file
        /// picked since the page opened is sent on each save.
        /// </summary>
        private List<MArquivo> Arquivos;
        private IAnexoApplication anexoApplication;
        /// <summary>
        /// Set once registration succeeds and never cleared, which keeps OnClickSalvar from
        /// registering the same request a second time.
        /// </summary>
        private Boolean registrada;

        public UniSolicitacaoAnexoPage()
        {
            InitializeComponent();
            Arquivos = new List<MArquivo>();
        }

        /// <summary>
        /// The request given here supplies the sector and user ids that AnexarArquivos copies into
        /// the upload request.
        /// </summary>
        public UniSolicitacaoAnexoPage(SMSolicitacao solicitacao)
        {
            InitializeComponent();
            this.solicitacao = solicitacao;
            Arquivos = new List<MArquivo>();
        }

        private async void OnClickAdicionar(object sender, EventArgs args)
        {
            try
            {
                var filedata = await CrossFilePicker.Current.PickFile();
                // The record is filled before validation; the null-conditional reads keep a null
                // pick result from throwing at this point.
                var file = new MArquivo();
                file.ArquivoBytes = filedata?.DataArray;
                file.NomeArquivo = filedata?.FileName;

                // A null result, missing data and zero-length data are all reported as a folder
                // permission problem, and nothing is added to the list.
                if (filedata == null || filedata.DataArray == null || filedata.DataArray.Length.Equals(0))
                {
                    await DisplayAlert("Alerta", "O aplicativo não tem permissão para pegar o arquivo dessa pasta. Tente mover o arquivo para outra pasta. Exemplo: Pasta DOWNLOADS.", "OK");
                    return;
                }

                // 15728640 is 15 × 1024 × 1024 bytes; because the test is >=, a file of exactly
                // 15728640 bytes is refused while one of 15728639 bytes is accepted.
                if (filedata.DataArray.Length >= 15728640)
                {
                    await DisplayAlert("Alerta", "O Arquivo é muito grande. Tamanho suportado: até 15 MB.", "OK");
                    return;
                }

                // List<T> raises no change notifications, so the source is cleared and then
                // reassigned to make the list view re-read it and show the new item.
                lista_anexo.ItemsSource = null;
                Arquivos.Add(file);

                lista_anexo.ItemsSource = Arquivos;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alerta", "Erro: " + ex.ToString(), "OK");
            }
        }

        private async void OnClickSalvar(object sender, EventArgs args)
        {
            // At least one attached file is required, so neither registration nor upload runs with
            // an empty list.
            if (Arquivos.Count().Equals(0))
            {
                await DisplayAlert("Alerta", "Nenhum arquivo foi anexado.", "OK");
                return;
            }

            // Once the request is registered, a new tap only sends the attachments again.
            // Not awaited: both are async void, so this handler returns at once and exceptions
            // raised there are not caught here.
            if (registrada)
            {
                AnexarArquivos();
            }
            else
            {
                RegistrarSolicitacao();
            }
        }

        private async void RegistrarSolicitacao()
        {
            // Connectivity is checked anew on each attempt; when offline nothing is sent and
            // registrada stays false, so the next save tries registration again.
            minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao == true)
            {
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                slConteudo.IsVisible = false;

                var solicitacaoRegistroRequest = new SolicitacaoRegistroRequest();
                solicitacaoRegistroRequest.Solicitacao = solicitacao;

                solicitacaoApplication = FactoryApplication.GetInstance().getSolicitacaoApplication();
                // Task.Run keeps the blocking service call off the UI thread; the await resumes on
                // the UI thread, so the indicator and content can be restored directly afterwards.
                MensagemResponse retorno = await Task.Run(() => solicitacaoApplication.RegistrarSolicitacao(solicitacaoRegistroRequest));

                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // Only the exact, case-sensitive text "Sucesso" counts as success; any other
                // message is shown to the user in the alert.
                if (retorno.Mensagem.Equals("Sucesso"))
                {
                    registrada = true;
                    // Called without await, so this method ends while the upload goes on, and the
                    // upload shows the same indicator again.
                    AnexarArquivos();
                }
                else
                {
                    await DisplayAlert("Alerta", "Erro ao registrar solicitação: " + retorno.Mensagem, "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet", "OK");
            }
        }

        private async void AnexarArquivos()
        {
            minhaConexao = CrossConnectivity.Current.IsConnected;

            if (minhaConexao == true)
            {
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                slConteudo.IsVisible = false;

                var anexoRequest = new AnexoRequest();
                anexoRequest.IdSetor = solicitacao.IdSetorSolicitante;
                anexoRequest.IdUsuario = solicitacao.IdUsuarioSolicitante;
                // The whole accumulated list is sent each time, not only the files picked since
                // the last attempt.
                anexoRequest.Arquivos = Arquivos;

                anexoApplication = FactoryApplication.GetInstance().getAnexoApplication();
                MensagemResponse retorno = await Task.Run(() => anexoApplication.Anexar(anexoRequest));

                slConteudo.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                if (retorno.Mensagem.Equals("Sucesso"))
                {
                    // The success alert is awaited while this page is still on the navigation
                    // stack, then the page is popped.
                    await DisplayAlert("Alerta", "Solicitação registrada com sucesso.", "OK");
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Alerta", "Erro ao anexar arquivos a solicitação: " + retorno.Mensagem, "OK");
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet", "OK");
            }
        }
    }
}
