/*
 * Unsubscribes the device from a Firebase push-notification topic and is registered for
 * DependencyService. Every exception is swallowed, so callers get no sign that the call failed.
 */
using System;
using DalriBex.Droid;
using DalriBex.Interface;
using Firebase.Messaging;
using Xamarin.Forms;

[assembly: Dependency(typeof(FirebaseTopic))]
namespace DalriBex.Droid
{
    /// <summary>
    /// Topic delle notifiche push.
    /// </summary>
    public class FirebaseTopic : IFirebase
    {
        public void NotificaDeleteTopic(string topic)
        {
            try
            {
                FirebaseMessaging.Instance.UnsubscribeFromTopic(topic);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
