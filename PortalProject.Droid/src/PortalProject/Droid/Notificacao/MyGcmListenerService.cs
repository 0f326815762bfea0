/*
 * Receives GCM push messages and turns each one into a system notification that opens
 * MainActivity. OnMessageReceived reads the payload bundle and passes its title and body to
 * SendNotification. SendNotification builds a one-shot pending intent carrying a marker extra and
 * posts the notification.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Media;
using Android.Gms.Gcm;

namespace PortalProject.Droid.Notificacao
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    public class MyGcmListenerService : GcmListenerService
    {
        public override void OnMessageReceived(string from, Bundle data)
        {
            // The "message" value is only written to the debug log. The notification shows "title"
            // and "body", which are null when those keys are absent.
            var message = data.GetString("message");
            Log.Debug("MyGcmListenerService", "From:    " + from);
            Log.Debug("MyGcmListenerService", "Message: " + message);
            var body = data.GetString("body");
            var title = data.GetString("title");
            SendNotification(title, body);
        }

        void SendNotification(string title, string body)
        {
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop closes any activities above an existing MainActivity in the task before it
            // is shown.
            intent.SetFlags(ActivityFlags.ClearTop);
            
            var bundle = new Bundle();
            
            bundle.PutString("IniciarContent", "Notificacao");
            intent.PutExtras(bundle);

            // OneShot lets this pending intent be sent only once, and every notification posted
            // here uses request code 0.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);

            var notificationBuilder = new Notification.Builder(this)
                .SetSmallIcon(Resource.Drawable.icon_logo_elvifen)
                .SetContentTitle(title)
                .SetContentText(body)
                .SetAutoCancel(true)
                .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                .SetContentIntent(pendingIntent);
            notificationBuilder.SetDefaults(NotificationDefaults.All);

            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
            // The fixed id 0 makes each new notification replace the one still shown instead of
            // adding another.
            notificationManager.Notify(0, notificationBuilder.Build());
        }
    }
}
