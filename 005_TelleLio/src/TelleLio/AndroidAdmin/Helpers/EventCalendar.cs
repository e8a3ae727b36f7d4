/*
 * Mirrors the signed-in user's appointments from the web service into a calendar on the device
 * that the app owns, using the Android Calendar provider. InitCalendarSync is the entry point.
 * After permission and preference checks, it runs on a thread-pool thread and fetches upcoming and
 * cancelled appointments. It then finds or creates the calendar, writes events, deletes events in
 * the sync window that this run did not write, and removes cancelled ones. A per-user cache,
 * "cached_local_calendar_events", links appointment ids to device event ids between runs. Cursor
 * queries run on the UI thread while the worker waits on a TaskCompletionSource.
 */
using Android.Content;
using Android.Preferences;
using Android.Provider;
using Android.Graphics;
using Android.Database;
using System;
using Android.Net;
using Android.Support.V7.App;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.Icu.Util;
using SharedCore.Domain;
using SharedCore.WebServices;
using System.Threading;
using SharedCore.Helpers;
using TelleLio.Models.RequestModels.Impl;
using System.Linq;
using Android.Support.V4.Content;
using Microsoft.AppCenter.Crashes;
using BookItCore;
using BookItCore.AppLocalization;
using SharedCore;

namespace TelleLio.AndroidAdmin.Helpers
{
    public static class EventCalendar
    {
        /// <summary>
        /// Appointment status value treated as cancelled. Appointments with this status are never
        /// written to the calendar, and RemoveCancelledEvents deletes only appointments that have
        /// it.
        /// </summary>
        private const long CancelledStatus = 5;

        /// <summary>
        /// Rebuilt from the current company name on every read. After a company switch, the name
        /// lookup in GetEventCalendarID no longer matches the earlier calendar, and only the saved
        /// id can still find it.
        /// </summary>
        static string CalendarName
        {
            get
            {
                return $"{BookItApp.CurrentCompany.CompanyName} (Lannenix)";
            }
        }

