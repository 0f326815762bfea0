/*
 * Shows a tabbed page whose handler opens a new registration page by pushing it onto the
 * navigation stack.
 */
using System;
using PortalProject.Paginas.UniSolicitacaoPaginas.UniSolicitacaoTabbedChild;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.UniSolicitacaoPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UniSolicitacaoPage : TabbedPage
    {
        public UniSolicitacaoPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Async void fits the event handler signature, so any exception from PushAsync cannot
        /// reach the caller.
        /// </summary>
        async void OnRegistrar(object sender, EventArgs args)
        {
            var uniSolicitacaoRegistro = new UniSolicitacaoRegistroPage();
            await Navigation.PushAsync(uniSolicitacaoRegistro);
        }
    }
}
