/*
 * Shows the library section as a tabbed page, and on iOS alone gives its tab bar a white
 * background.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.BibliotecaPaginas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BibliotecaPage : TabbedPage
    {
        public BibliotecaPage()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
            {
                BarBackgroundColor = Color.White;
            }
        }
    }
}
