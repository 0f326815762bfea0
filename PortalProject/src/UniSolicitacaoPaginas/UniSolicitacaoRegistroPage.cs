/*
 * Lets a user pick a destination sector and a request type, fill in a subject and a description,
 * and then either submit the request or go on to attach a file. The constructor loads the sectors
 * into pkSetor. Choosing a sector fetches that sector's types into pkTipoSolicitacao, which then
 * selects its first entry by itself. Each picker is filled in the same order as ListaSetor or
 * ListaTiposSolicitacao, so a picker index reads the matching item, and the chosen ids are kept in
 * idSetor and idTipoSolicitacao. Each call through solicitacaoApplication first checks
 * connectivity and hides the form behind myIndicator while it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.UniSolicitacaoPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UniSolicitacaoRegistroPage : ContentPage
    {
        /// <summary>
        /// Holds the value of CrossConnectivity.Current.IsConnected as read at the start of each
        /// service method; it is not tracked between calls.
        /// </summary>
        bool minhaConexao;
        /// <summary>
        /// Filled in the same order as pkSetor.Items, so picker index i selects ListaSetor[i]; it
        /// is rebuilt each time the sectors are listed.
        /// </summary>
        public List<SSetor> ListaSetor { get; private set; }
        public List<STipoSolicitacao> ListaTiposSolicitacao { get; private set; }
        /// <summary>
        /// Fetched again from FactoryApplication before each use, so no method depends on another
        /// having set it first.
        /// </summary>
        ISolicitacaoApplication solicitacaoApplication;
        /// <summary>
        /// Ids chosen in the pickers, where 0 means nothing is chosen yet; OnClickRegistrar also
        /// rejects -1.
        /// </summary>
        int idSetor = 0, idTipoSolicitacao = 0;

        public UniSolicitacaoRegistroPage()
        {
            InitializeComponent();
            // A constructor cannot await, so this async void call fills the sector picker after
            // the page has been built.
            SincronizarSetor();
        }

        private async void SincronizarSetor()
        {
            minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                // Hiding the form and the register button while loading keeps the user from
                // picking or submitting against a half-filled picker.
                slConteudo.IsVisible = false;
                btnRegistrar.IsVisible = false;

                solicitacaoApplication = FactoryApplication.GetInstance().getSolicitacaoApplication();
                // Task.Run keeps the blocking BuscarSetores call off the UI thread; the controls
                // are restored after the await whatever the outcome.
                var retorno = await Task.Run(() => solicitacaoApplication.BuscarSetores());

                slConteudo.IsVisible = true;
                btnRegistrar.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // An empty Mensagem means success here, unlike RegistrarSolicitacao, which looks
                // for the literal "Sucesso".
                if (string.IsNullOrEmpty(retorno.Mensagem))
                {
                    ListarSetores(retorno);
                }
                else
                {
                    await DisplayAlert("Alerta", retorno.Mensagem, "OK");
                    return;
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet", "OK");
            }
        }

        private void ListarSetores(SetorResponse response)
        {
            ListaSetor = new List<SSetor>();
            // Clearing the picker first keeps its items aligned with the new ListaSetor when the
            // sectors are listed again.
            pkSetor.Items.Clear();
            foreach (var setor in response.Setores)
            {
                pkSetor.Items.Add(setor.Nome);
                ListaSetor.Add(setor);
            }
        }

        /// <summary>
        /// Follows the same flow as SincronizarSetor, but loads the types of one sector;
        /// OnSelectSetor calls it on each sector change.
        /// </summary>
        private async void SincronizarTipoSolicitacao(TipoSolicitacaoRequest tipoSolicitacaoRequest)
        {
            minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                slConteudo.IsVisible = false;
                btnRegistrar.IsVisible = false;

                solicitacaoApplication = FactoryApplication.GetInstance().getSolicitacaoApplication();
                var retorno = await Task.Run(() => solicitacaoApplication.BuscarTiposSolicitacao(tipoSolicitacaoRequest));

                slConteudo.IsVisible = true;
                btnRegistrar.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                if (string.IsNullOrEmpty(retorno.Mensagem))
                {
                    ListarTiposSolicitacao(retorno);
                }
                else
                {
                    await DisplayAlert("Alerta", retorno.Mensagem, "OK");
                    return;
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet", "OK");
            }
        }

        private void ListarTiposSolicitacao(TipoSolicitacaoResponse retorno)
        {
            ListaTiposSolicitacao = new List<STipoSolicitacao>();

            // Resetting to -1 first makes the later assignment of 0 a real change, so the
            // selection event fires even if index 0 was already selected; OnSelectTipoSolicitacao
            // ignores the event raised by the -1 itself.
            int selectedIndex = pkTipoSolicitacao.SelectedIndex;
            if (!selectedIndex.Equals(-1))
            {
                pkTipoSolicitacao.SelectedIndex = -1;
            }
            pkTipoSolicitacao.Items.Clear();
            // The previous sector's type does not belong to this one.
            idTipoSolicitacao = 0;

            foreach (var tipoSolicitacao in retorno.TiposSolicitacao)
            {
                pkTipoSolicitacao.Items.Add(tipoSolicitacao.Descricao);
                ListaTiposSolicitacao.Add(tipoSolicitacao);
            }

            // Selecting index 0 fires OnSelectTipoSolicitacao, so idTipoSolicitacao is filled with
            // the first type of the new list without the user touching the picker. On an empty
            // list the handler sees -1 and no type stays chosen.
            pkTipoSolicitacao.SelectedIndex = 0;
        }

        private void OnSelectSetor(object sender, EventArgs args)
        {
            // Example: picking the second sector gives SelectedIndex 1, so ListaSetor[1] is read
            // and its IdSetor, say 7, is sent in the request; the new type list then selects its
            // first entry.
            SSetor setor = ListaSetor[pkSetor.SelectedIndex];
            idSetor = setor.IdSetor;

            TipoSolicitacaoRequest tipoSolicitacaoRequest = new TipoSolicitacaoRequest()
            {
                IdSetor = idSetor
            };

            SincronizarTipoSolicitacao(tipoSolicitacaoRequest);
        }

        public void OnSelectTipoSolicitacao(object sender, EventArgs e)
        {
            // -1 arrives while the list is being reset or when it is empty; skipping it leaves
            // idTipoSolicitacao at the 0 that ListarTiposSolicitacao set.
            if (!pkTipoSolicitacao.SelectedIndex.Equals(-1))
            {
                STipoSolicitacao tipoSolicitacao = ListaTiposSolicitacao[pkTipoSolicitacao.SelectedIndex];
                idTipoSolicitacao = tipoSolicitacao.IdTipoSolicitacao;
            }
        }

        /// <summary>
        /// Both save buttons share this handler and are told apart by their Text; the checks run in
        /// order and stop at the first missing value with an alert.
        /// </summary>
        private async void OnClickRegistrar(object sender, EventArgs args)
        {
            Button btn = (Button)sender;
            if (idSetor == 0 || idSetor == -1)
            {
                await DisplayAlert("Atenção", "Selecione o setor de destino.", "OK");
                return;
            }
            else if (idTipoSolicitacao == 0 || idTipoSolicitacao == -1)
            {
                await DisplayAlert("Atenção", "Selecione o tipo de solicitação.", "OK");
                return;
            }
            else if (string.IsNullOrEmpty(txtAssunto.Text))
            {
                await DisplayAlert("Atenção", "O campo assunto é obrigatório.", "OK");
                return;
            }
            else if (string.IsNullOrEmpty(edtDescricao.Text))
            {
                await DisplayAlert("Atenção", "O campo descrição é obrigatório.", "OK");
                return;
            }

            // The text must match exactly, case included; a button with any other text passes
            // validation and then does nothing.
            if (btn.Text.Equals("Salvar Sem Anexo"))
            {
                RegistrarSolicitacao();
            }

            if (btn.Text.Equals("Salvar Com Anexo"))
            {
                AnexarArquivo();
            }
        }

        /// <summary>
        /// Builds the same request as RegistrarSolicitacao but sends nothing from here; the object
        /// is handed to UniSolicitacaoAnexoPage, and no connectivity check is made.
        /// </summary>
        private async void AnexarArquivo()
        {
            var usuarioAplication = FactoryApplication.GetInstance().getUsuarioApplication();
            // The first stored user becomes both requester and registrant; First throws
            // InvalidOperationException if no user is stored.
            Usuario myUser = usuarioAplication.GetAll().ToList().First();

            // The fixed IdPrioridade and IdSituacao match those in RegistrarSolicitacao, so change
            // both builders together. Convert.ToInt16 throws OverflowException for an id outside
            // the Int16 range.
            SMSolicitacao solicitacao = new SMSolicitacao()
            {
                DescricaoConsequencia = edtDescricao.Text,
                DescricaoSolicitacao = txtAssunto.Text,
                IdPrioridade = 2,
                IdSetorSolicitante = Convert.ToInt16(idSetor),
                IdSituacao = 1,
                IdTipoSolicitacao = Convert.ToInt16(idTipoSolicitacao),
                IdUsuarioSolicitante = myUser.ID_Usuario,
                IdUsuarioRegistro = myUser.ID_Usuario
            };

            await Navigation.PushAsync(new UniSolicitacaoAnexoPage(solicitacao));
        }

        /// <summary>
        /// Submits the validated form directly. It runs only after OnClickRegistrar has confirmed
        /// that both ids are set and that the subject and description are not empty.
        /// </summary>
        private async void RegistrarSolicitacao()
        {
            minhaConexao = CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;
                slConteudo.IsVisible = false;
                btnRegistrar.IsVisible = false;

                var usuarioAplication = FactoryApplication.GetInstance().getUsuarioApplication();
                Usuario myUser = usuarioAplication.GetAll().ToList().First();

                SMSolicitacao solicitacao = new SMSolicitacao()
                {
                    DescricaoConsequencia = edtDescricao.Text,
                    DescricaoSolicitacao = txtAssunto.Text,
                    IdPrioridade = 2,
                    IdSetorSolicitante = Convert.ToInt16(idSetor),
                    IdSituacao = 1,
                    IdTipoSolicitacao = Convert.ToInt16(idTipoSolicitacao),
                    IdUsuarioSolicitante = myUser.ID_Usuario,
                    IdUsuarioRegistro = myUser.ID_Usuario
                };

                SolicitacaoRegistroRequest solicitacaoRegistroRequest = new SolicitacaoRegistroRequest()
                {
                    Solicitacao = solicitacao
                };

                solicitacaoApplication = FactoryApplication.GetInstance().getSolicitacaoApplication();
                // Runs on a worker thread like the loaders; the form comes back after the await
                // whether registration succeeded or not.
                var retorno = await Task.Run(() => solicitacaoApplication.RegistrarSolicitacao(solicitacaoRegistroRequest));

                slConteudo.IsVisible = true;
                btnRegistrar.IsVisible = true;
                myIndicator.IsVisible = false;
                myIndicator.IsRunning = false;

                // Success is signalled only by a Mensagem equal to "Sucesso"; any other text is
                // shown to the user, and the page stays open with the form restored for another
                // attempt.
                if (retorno.Mensagem.Equals("Sucesso"))
                {
                    // The confirmation alert is awaited while the page is still on the stack, then
                    // the page is popped.
                    await DisplayAlert("Alerta", "Solicitação registrada com sucesso.", "OK");
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Alerta", retorno.Mensagem, "OK");
                    return;
                }
            }
            else
            {
                await DisplayAlert("Alerta", "Sem conexão com a internet", "OK");
            }
        }
    }
}
