/*
 * Puts booking reminders in the phone's calendar and removes them, through the Android calendar
 * content provider. The assembly-level Dependency attribute registers the class, so shared
 * Xamarin.Forms code reaches it through DependencyService as ICalendario. Calendar permissions
 * should be granted before AggiungiEvento or DeleteEvento, because those two write to the provider
 * through the ContentResolver of the activity held in MainActivity.main. AggiungiEvento inserts
 * the event first, then a reminder row that points at the new event's id. Each method catches
 * every exception and returns either "OK" or the exception message, so callers must compare the
 * result with "OK".
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using DalriBex.Droid;
using DalriBex.Interface;
using Xamarin.Forms;

[assembly: Dependency(typeof(Calendario))]
namespace DalriBex.Droid
{
    /// <summary>
    /// Promemoria delle prenotazioni nel calendario del telefono.
    /// </summary>
    public class Calendario : ICalendario
    {
        /// <summary>
        /// Request code passed with the permission request. Android hands the user's answer to the
        /// activity's OnRequestPermissionsResult together with this code.
        /// </summary>
        const int RichiestaCalendario = 3;
        // Il calendario principale del telefono.
        const long CalendarioId = 1;

        /// <summary>
        /// Chiede i permessi del calendario se mancano.
        /// </summary>
        public string RichiestaAutorizzazioneCalendario(Lingua_ lingua)
        {
            try
            {
                // Asks again when either permission is denied, and always asks for read and write
                // together.
                if (MainActivity.main.PackageManager.CheckPermission(Android.Manifest.Permission.ReadCalendar, MainActivity.main.PackageName) != Permission.Granted
                || MainActivity.main.PackageManager.CheckPermission(Android.Manifest.Permission.WriteCalendar, MainActivity.main.PackageName) != Permission.Granted)
                {
                    string[] permissions = new string[] {
                        Android.Manifest.Permission.ReadCalendar,
                        Android.Manifest.Permission.WriteCalendar
                    };
                    // RequestPermissions returns before the user answers, so the "OK" below means
                    // only that the request was started, not that it was granted.
                    MainActivity.main.RequestPermissions(permissions, RichiestaCalendario);
                }
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Aggiunge l'evento con il suo promemoria: minutiPrima prima dell'inizio, o 24 ore prima con h24.
        /// </summary>
        public string AggiungiEvento(string titolo, string descr, DateTime inizio, int minutiPrima, int minutiDurata, bool h24)
        {
            try
            {
                ContentValues evento = new ContentValues();
                evento.Put(CalendarContract.Events.InterfaceConsts.CalendarId, CalendarioId);
                evento.Put(CalendarContract.Events.InterfaceConsts.Title, titolo);
                evento.Put(CalendarContract.Events.InterfaceConsts.Description, descr);
                // Start and end go to the provider as Unix milliseconds, with inizio read as local
                // time by Millisecondi.
                evento.Put(CalendarContract.Events.InterfaceConsts.Dtstart, Millisecondi(inizio));
                // The end is the start plus the duration: a 10:00 start with minutiDurata 90 ends
                // at 11:30.
                evento.Put(CalendarContract.Events.InterfaceConsts.Dtend, Millisecondi(inizio.AddMinutes(minutiDurata)));
                evento.Put(CalendarContract.Events.InterfaceConsts.EventTimezone, TimeZoneInfo.Local.Id);
                // Marks the event as having reminders. The reminder row itself is added below,
                // once the event id is known.
                evento.Put(CalendarContract.Events.InterfaceConsts.HasAlarm, 1);
                Android.Net.Uri uri = MainActivity.main.ContentResolver.Insert(CalendarContract.Events.ContentUri, evento);

                // The inserted row's URI ends with its new id, so ".../events/42" gives "42". That
                // id links the reminder to this event.
                string id = uri.ToString().Substring(uri.ToString().LastIndexOf('/') + 1);
                ContentValues promemoria = new ContentValues();
                promemoria.Put(CalendarContract.Reminders.InterfaceConsts.EventId, Convert.ToInt64(id));
                // With h24 the reminder is 24 * 60 = 1440 minutes before the start, and
                // minutiPrima is ignored.
                promemoria.Put(CalendarContract.Reminders.InterfaceConsts.Minutes, h24 ? 24 * 60 : minutiPrima);
                promemoria.Put(CalendarContract.Reminders.InterfaceConsts.Method, (int)RemindersMethod.Alert);
                // If this insert throws, the event inserted above stays in the calendar without a
                // reminder, and the message is returned.
                MainActivity.main.ContentResolver.Insert(CalendarContract.Reminders.ContentUri, promemoria);
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Cancella l'evento con quel titolo e quell'inizio.
        /// </summary>
        public string DeleteEvento(string titolo, DateTime inizio)
        {
            try
            {
                // Both values are bound through the "?" placeholders, in the order of the array
                // below: title first, then start.
                string where = CalendarContract.Events.InterfaceConsts.Title + " = ? AND " + CalendarContract.Events.InterfaceConsts.Dtstart + " = ?";
                // Deletes every event in the provider whose title and start match exactly. The
                // start must come from Millisecondi, as it did at insert, or no row matches. The
                // count of deleted rows is discarded.
                MainActivity.main.ContentResolver.Delete(CalendarContract.Events.ContentUri, where, new string[] { titolo, Millisecondi(inizio).ToString() });
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// SpecifyKind relabels the value as local time without moving its clock reading, so even a
        /// UTC-kind 10:00 is read as 10:00 local time. In a UTC+1 zone that is 09:00 UTC.
        /// </summary>
        static long Millisecondi(DateTime data)
        {
            return new DateTimeOffset(DateTime.SpecifyKind(data, DateTimeKind.Local)).ToUnixTimeMilliseconds();
        }
    }
}
