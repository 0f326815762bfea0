/*
 * Fetches the GCM registration token on the IntentService worker thread and stores it in Settings.
 * When the new token differs from the stored one, Settings.Sincronizar is set to "true" before the
 * token is saved. Any exception is logged, and the service returns without retrying.
 */
using System;

using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Util;

using Android.Gms.Gcm;
using Android.Gms.Iid;
using PortalProject.Appli.Helpers;

namespace PortalProject.Droid.Notificacao
{
    [Service(Exported = false)]
    class RegistrationIntentService : IntentService
    {
        static object locker = new object();

        public RegistrationIntentService() : base("RegistrationIntentService") { }
        protected override void OnHandleIntent(Intent intent)
        {
            try
            {
                Log.Info("RegistrationIntentService", "Calling InstanceID.GetToken");
                // The static lock stops concurrent runs in this process from interleaving the
                // compare and the store of the token.
                lock (locker)
                {
                    var instanceID = InstanceID.GetInstance(this);
                    var token = instanceID.GetToken("YOUR_GCM_SENDER_ID", GoogleCloudMessaging.InstanceIdScope, null);
                    

                    if (!Settings.Token.Equals(token))
                    {
                        Settings.Sincronizar = "true";
                    }
                    Settings.Token = token;
                }
            }
            catch (Exception)
            {
                Log.Debug("RegistrationIntentService", "Failed to get a registration token");
                return;
            }
        }
    }
}
