using System;
using System.Collections.Generic;
using Android.App;
using DalriBex.Data;
using Firebase.Messaging;

namespace DalriBex.Droid
{
    /// <summary>
    /// Ricezione dei messaggi push. I dati del messaggio sono salvati nel DataStore (notifica, code,
    /// body, extra1..5 e NuovaNotifica): Update.StartService e MainTabbedPage li leggono al prossimo
    /// avvio del servizio; la notifica è mostrata sul telefono.
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string CanaleNotifiche = "DalriBex";

        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                IDictionary<string, string> dati = message.Data;

                DataStore.ValoreSet("notifica", "notifica");
                DataStore.ValoreSet("code", Valore(dati, "code", "1"));
                DataStore.ValoreSet("body", Valore(dati, "body", ""));
                DataStore.ValoreSet("extra1", Valore(dati, "extra1", ""));
                DataStore.ValoreSet("extra2", Valore(dati, "extra2", ""));
                DataStore.ValoreSet("extra3", Valore(dati, "extra3", ""));
                DataStore.ValoreSet("extra4", Valore(dati, "extra4", ""));
                DataStore.ValoreSet("extra5", Valore(dati, "extra5", ""));
                // Shows the "1+" badge on the menu tab until the notifications are read.
                DataStore.ValoreSet("NuovaNotifica", "NuovaNotifica");

                MostraNotifica(Valore(dati, "title", "DalriBex"), Valore(dati, "body", ""));
            }
            catch (Exception ex)
            {
            }
        }

        void MostraNotifica(string titolo, string testo)
        {
            NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(new NotificationChannel(CanaleNotifiche, "DalriBex", NotificationImportance.Default));
            Notification notifica = new Notification.Builder(this, CanaleNotifiche)
                .SetContentTitle(titolo)
                .SetContentText(testo)
                .SetSmallIcon(Resource.Mipmap.icon)
                .SetAutoCancel(true)
                .Build();
            notificationManager.Notify(0, notifica);
        }

        static string Valore(IDictionary<string, string> dati, string chiave, string predefinito)
        {
            return dati != null && dati.ContainsKey(chiave) ? dati[chiave] : predefinito;
        }
    }
}
