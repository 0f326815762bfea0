/*
 * Shows one lesson's title, content, methodology, objective and material list, and records the
 * student's first access to it. Each of the four constructors reduces its input to an AulaS
 * holding at least the code, title and access flag, and only some of them also keep the full Aula
 * or the authentication. Every time the page appears, CarregarLista checks connectivity and
 * registers the access when the flag is "N". It then loads the details from the server through
 * DetalharAula when the course period's ControleOnline is "On", or from the local store through
 * DetalharAulaOff otherwise. Material rows open either the material page or an external preview.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using RequisicaoPattern;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.AulaPaginas
{
    public partial class AulaPage : ContentPage
    {
        private AulaS aulaS;
        private IAulaApplication aulaApplication;
        private CursoPeriodo cursoPeriodo;
        private Autenticacao autenticacao;
        private Aula aula;

        /// <summary>
        /// Keeps the given AulaS as is. aula stays null, and every offline branch reads aula, so
        /// this form expects ControleOnline to be "On".
        /// </summary>
        public AulaPage(AulaS aulaS, Autenticacao autenticacao, CursoPeriodo cursoPeriodo)
        {
            InitializeComponent();
            this.aulaS = aulaS;
            this.autenticacao = autenticacao;
            this.cursoPeriodo = cursoPeriodo;
            DesabilitarSelecao();
        }

        /// <summary>
        /// Builds the AulaS from the Aula and copies its access flag, so an access not yet recorded
        /// is still registered when the page appears.
        /// </summary>
        public AulaPage(Aula aula, Autenticacao autenticacao, CursoPeriodo cursoPeriodo)
        {
            InitializeComponent();
            this.aula = aula;
            this.autenticacao = autenticacao;
            this.cursoPeriodo = cursoPeriodo;
            this.aulaS = new AulaS()
            {
                CodigoAula = aula.CodigoAula,
                TituloDaAula = aula.TituloDaAula,
                IndicadorAcesso = aula.IndicadorAcesso,
                IdPerlet = cursoPeriodo.IdPerlet.ToString(),
                DataAula = aula.DataAula
            };
            DesabilitarSelecao();
        }

        /// <summary>
        /// Starts with the flag "S", so no access is registered, and autenticacao, which only
        /// RegistrarAcesso reads, can stay null. aula also stays null.
        /// </summary>
        public AulaPage(Falta myFalta, CursoPeriodo cursoPerido)
        {
            InitializeComponent();
            this.aulaS = new AulaS()
            {
                CodigoAula = myFalta.CodigoAula,
                TituloDaAula = myFalta.TituloAula,
                IndicadorAcesso = "S"
            };
            cursoPeriodo = cursoPerido;
            DesabilitarSelecao();
        }

        public AulaPage(Aula aula, CursoPeriodo cursoPeriodo)
        {
            InitializeComponent();
            // Marks the caller's own Aula object as accessed, not only the AulaS, so this form
            // never sends an access request.
            aula.IndicadorAcesso = "S";
            this.aula = aula;
            this.cursoPeriodo = cursoPeriodo;
            this.aulaS = new AulaS()
            {
                CodigoAula = aula.CodigoAula,
                TituloDaAula = aula.TituloDaAula,
                IndicadorAcesso = "S"
            };
            DesabilitarSelecao();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CarregarLista();
        }

        private async void CarregarLista()
        {
            bool minhaConexao = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
            if (minhaConexao.Equals(true))
            {
                // Hides the content and shows the busy indicator. Each connected path below
                // restores them, either directly on a failed registration or inside DetalharAula
                // or DetalharAulaOff.
                slConteudo.IsVisible = false;
                myIndicator.IsVisible = true;
                myIndicator.IsRunning = true;

                if (aulaS.IndicadorAcesso.Equals("N"))
                {
                    // Sent on a worker thread, with the server message as the result. Only the
                    // exact text "Sucesso" counts as success; any other message is shown to the
                    // user.
                    string result = await Task.Run(() => RegistrarAcesso());
                    if (result.Equals("Sucesso"))
                    {
                        // The access is registered once; coming back to this page does not repeat it.
                        aulaS.IndicadorAcesso = "S";
                        if (cursoPeriodo.ControleOnline.Equals("On"))
                        {
                            DetalharAula();
                        }
                        else
                        {
                            // Offline, the flag is also written to the stored Aula so the local
                            // copy records the access. The details themselves are shown by the
                            // check below.
                            aula.IndicadorAcesso = "S";
                            IAulaApplication aulaApplication = FactoryApplication.GetInstance().getAulaApplication();
                            aulaApplication.Update(aula);
                        }
                    }
                    else
                    {
                        slConteudo.IsVisible = true;
                        myIndicator.IsVisible = false;
                        myIndicator.IsRunning = false;
                        await DisplayAlert("Alerta", result, "OK");
                    }
                    // Offline, the details come from local data whether or not registration
                    // succeeded. Online, a failed registration leaves the details unloaded.
                    if (!cursoPeriodo.ControleOnline.Equals("On"))
                    {
                        DetalharAulaOff();
                    }
                }
                else
                {
                    if (cursoPeriodo.ControleOnline.Equals("On"))
                    {
                        DetalharAula();
                    }
                    else
                    {
                        DetalharAulaOff();
                    }
                }
            }
            else
            {
                // Without a connection, online mode shows only an alert, while offline mode still
                // reads the stored lesson. Registration is skipped here, so a flag of "N" stays
                // set and the access is tried again on a later appearance.
                if (cursoPeriodo.ControleOnline.Equals("On"))
                {
                    await DisplayAlert("Alerta", "Sem conexão com a internet.", "OK");
                }
                else
                {
                    DetalharAulaOff();
                }
            }
        }

        private void DetalharAulaOff()
        {
            lbConteudo.Text = aula.Conteudo;
            lbMetodologia.Text = aula.Metodologia;
            lbObjetivo.Text = aula.Objetivo;
            lbTitulo.Text = aula.TituloDaAula.ToUpper();
            IMaterialApplication materialApplication = FactoryApplication.GetInstance().getMaterialApplication();

            // Materials are looked up in the local store by lesson code. An empty list shows the
            // no-material message instead.
            var lista = materialApplication.RetornaMaterialByAula(aula.CodigoAula).ToList();

            if (!lista.Count().Equals(0))
            {
                lbMessage.IsVisible = false;
                lista_Materias.ItemsSource = lista;
            }
            else
            {
                lbMessage.IsVisible = true;
            }
            // Runs last, so the content is revealed only after every label and the list are
            // filled.
            slConteudo.IsVisible = true;
            myIndicator.IsVisible = false;
            myIndicator.IsRunning = false;
        }

        private async void DetalharAula()
        {
            // The title is shown upper-cased before the request, so it stays visible even when the
            // request returns a message.
            lbTitulo.Text = aulaS.TituloDaAula.ToUpper();
            AulaDetalheRequest aulaDetalheRequest = new AulaDetalheRequest()
            {
                IdPlanoDeAula = aulaS.CodigoAula
            };

            aulaApplication = FactoryApplication.GetInstance().getAulaApplication();
            var retorno = await Task.Run(() => aulaApplication.RetornaAula(aulaDetalheRequest));
            slConteudo.IsVisible = true;
            myIndicator.IsVisible = false;
            myIndicator.IsRunning = false;
            // An empty Mensagem means success; any other text is shown in an alert and nothing
            // else is filled.
            if (retorno.Mensagem.Equals(""))
            {
                // Each text label is overwritten only when the server value is non-empty;
                // otherwise it keeps whatever it held before.
                if (!string.IsNullOrEmpty(retorno.Aula.Metodologia))
                {
                    lbMetodologia.Text = retorno.Aula.Metodologia;
                }
                if (!string.IsNullOrEmpty(retorno.Aula.Conteudo))
                {
                    lbConteudo.Text = retorno.Aula.Conteudo;
                }
                if (!string.IsNullOrEmpty(retorno.Aula.Objetivo))
                {
                    lbObjetivo.Text = retorno.Aula.Objetivo;
                }
                if (!retorno.Aula.Materiais.Count().Equals(0))
                {
                    foreach (var item in retorno.Aula.Materiais)
                    {
                        item.Icon = AdicionarIcon(item);
                        // Keeps only the text before the first dot, so "Aula 1.pdf" becomes "Aula
                        // 1" and "notas.v2.pdf" becomes "notas". The material objects are changed
                        // in place.
                        var titulos = item.NomeMaterial.Split('.');
                        var titulo = titulos[0];
                        item.NomeMaterial = titulo;
                    }
                    // When materials are present, the title is reassigned without upper-casing.
                    lbTitulo.Text = aulaS.TituloDaAula;
                    lbMessage.IsVisible = false;
                    lista_Materias.ItemsSource = retorno.Aula.Materiais;
                }
                else
                {
                    lbMessage.IsVisible = true;
                }
            }
            else
            {
                await DisplayAlert("Alerta", retorno.Mensagem, "OK");
            }
        }

        /// <summary>
        /// Builds the access record from the course period and the registration number in
        /// autenticacao, then calls the service on a worker thread. It returns the message
        /// unchanged for CarregarLista to compare.
        /// </summary>
        private async Task<string> RegistrarAcesso()
        {
            ControleAcessoAulaRequest acessoRequest = new ControleAcessoAulaRequest()
            {
                CodigoCurso = cursoPeriodo.CodigoCurso,
                CodigoPeriodoLetivo = cursoPeriodo.CodigoPeriodoLetivo,
                IdPerlet = cursoPeriodo.IdPerlet.ToString(),
                IdPlanoDeAula = aulaS.CodigoAula.ToString(),
                RA = autenticacao.NumRegistroRM
            };
            aulaApplication = FactoryApplication.GetInstance().getAulaApplication();
            var retorno = await Task.Run(() => aulaApplication.AulaAcesso(acessoRequest));

            return retorno.Mensagem;
        }

        private string AdicionarIcon(Material material)
        {
            // TipoMaterial 6 gets the video icon, and every other type gets the document icon.
            if (material.TipoMaterial.Equals(6))
            {
                return "video.png";
            }
            return "documento.png";
        }

        private void DesabilitarSelecao()
        {
            // Clearing the selection as soon as it happens keeps a tapped row from staying
            // highlighted.
            lista_Materias.ItemSelected += (sender, e) => ((ListView)sender).SelectedItem = null;
        }

        void OnDownloadClick(object sender, EventArgs args)
        {
            // Expects a tap gesture whose parameter is the Material. The material's UrlReduzido is
            // placed into a Google Drive preview address, which is opened outside the app.
            TappedEventArgs myArgs = args as TappedEventArgs;
            Material material = myArgs.Parameter as Material;
            Uri uri = new Uri("https://drive.google.com/file/d/" + material.UrlReduzido + "/preview");
            Device.OpenUri(uri);
        }

        private async void OnClickMaterial(object sender,ItemTappedEventArgs args)
        {
            Material myMaterial = args.Item as Material;
            // On iOS the material page is pushed onto the navigation stack; other platforms show
            // it modally.
            if (Device.RuntimePlatform == Device.iOS)
            {
                await Navigation.PushAsync(new Paginas.MaterialPaginas.MaterialPage(myMaterial, cursoPeriodo));
            }
            else
            {
                await Navigation.PushModalAsync(new Paginas.MaterialPaginas.MaterialPage(myMaterial, cursoPeriodo));
            }
        }
        
    }
}
