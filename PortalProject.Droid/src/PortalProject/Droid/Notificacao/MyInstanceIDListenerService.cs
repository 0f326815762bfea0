/*
 * When the platform reports a refreshed instance ID token, starts RegistrationIntentService so the
 * new token is fetched and stored.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.Gms.Iid;

namespace PortalProject.Droid.Notificacao
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.gms.iid.InstanceID" })]
    class MyInstanceIDListenerService : InstanceIDListenerService
    {
        public override void OnTokenRefresh()
        {
            var intent = new Intent(this, typeof(RegistrationIntentService));
            StartService(intent);
        }
    }
}