        #region Local Calendar Management
        /// <summary>
        /// Inserts a new local calendar for the current user's email account and returns its row id
        /// as a string, or null if the insert returns no Uri or throws. The id is saved under
        /// StaticPreferences.eventCalendarID so GetEventCalendarID can find the calendar later even
        /// if CalendarName changes.
        /// </summary>
        private static string CreateCalendar(Context pCtx)
        {
            string activityId = null;
            ISharedPreferences pref = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            try
            {
                //to inserting calendar in calendar database
                string email = BookItApp.CurrentUser.EmailAddress;
                ContentValues contentValues = new ContentValues();
                contentValues.Put(CalendarContract.Calendars.InterfaceConsts.AccountName, email);
                contentValues.Put(CalendarContract.Calendars.InterfaceConsts.AccountType, "LOCAL");
                contentValues.Put(CalendarContract.Calendars.InterfaceConsts.Name, CalendarName);
                contentValues.Put(CalendarContract.Calendars.InterfaceConsts.CalendarDisplayName, CalendarName);
                contentValues.Put(CalendarContract.Calendars.InterfaceConsts.CalendarColor, (int)Android.Graphics.Color.Red);
                contentValues.Put(CalendarContract.Calendars.InterfaceConsts.OwnerAccount, email);
                contentValues.Put(CalendarContract.Calendars.InterfaceConsts.Visible, true);
                contentValues.Put(CalendarContract.Calendars.InterfaceConsts.SyncEvents, true);

                Android.Net.Uri calUri = CalendarContract.Calendars.ContentUri;
                // The calendar is inserted as a sync adapter: the caller_is_syncadapter flag and
                // the account name and type are appended to the Uri, matching the account values
                // put in contentValues.
                calUri = calUri.BuildUpon()
                    .AppendQueryParameter(CalendarContract.CallerIsSyncadapter, "true")
                    .AppendQueryParameter(CalendarContract.Calendars.InterfaceConsts.AccountName, email)
                    .AppendQueryParameter(CalendarContract.Calendars.InterfaceConsts.AccountType, CalendarContract.AccountTypeLocal)
                    .Build();
                var result = pCtx.ContentResolver.Insert(calUri, contentValues);
                if (result != null)
                {
                    // The new calendar's row id is the last segment of the returned content Uri.
                    activityId = result.LastPathSegment;
                }
                // Runs even when result was null, in which case a null id is saved.
                var editor = pref.Edit();
                editor.PutString(StaticPreferences.eventCalendarID, activityId);
                editor.Commit();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return activityId;
        }

        /// <summary>
        /// Finds the device calendar to write into and returns its id, creating one if none
        /// matches. The provider query runs on the UI thread through RunOnUiThread while the
        /// calling thread waits on tcs1. InitCalendarSync calls this from thread-pool work, so the
        /// wait blocks a background thread. Returns null if both lookup and creation fail.
        /// </summary>
        private static string GetEventCalendarID(AppCompatActivity pCtx)
        {
            string rvalue = null;

            try
            {
                var pref = PreferenceManager.GetDefaultSharedPreferences(pCtx);
                // Empty string when no id was saved, which matches no calendar row id.
                var savedID = pref.GetString(StaticPreferences.eventCalendarID, "");

                //Get calendar from local calendar

                var tcs1 = new TaskCompletionSource<bool>();
                if (pCtx != null)
                {
                    pCtx.RunOnUiThread(() =>
                    {
                        try
                        {

                            Android.Net.Uri calendars = CalendarContract.Calendars.ContentUri;
                            string[] mCalendarProjection = {
                            CalendarContract.Calendars.InterfaceConsts.Id,
                            CalendarContract.Calendars.InterfaceConsts.CalendarDisplayName
                        };

                            var calendarCursor = new Android.Support.V4.Content.CursorLoader(pCtx, calendars, mCalendarProjection, null, null, null);
                            ICursor curCalendarCursor = (ICursor)calendarCursor.LoadInBackground();
                            // Walks every calendar the provider returns. The first row whose id
                            // equals the saved id, or whose display name equals CalendarName,
                            // wins, whichever criterion is met first in cursor order.
                            if (curCalendarCursor.MoveToFirst())
                            {
                                do
                                {
                                    var id = curCalendarCursor.GetString(curCalendarCursor.GetColumnIndex(mCalendarProjection[0]));
                                    var name = curCalendarCursor.GetString(curCalendarCursor.GetColumnIndex(mCalendarProjection[1]));
                                    if (id == savedID)
                                    {
                                        rvalue = id;
                                        break;
                                    }
                                    if (name == CalendarName)
                                    {
                                        rvalue = id;
                                        break;
                                    }
                                } while (curCalendarCursor.MoveToNext());
                            }
                            // Nothing matched, so a fresh calendar is created and its id is saved
                            // to preferences.
                            if (rvalue == null)
                            {
                                rvalue = CreateCalendar(pCtx);
                            }
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                        }

                        // Set outside the inner try so the waiting thread is released even when
                        // the query throws.
                        tcs1.TrySetResult(true);
                    });
                    tcs1.Task.Wait();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return rvalue;
        }

        /// <summary>
        /// True only when both calendar read and write permissions are granted and the user has
        /// turned on the allowCalendarSync preference, which is off when unset. InitCalendarSync,
        /// SyncLocalCalendar and RemoveCancelledEvents each check this.
        /// </summary>
        public static bool ShouldAllowCalendarSync(AppCompatActivity pCtx)
        {
            ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(pCtx);
            return ContextCompat.CheckSelfPermission(pCtx, Android.Manifest.Permission.WriteCalendar) == (int)Android.Content.PM.Permission.Granted &&
                ContextCompat.CheckSelfPermission(pCtx, Android.Manifest.Permission.ReadCalendar) == (int)Android.Content.PM.Permission.Granted &&
                sharedPreferences.GetBoolean(StaticPreferences.allowCalendarSync, false);
        }

        /// <summary>
        /// Starts one background sync run and returns at once. It does nothing if a run is flagged
        /// as in progress, if sync is not allowed, or if the current user IsZero. Exceptions while
        /// scheduling are printed and reported; exceptions inside the run are reported by the
        /// worker itself.
        /// </summary>
        public static void InitCalendarSync(AppCompatActivity pCtx)
        {
            try
            {
                if (BookItApp.IsCalendarCurrentlySynching)
                {
                    return;
                }
                var sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(pCtx);
                ISharedPreferencesEditor editor = sharedPreferences.Edit();
                if (ShouldAllowCalendarSync(pCtx) && !BookItApp.CurrentUser.IsZero)
                {
                    bool ignoreNumberOfDays = false;
                    // Day window for the sync, 30 when never set, with -1 meaning no day limit.
                    // Example: 14 sends LimitToNumberOfDays true with 14 days and later cleans
                    // events from today's midnight through 14 days on. -1 sends
                    // LimitToNumberOfDays false and cleans a 30-day window.
                    var numberOfDaysSelected = sharedPreferences.GetInt(StaticPreferences.apptSyncNOD, 30);
                    if (numberOfDaysSelected == -1)
                    {
                        ignoreNumberOfDays = true;
                    }

                    // Everything below runs on a thread-pool thread, so the helpers' blocking
                    // waits on UI-thread work do not freeze the UI.
                    ThreadPool.QueueUserWorkItem(async state =>
                    {
                        // The flag is raised inside the worker and announced with a broadcast so
                        // listeners can show that a sync is running.
                        BookItApp.IsCalendarCurrentlySynching = true;
                        try
                        {

                        Intent i = new Intent(BroadcastKeys.EventCalendarSyncChange);
                        LocalBroadcastManager.GetInstance(pCtx).SendBroadcast(i);

                        WebHandler handler = new WebHandler();
                        MobileCalendarSyncRequest request = new MobileCalendarSyncRequest
                        {
                            LimitToNumberOfDays = !ignoreNumberOfDays,
                            NumberOfDays = numberOfDaysSelected
                        };
                        // One call returns both upcoming and cancelled appointments. Nothing below
                        // runs unless the response is non-null and Success.
                        var res = await handler.GetiCalSyncData(BookItApp.Auth, request);

                        if (res != null && res.Success)
                        {
                            // sync active appointments
                            List<APPScheduleListItem> upcomingAppointments = (res.UpcomingAppointments.Select(x =>
                            {
                                return new APPScheduleListItem(x);
                            })).ToList();

                            // delete cancelled appointments from calendar
                            List<APPScheduleListItem> cancelled = (res.CancelledAppointments.Select(x =>
                            {
                                return new APPScheduleListItem(x);
                            })).ToList();

                            // The calendar is looked up or created only after a successful fetch.
                            // An empty id skips all writing and leaves the last sync time
                            // unchanged.
                            string calendarId = GetEventCalendarID(pCtx);
                            if (!string.IsNullOrEmpty(calendarId))
                            {
                                // Returns the ids of events written this run, or null when there
                                // was nothing to write or it failed. Null skips the cleanup step.
                                var events = await SyncLocalCalendar(pCtx, calendarId, upcomingAppointments);
                                if (events != null)

                                {
                                    DateTime start = DateTime.Now.Date;
                                    DateTime end = start.AddDays(ignoreNumberOfDays ? 30 : numberOfDaysSelected);
                                    // Deletes events in this calendar that start between today's
                                    // midnight and end and whose ids were not written this run.
                                    // This removes events for appointments the service no longer
                                    // returns.
                                    CleanUpCalendarWithoutCachedIds(pCtx, DateTime.Now.Date, end, calendarId, events);
                                }
                                // Cancelled appointments are removed whether or not the cleanup
                                // ran.
                                await RemoveCancelledEvents(pCtx, calendarId, cancelled);

                                // The last sync time is stored as DateTime.Now ticks in string
                                // form, only after a successful pass with a calendar id.
                                editor.PutString(StaticPreferences.lastCalendarSyncDateTicks, DateTime.Now.Ticks.ToString());
                                editor.Commit();
                            }
                        }
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                        }
                        // The flag is cleared here, also after an exception in the work above.
                        BookItApp.IsCalendarCurrentlySynching = false;
                        // The closing broadcast is sent after the flag is cleared, so listeners
                        // reading the flag see that the run is over.
                        Intent i2 = new Intent(BroadcastKeys.EventCalendarSyncChange);
                        LocalBroadcastManager.GetInstance(pCtx).SendBroadcast(i2);

                    });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Writes each upcoming appointment that is not cancelled to the calendar and returns the
        /// ids of the events written. Returns null if the list is empty, sync is not allowed, the
        /// calendar id is empty, or an error occurs. Appointments already in the per-user cache are
        /// updated through their stored event id. New ones are inserted and added to the cache with
        /// their new id, and the cache is saved back before returning.
        /// </summary>
        private static async Task<List<string>> SyncLocalCalendar(AppCompatActivity pCtx, string pCalendarId, List<APPScheduleListItem> pUpcomingAppointments)
        {
            try
            {
                if (pUpcomingAppointments.Count > 0 && ShouldAllowCalendarSync(pCtx) && !string.IsNullOrEmpty(pCalendarId))
                {
                    List<string> validEvents = new List<string>();
                    var cachedEvents = DataHelper.GetCachedListData<APPScheduleListItem>("cached_local_calendar_events", BookItApp.Auth.UserId);
                    List<APPScheduleListItem> updatedCachedEvents;
                    if (cachedEvents != null)
                    {
                        updatedCachedEvents = cachedEvents.Data;
                        foreach (APPScheduleListItem appt in pUpcomingAppointments)
                        {

                            // Matches on AppointmentId. A cached entry keeps
                            // LocalCalendarIdentifier, the device event id written on an earlier
                            // run.
                            int idx = updatedCachedEvents.FindIndex(x => x.AppointmentId == appt.AppointmentId);
                            if (idx >= 0)
                            {
                                if (appt.AppointmentStatus != CancelledStatus)
                                {
                                    // Updates through the stored event id. An empty result means
                                    // no row was updated; the id is then left out of validEvents
                                    // and the cached times are not refreshed.
                                    string eventId = SaveOrUpdateEvent(pCtx, pCalendarId, appt, updatedCachedEvents[idx].LocalCalendarIdentifier);
                                    if (eventId != null && !string.IsNullOrWhiteSpace(eventId))
                                    {
                                        // validEvents is kept free of duplicates because
                                        // CleanUpCalendarWithoutCachedIds expands it into one
                                        // placeholder per id.
                                        if (!validEvents.Contains(eventId))
                                        {
                                            validEvents.Add(eventId);
                                        }
                                        //update date data that matters
                                        updatedCachedEvents[idx].AppointmentDate = appt.AppointmentDate;
                                        updatedCachedEvents[idx].StartTime = appt.StartTime;
                                        updatedCachedEvents[idx].EndTime = appt.EndTime;
                                    }
                                }
                            }
                            else
                            {

                                // create event
                                if (appt.AppointmentStatus != CancelledStatus)
                                {
                                    string eventId = SaveOrUpdateEvent(pCtx, pCalendarId, appt);
                                    if (!string.IsNullOrWhiteSpace(eventId) && eventId != null)
                                    {
                                        if (!validEvents.Contains(eventId))
                                        {
                                            validEvents.Add(eventId);
                                        }
                                        // The new event id is stored on the appointment so the
                                        // next run updates this event instead of inserting
                                        // another.
                                        appt.LocalCalendarIdentifier = eventId;
                                        updatedCachedEvents.Add(appt);
                                    }
                                }
                            }
                        }
                        // Cache entries dated before today are dropped; an entry dated today is
                        // kept.
                        updatedCachedEvents = updatedCachedEvents.Where(x => x.AppointmentDate.Date >= DateTime.Now.Date).ToList();
                        DataHelper.SaveCachedListData(updatedCachedEvents, "cached_local_calendar_events", BookItApp.Auth.UserId);
                    }
                    else
                    {
                        // With no cache yet, every appointment that is not cancelled is inserted
                        // as a new event, and the cache starts from those.
                        updatedCachedEvents = new List<APPScheduleListItem>();
                        foreach (APPScheduleListItem appt in pUpcomingAppointments)
                        {

                            if (appt.AppointmentStatus != CancelledStatus)
                            {
                                string eventId = SaveOrUpdateEvent(pCtx, pCalendarId, appt);
                                if (!string.IsNullOrWhiteSpace(eventId) && eventId != null)
                                {
                                    if (!validEvents.Contains(eventId))
                                    {
                                        validEvents.Add(eventId);
                                    }
                                    appt.LocalCalendarIdentifier = eventId;
                                    updatedCachedEvents.Add(appt);
                                }
                            }
                        }
                        DataHelper.SaveCachedListData(updatedCachedEvents, "cached_local_calendar_events", BookItApp.Auth.UserId); //set back into cache
                    }
                    return validEvents;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Deletes events in pCalendarId that start between pStart and pEnd inclusive and whose id
        /// is not in pEventIds. The query and deletes run on the UI thread while the caller waits
        /// on tcs1. pStart and pEnd are converted in the device time zone.
        /// </summary>
        private static void CleanUpCalendarWithoutCachedIds(AppCompatActivity pCtx, DateTime pStart, DateTime pEnd, string pCalendarId, List<string> pEventIds)
        {
            try
            {
                var tcs1 = new TaskCompletionSource<bool>();
                pCtx.RunOnUiThread(() =>
                {
                    string[] mEventProjection = { CalendarContract.Events.InterfaceConsts.Id, CalendarContract.Events.InterfaceConsts.Title, CalendarContract.Events.InterfaceConsts.Dtstart, CalendarContract.Events.InterfaceConsts.Dtend };

                    Calendar startCal = CSharpDateToCalendar(pStart);
                    Calendar endCal = CSharpDateToCalendar(pEnd);
                    // One '?' per kept id. selectionArgs lists the ids first, then the calendar id
                    // and the start and end millis, matching the placeholder order. Example: ids
                    // 12 and 15 give '_id NOT IN (?,?)' with args 12, 15, calendar id, start, end.
                    string placeholders = string.Join(",", pEventIds.Select(x => "?"));
                    string strSelect = $"((_id NOT IN ({placeholders})) AND ( calendar_id == ? ) AND ( dtstart >= ? ) AND ( dtstart <= ? ))";
                    List<string> selectionArgs = new List<string>(pEventIds) { pCalendarId, startCal.TimeInMillis.ToString(), endCal.TimeInMillis.ToString() };
                    var cursor = pCtx.ContentResolver.Query(CalendarContract.Events.ContentUri, mEventProjection, strSelect, selectionArgs.ToArray(), null);
                    if (cursor.MoveToFirst())
                    {
                        do
                        {
                            long eventId = cursor.GetLong(cursor.GetColumnIndex(mEventProjection[0]));
                            string name = cursor.GetString(cursor.GetColumnIndex(mEventProjection[1]));


                            Android.Net.Uri deleteUri = null;
                            // Each match is deleted through its own content Uri built from the row
                            // id.
                            deleteUri = ContentUris.WithAppendedId(CalendarContract.Events.ContentUri, eventId);
                            var deleted = pCtx.ContentResolver.Delete(deleteUri, null, null);
                        } while (cursor.MoveToNext());
                    }
                    tcs1.TrySetResult(true);
                });
                tcs1.Task.Wait();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Inserts a calendar event for pAppt, or updates the event whose id is pEventIdentifier
        /// when one is given, and returns the event id. Returns an empty string when the update
        /// changes no row, the identifier does not parse to a positive number, the insert returns
        /// no Uri, or an exception occurs. Exceptions are only written to the console.
        /// </summary>
        private static string SaveOrUpdateEvent(Context pCtx, string pCalendarId, APPScheduleListItem pAppt, string pEventIdentifier = null)
        {
            string retval = "";
            try
            {
                // Start and end combine the appointment's day with its StartTime and EndTime
                // offsets. For example, StartTime 09:30 and EndTime 10:15 give 09:30 and 10:15 on
                // that day.
                DateTime startDate = pAppt.AppointmentDate.Date.Add(pAppt.StartTime);
                DateTime endDate = pAppt.AppointmentDate.Date.Add(pAppt.EndTime);
                // FindEventID searches for events whose title contains the service name and client
                // first name used here.
                string title = $"{pAppt.ServiceName} - {pAppt.ClientFirstName} {pAppt.ClientLastName}";
                string location = pAppt.LocationName;

                // Format slot {1}, the client name, appears twice; slots {8} and {9} add phone and
                // email at the end.
                var description = String.Format("{0}\r\nClient: {1}\r\n{2}\r\n{3} to {4} {5}\r\n\r\nProvider: {6}\r\nLocation: {7}\r\n\r\n{1} \r\n{8} \r\n{9} \r\n",
                        pAppt.ServiceName, $"{pAppt.ClientFirstName} {pAppt.ClientLastName}", pAppt.AppointmentDate.ToString("dddd MMMM dd yyyy"),
                        pAppt.StartTime.Get12HrTime(), pAppt.EndTime.Get12HrTime(), pAppt.TimeZone, pAppt.EmployeeName, location, pAppt.ClientPhone, pAppt.ClientEmail);

                if (!string.IsNullOrEmpty(pAppt.SpecialRequests))
                {
                    // The special requests line is appended only when the field is non-empty.
                    description += String.Format(Labels.menu_specialRequest + ": {0} \r\n", pAppt.SpecialRequests);
                }



                long startMillis = 0;
                long endMillis = 0;
                // The appointment's TimeZone is converted to an IANA id, so the wall-clock times
                // are read in the appointment's zone rather than the device zone.
                string fullTimezone = DateTimeHelpers.GetIANATimeZone(pAppt.TimeZone);

                Calendar beginTime = CSharpDateToCalendar(startDate, fullTimezone);
                startMillis = beginTime.TimeInMillis;
                Calendar endTime = CSharpDateToCalendar(endDate, fullTimezone);
                endMillis = endTime.TimeInMillis;


                ContentValues values = new ContentValues();
                values.Put(CalendarContract.Events.InterfaceConsts.CalendarId, pCalendarId);
                values.Put(CalendarContract.Events.InterfaceConsts.Dtstart, startMillis);
                values.Put(CalendarContract.Events.InterfaceConsts.Dtend, endMillis);
                values.Put(CalendarContract.Events.InterfaceConsts.Title, title);
                values.Put(CalendarContract.Events.InterfaceConsts.EventLocation, location);
                // Both timezone columns get the same IANA id used to compute the millisecond
                // values.
                values.Put(CalendarContract.Events.InterfaceConsts.EventTimezone, fullTimezone);
                values.Put(CalendarContract.Events.InterfaceConsts.EventEndTimezone, fullTimezone);
                values.Put(CalendarContract.Events.InterfaceConsts.Description, description);



                if (pEventIdentifier != null)
                {
                    long evID = 0;
                    // A non-numeric identifier leaves evID at 0, so neither an update nor an
                    // insert happens and the result stays empty.
                    long.TryParse(pEventIdentifier, out evID);
                    if (evID > 0)
                    {
                        Android.Net.Uri updateUri = null;
                        updateUri = ContentUris.WithAppendedId(CalendarContract.Events.ContentUri, evID);
                        var rows = pCtx.ContentResolver.Update(updateUri, values, null, null);
                        if (rows > 0)
                        {
                            retval = pEventIdentifier;
                        }
                    }
                }
                else
                {
                    // The new event's row id is the last segment of the returned Uri.
                    Android.Net.Uri uri = pCtx.ContentResolver.Insert(CalendarContract.Events.ContentUri, values);
                    if (uri != null)
                    {
                        retval = uri.LastPathSegment;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return retval;
        }

        /// <summary>
        /// Deletes calendar events for appointments whose status is CancelledStatus, and does
        /// nothing unless sync is allowed. Cancelled appointments found in the per-user cache are
        /// deleted through their stored event id and removed from the cache. Those not in the
        /// cache, or all of them when no cache exists, are located by FindEventID from time and
        /// title and then deleted. Errors are only written to the console.
        /// </summary>
        public static async Task RemoveCancelledEvents(AppCompatActivity pCtx, string pCalendarId, List<APPScheduleListItem> pCancelledAppts)
        {
            if (ShouldAllowCalendarSync(pCtx))
            {
                try
                {
                    List<APPScheduleListItem> cancelledEventsToClean = new List<APPScheduleListItem>();
                    List<long> previouslyRemovedEvents = new List<long>();
                    var removedCachedEvents = DataHelper.GetCachedListData<long>("removed_local_calendar_events", BookItApp.Auth.UserId);
                    if (removedCachedEvents != null && removedCachedEvents.Data != null)
                    {
                        // Appointment ids in this list are not searched for again on the
                        // FindEventID path below; ids deleted during this run are added to it.
                        previouslyRemovedEvents = removedCachedEvents.Data;
                    }
                    var cachedEvents = DataHelper.GetCachedListData<APPScheduleListItem>("cached_local_calendar_events", BookItApp.Auth.UserId);
                    List<APPScheduleListItem> updatedCachedEvents;
                    if (cachedEvents != null)
                    {
                        updatedCachedEvents = cachedEvents.Data;
                        foreach (APPScheduleListItem appt in pCancelledAppts)
                        {
                            if (appt.AppointmentStatus == CancelledStatus)
                            {

                                int idx = updatedCachedEvents.FindIndex(x => x.AppointmentId == appt.AppointmentId);
                                if (idx >= 0)
                                {
                                    APPScheduleListItem cachedAppt = updatedCachedEvents[idx];
                                    long evID = 0;
                                    long.TryParse(cachedAppt.LocalCalendarIdentifier, out evID);
                                    if (evID > 0)
                                    {
                                        Android.Net.Uri deleteUri = null;
                                        deleteUri = ContentUris.WithAppendedId(CalendarContract.Events.ContentUri, evID);
                                        int rows = pCtx.ContentResolver.Delete(deleteUri, null, null);
                                        if (rows > 0)
                                        {
                                            // Filters by AppointmentId, so every cached entry for
                                            // this appointment is dropped once its event is
                                            // deleted.
                                            updatedCachedEvents = updatedCachedEvents.Where(x => x.AppointmentId != appt.AppointmentId).ToList();
                                            previouslyRemovedEvents.Add(appt.AppointmentId);
                                        }
                                    }
                                }
                                else
                                {
                                    // Not in the cache, so the event id is unknown and must be
                                    // searched for by time and title below.
                                    cancelledEventsToClean.Add(appt);
                                }
                            }
                        }
                        // As in SyncLocalCalendar, entries dated before today are pruned before
                        // the cache is saved.
                        updatedCachedEvents = updatedCachedEvents.Where(x => x.AppointmentDate.Date >= DateTime.Now.Date).ToList();
                        DataHelper.SaveCachedListData(updatedCachedEvents, "cached_local_calendar_events", BookItApp.Auth.UserId);
                    }
                    else
                    {
                        cancelledEventsToClean = pCancelledAppts;
                    }

                    if (cancelledEventsToClean.Count > 0)
                    {
                        foreach (APPScheduleListItem appt in cancelledEventsToClean)
                        {
                            if (appt.AppointmentStatus == CancelledStatus && !previouslyRemovedEvents.Contains(appt.AppointmentId))
                            {
                                // A result of 0 means no matching event was found, and the
                                // appointment is skipped.
                                long evID = await FindEventID(pCtx, pCalendarId, appt);
                                if (evID > 0)
                                {
                                    Android.Net.Uri deleteUri = null;
                                    deleteUri = ContentUris.WithAppendedId(CalendarContract.Events.ContentUri, evID);
                                    int rows = pCtx.ContentResolver.Delete(deleteUri, null, null);
                                    if (rows > 0)
                                    {
                                        previouslyRemovedEvents.Add(appt.AppointmentId);
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            return;
        }

        /// <summary>
        /// Builds a Calendar set to the date, hour and minute of pDate, in pTimeZone if one is
        /// given, otherwise in the device zone. Seconds and milliseconds are set to zero.
        /// </summary>
        public static Calendar CSharpDateToCalendar(DateTime pDate, string pTimeZone = "")
        {
            // The device zone is used when pTimeZone is null or empty.
            Calendar beginTime = Calendar.GetInstance(Android.Icu.Util.TimeZone.Default);
            if (!string.IsNullOrEmpty(pTimeZone))
            {
                Android.Icu.Util.TimeZone tz = Android.Icu.Util.TimeZone.GetTimeZone(pTimeZone);
                beginTime = Calendar.GetInstance(Android.Icu.Util.TimeZone.GetTimeZone(pTimeZone));
            }
            // Calendar months are zero-based, so DateTime month 3 becomes 2. Only the date, hour
            // and minute fields of pDate are read; its Kind is ignored.
            beginTime.Set(pDate.Year, pDate.Month - 1, pDate.Day);
            beginTime.Set(CalendarField.HourOfDay, pDate.Hour);
            beginTime.Set(CalendarField.Minute, pDate.Minute);
            beginTime.Set(CalendarField.Second, 0);
            beginTime.Set(CalendarField.Millisecond, 0);
            return beginTime;
        }

        /// <summary>
        /// Searches pCalendarId for an event that starts between the appointment's start and end
        /// inclusive, in the appointment's IANA zone. A match must also have a title containing
        /// both the service name and the client first name. Returns that event's id, or 0 if none
        /// matches; when several rows match, the last in cursor order wins. The query runs on the
        /// UI thread while the caller waits on tcs1. Example: service 'Cut' and client 'Ann' match
        /// an event titled 'Cut - Ann Lee' starting at the appointment time.
        /// </summary>
        private static async Task<long> FindEventID(AppCompatActivity pCtx, string pCalendarId, APPScheduleListItem pOriginalData)
        {
            string fullTimezone = DateTimeHelpers.GetIANATimeZone(pOriginalData.TimeZone);
            long eventID = 0;
            try
            {
                var tcs1 = new TaskCompletionSource<bool>();
                pCtx.RunOnUiThread(() =>
                {
                    DateTime startDate = pOriginalData.AppointmentDate.Date.Add(pOriginalData.StartTime);
                    DateTime endDate = pOriginalData.AppointmentDate.Date.Add(pOriginalData.EndTime);
                    string[] mEventProjection = { CalendarContract.Events.InterfaceConsts.Id, CalendarContract.Events.InterfaceConsts.Title,
                        CalendarContract.Events.InterfaceConsts.Dtstart, CalendarContract.Events.InterfaceConsts.Dtend };

                    Calendar startCal = CSharpDateToCalendar(startDate, fullTimezone);
                    Calendar endCal = CSharpDateToCalendar(endDate, fullTimezone);
                    string strSelect = "(( calendar_id == ? )AND( dtstart >= ? ) AND ( dtstart <= ? ))";
                    string[] selectionArgs = { pCalendarId, startCal.TimeInMillis.ToString(), endCal.TimeInMillis.ToString() };
                    var cursor = pCtx.ContentResolver.Query(CalendarContract.Events.ContentUri, mEventProjection, strSelect, selectionArgs, null);
                    string title = $"{pOriginalData.ServiceName} - {pOriginalData.ClientFirstName} {pOriginalData.ClientLastName}";
                    if (cursor.MoveToFirst())
                    {
                        do
                        {
                            long eventId = cursor.GetLong(cursor.GetColumnIndex(mEventProjection[0]));
                            string evTitle = cursor.GetString(cursor.GetColumnIndex(mEventProjection[1]));

                            if (evTitle.Contains(pOriginalData.ServiceName) && evTitle.Contains(pOriginalData.ClientFirstName))
                            {
                                eventID = eventId;
                            }
                        } while (cursor.MoveToNext());
                    }
                    tcs1.TrySetResult(true);
                });
                tcs1.Task.Wait();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex);
            }
            return eventID;
        }
        #endregion
    }
}
