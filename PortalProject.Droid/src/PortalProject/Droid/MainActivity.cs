/*
 * Hosts the Xamarin.Forms app on Android: after layout and Forms/plugin setup, it stores the
 * application id in settings, starts the notification registration service if Play Services is
 * usable, then chooses the starting page from the launch intent before loading the app.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace PortalProject.Droid
{
    [Activity(Label = "Portal ELVIFEN", Icon = "@drawable/icon_logo_elvifen", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // These resources are set before base.OnCreate so the base activity setup can use
            // them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            global::Xamarin.Forms.Forms.Init(this, bundle);
            ImageCircle.Forms.Plugin.Droid.ImageCircleRenderer.Init();

            PortalProject.Appli.Helpers.Settings.IdAplicativo = 8;

            if (IsPlayServicesAvailable())
            {
                //Now just start the service and the intent service should take care of the rest.
                var intent = new Intent(this, typeof(Notificacao.RegistrationIntentService));
                StartService(intent);
            }

            App app = new App();
            // The extra must equal "Notificacao" exactly for the notifications page to open; a
            // missing extra or any other value opens the home page.
            if (Intent.Extras != null && Intent.Extras.GetString("IniciarContent") != null && Intent.Extras.GetString("IniciarContent").Equals("Notificacao"))
            {

                app.ChamarIniciarApp("Notificações");
            }
            else
                app.ExibirPaginaInicial();

            LoadApplication(app);

        }

        //Metodo para iniciar o servico do GCM para registrar o app no GCM e Receber Notificações.
        public bool IsPlayServicesAvailable()
        {
            int resultCode = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != Android.Gms.Common.ConnectionResult.Success)
            {
                // A user-resolvable error returns false and keeps the activity open; any other
                // error also finishes it.
                if (!Android.Gms.Common.GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    Finish();
                }
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
