// Stand-in for Google Play services (Xamarin.GooglePlayServices.Base, .Gcm, .Iid), not served:
// only the members the head calls. Play services are always available; the registration token is
// made once and kept in the app's files (a refresh makes a new one); messages come from the launcher
// as the GCM service would deliver them.
using Android.App;
using Android.Content;
using Android.OS;
using System;
using System.IO;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context)
        {
            return ConnectionResult.Success;
        }

        public bool IsUserResolvableError(int errorCode)
        {
            return false;
        }
    }
}

namespace Android.Gms.Gcm
{
    public static class GoogleCloudMessaging
    {
        public const string InstanceIdScope = "GCM";
    }

    public class GcmListenerService : Service
    {
        public virtual void OnMessageReceived(string from, Bundle data) { }
    }
}

namespace Android.Gms.Iid
{
    public class InstanceID
    {
        private InstanceID() { }

        private static string Arquivo
        {
            get { return Path.Combine(Application.Context.FilesDir.AbsolutePath, "gcm_token"); }
        }

        public static InstanceID GetInstance(Context context)
        {
            return new InstanceID();
        }

        public string GetToken(string authorizedEntity, string scope, Bundle options)
        {
            if (!File.Exists(Arquivo))
                NovoToken();
            return File.ReadAllText(Arquivo);
        }

        internal static void NovoToken()
        {
            File.WriteAllText(Arquivo, Guid.NewGuid().ToString("N"));
        }
    }

    public class InstanceIDListenerService : Service
    {
        public virtual void OnTokenRefresh() { }
    }
}
