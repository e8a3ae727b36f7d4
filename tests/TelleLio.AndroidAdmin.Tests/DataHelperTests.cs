/*
 * Checks the per-user cache and the date helpers of the shared code directly, without a device.
 * Host.NewHome() runs in the constructor, and xUnit builds a new instance for each test, so it
 * runs before every test. The cache tests write through DataHelper's save and delta methods and
 * read back with GetCachedListData by cache name and user id. The shared auth fixes that id at 42
 * for all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.Helpers;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using Xamarin.Auth;
using Xunit;

namespace TelleLio.AndroidAdmin.Tests
{
    public class DataHelperTests
    {
        /// <summary>
        /// The cast to Account picks the LocalAuth constructor overload. Only UserId is set,
        /// because these helpers key the cache by user.
        /// </summary>
        readonly LocalAuth auth = new LocalAuth((Account)null) { UserId = 42 };

        public DataHelperTests()
        {
            Host.NewHome();
        }

        [Fact]
        public void CachedList_IsKeptPerUser()
        {
            DataHelper.SaveCachedListData(new List<long> { 5, 6 }, "cached_test", 42);

            Assert.Equal(new List<long> { 5, 6 }, DataHelper.GetCachedListData<long>("cached_test", 42).Data);
            // A list cached for user 42 is not visible to user 43, who gets null rather than an
            // empty list.
            Assert.Null(DataHelper.GetCachedListData<long>("cached_test", 43));
        }

        /// <summary>
        /// Stamps are minutes after 10:00. A missing stamp on either side asks for an update.
        /// Otherwise only a server stamp later than the local one does: (0, 5) is true, while (5,
        /// 0) and the equal (5, 5) are false.
        /// </summary>
        [Theory]
        [InlineData(null, 0, true)]
        [InlineData(0, null, true)]
        [InlineData(0, 5, true)]
        [InlineData(5, 0, false)]
        [InlineData(5, 5, false)]
        public void ShouldUpdateArea_WhenServerIsNewerOrAStampIsMissing(int? localMinutes, int? serverMinutes, bool expected)
        {
            var at10 = new DateTime(2025, 3, 1, 10, 0, 0);
            if (localMinutes.HasValue)
                DataHelper.SyncLastLocalUpdateWithDate(BIAppAreas.Staff, at10.AddMinutes(localMinutes.Value), auth.UserId);
            if (serverMinutes.HasValue)
            {
                var server = new BILastUpdate();
                server.AddUpdateFor(BIAppAreas.Staff, at10.AddMinutes(serverMinutes.Value));
                // Server stamps are saved as the user's cached "last_updates.txt" entry, and the
                // (0, 5) row shows ShouldUpdateArea reads them from there.
                DataHelper.SaveCachedData(server, "last_updates.txt", auth.UserId);
            }

            Assert.Equal(expected, DataHelper.ShouldUpdateArea(BIAppAreas.Staff, auth));
        }

        [Fact]
        public void AppointmentDeltas_ReplaceById_ClassesBySession_AndDropCancelled()
        {
            var day = new DateTime(2025, 3, 3);
            BICachedAppointment Appt(long id, long customer, long? status = 1) =>
                new BICachedAppointment { AppointmentId = id, CustomerId = customer, StatusId = status, AppointmentDate = day, StartTime = TimeSpan.FromHours(9) };
            BICachedAppointment Class(long id, DateTime date) =>
                new BICachedAppointment { AppointmentId = id, IsClassAppointment = true, ServiceId = 9, AppointmentDate = date, StartTime = TimeSpan.FromHours(10), EmployeeId = 3, LocationId = 4, StatusId = 1 };

            // The first batch caches appointments 1 and 3 and class 2 at 10:00 on the day.
            DataHelper.CacheAppointmentDeltas(new List<BICachedAppointment> { Appt(1, 100), Class(2, day), Appt(3, 300) }, auth);
            // The second batch changes 1's customer, brings class 20 with the same service, staff,
            // location and start on the same calendar day as class 2, returns 3 with status 5, and
            // adds 4.
            DataHelper.CacheAppointmentDeltas(new List<BICachedAppointment> { Appt(1, 101), Class(20, day.AddHours(10)), Appt(3, 300, 5), Appt(4, 400) }, auth);

            var cached = DataHelper.GetCachedListData<BICachedAppointment>("cached_appointments", auth.UserId).Data;
            // Appointment 1 keeps its slot, class 20 takes class 2's slot, 3 leaves the cache, and
            // 4 is appended.
            Assert.Equal(new long[] { 1, 20, 4 }, cached.Select(a => a.AppointmentId));
            // The replaced appointment 1 carries the newer customer, 101.
            Assert.Equal(101, cached[0].CustomerId);
        }

        [Fact]
        public void BlockDeltas_MergeById_AndDropDeactivated()
        {
            var first = new BICachedAppointmentReturn { BlockedAvailabilities = { new BIAvailabilityBlock { BlockId = 1 }, new BIAvailabilityBlock { BlockId = 2 } } };
            var delta = new BICachedAppointmentReturn { BlockedAvailabilities = { new BIAvailabilityBlock { BlockId = 2, Deactivated = true }, new BIAvailabilityBlock { BlockId = 3 } } };

            DataHelper.CacheAppointmentReturnDeltas(first, auth);
            DataHelper.CacheAppointmentReturnDeltas(delta, auth);

            // Block 2 comes back deactivated and is removed, block 3 is added, and block 1 stays
            // untouched.
            Assert.Equal(new long[] { 1, 3 }, DataHelper.GetCachedListData<BIAvailabilityBlock>("cached_blocks", auth.UserId).Data.Select(b => b.BlockId));
        }

        [Fact]
        public void TrackedMonths_AreKeptOnce_UntilCleared()
        {
            var march = new DateTime(2025, 3, 1);
            var april = new DateTime(2025, 4, 1);
            DataHelper.TrackMonthDownloaded(march, auth);
            DataHelper.TrackMonthDownloaded(april, auth);
            DataHelper.TrackMonthDownloaded(march, auth);

            // March, tracked twice, is kept once, and the months stay in the order first tracked.
            Assert.Equal(new[] { march, april }, DataHelper.GetTrackedMonthsDownloaded(auth));
            DataHelper.ClearTrackedkMonthDownloaded(auth);
            Assert.Empty(DataHelper.GetTrackedMonthsDownloaded(auth));
        }

        [Theory]
        [InlineData("2025-01-31", "2025-02-01", 1)]
        [InlineData("2025-01-15", "2024-03-15", 10)]
        public void MonthDifference_CountsCalendarMonthsEitherWay(string start, string end, int expected)
        {
            Assert.Equal(expected, DateTimeHelpers.GetMonthDifference(DateTime.Parse(start), DateTime.Parse(end)));
        }

        [Theory]
        [InlineData("est", "America/Toronto")]
        [InlineData("MT", "America/Phoenix")]
        [InlineData("AEST", "Australia/Brisbane")]
        [InlineData("Europe/Paris", "Europe/Paris")]
        public void IanaTimeZone_FromShortCode_IgnoringCase(string code, string expected)
        {
            Assert.Equal(expected, DateTimeHelpers.GetIANATimeZone(code));
        }

        [Theory]
        [InlineData("EST", 1, 7)]
        [InlineData("pst", 7, 5)]
        public void ToSpecificTimeZone_ShiftsUtcByTheZonesOffsetThatDay(string code, int month, int expectedHour)
        {
            var noonUtc = new DateTime(2025, month, 15, 12, 0, 0, DateTimeKind.Utc);

            Assert.Equal(expectedHour, noonUtc.ToSpecificTimeZone(code).Hour);
        }
    }
}
