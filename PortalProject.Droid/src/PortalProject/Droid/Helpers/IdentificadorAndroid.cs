/*
 * Implements the Identificador dependency for Android, registered with DependencyService by the
 * assembly attribute.
 */
using Android.Provider;
using PortalProject.Droid.Helpers;
using RequisicaoPattern;

[assembly: Xamarin.Forms.Dependency(typeof(IdentificadorAndroid))]
namespace PortalProject.Droid.Helpers
{
    /// <summary>
    /// The device's id (Android's ANDROID_ID).
    /// </summary>
    public class IdentificadorAndroid : Identificador
    {
        public string BuscarIndentificadorTelefone()
        {
            // Uses the application's context, so no activity is needed.
            return Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);
        }
    }
}
