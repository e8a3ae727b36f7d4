/*
 * Unit tests for model helpers: bit flags for appointment changes and user permissions, list
 * helpers that merge cached appointment data, and a JSON converter that keeps only the date of a
 * DateTime. The flag tests pass raw long values and expect a flag to count as set only when all of
 * its bits are present. No state is shared between the test classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TelleLio.Models.Converters;
using TelleLio.Models.Enums;
using TelleLio.Models.Helpers;
using TelleLio.Models.Models;
using Xunit;

namespace TelleLio.Core.Tests
{
    public class AppointmentChangeHelperTests
    {
        /// <summary>
        /// A combined flag counts as set only when every one of its bits is in the value. The empty
        /// flag counts as set even on 0.
        /// </summary>
        [Theory]
        [InlineData(1L + 4L, AppointmentChanges.EndTime, true)]
        [InlineData(1L + 4L, AppointmentChanges.StartTime, false)]
        [InlineData(1L, AppointmentChanges.AppointmentDate | AppointmentChanges.StartTime, false)]
        [InlineData(0L, (AppointmentChanges)0, true)]
        public void IsChanged_NeedsEveryBitOfTheFlag(long pChanges, AppointmentChanges pFlag, bool pExpected)
        {
            Assert.Equal(pExpected, AppointmentChangeHelper.IsChanged(pChanges, pFlag));
        }

        [Fact]
        public void CountChanges_CountsSetBits()
        {
            // 11 is 1 + 2 + 8, which is three set bits.
            Assert.Equal(3, AppointmentChangeHelper.CountChanges(11L));
        }

        [Fact]
        public void BuildChanges_OrsTheFlagsAndEmptyIsNone()
        {
            // Price appears twice, but ORing it a second time changes nothing, so the result is
            // Price plus Qty, 512 + 32768.
            var built = AppointmentChangeHelper.BuildChanges(new List<AppointmentChanges> { AppointmentChanges.Price, AppointmentChanges.Qty, AppointmentChanges.Price });

            Assert.Equal(512L + 32768L, AppointmentChangeHelper.ToDB(built));
            // An empty list yields a value with no bits set.
            Assert.Equal(0L, (long)AppointmentChangeHelper.BuildChanges(new List<AppointmentChanges>()));
        }
    }

    public class PositionHelperTests
    {
        /// <summary>
        /// The value 2 + 8 should include CancelAppointment but not CompanyAdministrator. A
        /// combined permission fails on 2 alone because one of its bits is missing.
        /// </summary>
        [Theory]
        [InlineData(2L + 8L, UserPermissions.CancelAppointment, true)]
        [InlineData(2L + 8L, UserPermissions.CompanyAdministrator, false)]
        [InlineData(2L, UserPermissions.CreateAppointment | UserPermissions.CancelAppointment, false)]
        public void HasPermission_NeedsEveryBitOfThePermission(long pPermissions, UserPermissions pPerm, bool pExpected)
        {
            Assert.Equal(pExpected, PositionHelper.HasPermission(pPermissions, pPerm));
        }

        [Fact]
        public void BuildPermissions_OrsThePermissions()
        {
            var built = PositionHelper.BuildPermissions(new List<UserPermissions> { UserPermissions.CreateService, UserPermissions.UploadPhotos });

            // CreateService and UploadPhotos combine to 32 + 128.
            Assert.Equal(32L + 128L, PositionHelper.ToDB(built));
        }
    }

    public class BIPayloadReturnHelpersTests
    {
        /// <summary>
        /// Only the Id decides whether two users count as the same; the name shows which of them
        /// was kept.
        /// </summary>
        private static BICachedAppointmentUser User(long pId, string pName)
        {
            return new BICachedAppointmentUser { Id = pId, FirstName = pName };
        }

        [Fact]
        public void AddUnique_KeepsTheFirstUserOfAnId()
        {
            IList<BICachedAppointmentUser> users = new List<BICachedAppointmentUser> { User(1, "first") };

            // Id 1 is already present, so "second" is not added; id 2 is new and is added.
            users.AddUnique(User(1, "second"));
            users.AddUnique(User(2, "other"));

            Assert.Equal(new[] { "first", "other" }, users.Select(u => u.FirstName));
        }

        [Fact]
        public void AddRange_OfNestedUserLists_DropsRepeatsAcrossLists()
        {
            IList<BICachedAppointmentUser> users = new List<BICachedAppointmentUser>();

            users.AddRange(new List<List<BICachedAppointmentUser>>
            {
                new List<BICachedAppointmentUser> { User(1, "a"), User(2, "b") },
                new List<BICachedAppointmentUser> { User(2, "c"), User(3, "d") }
            });

            // User 2 in the second list repeats "b" from the first list and is dropped, so
            // duplicates are removed across the lists and not just within each one.
            Assert.Equal(new[] { "a", "b", "d" }, users.Select(u => u.FirstName));
        }

        [Fact]
        public void AddRange_OfLocations_SkipsThoseWithoutIdAndRepeats()
        {
            IList<BICachedAppointmentLocation> locations = new List<BICachedAppointmentLocation> { new BICachedAppointmentLocation { LocationId = 1 } };

            locations.AddRange(new[]
            {
                new BICachedAppointmentLocation { LocationId = null },
                new BICachedAppointmentLocation { LocationId = 1 },
                new BICachedAppointmentLocation { LocationId = 2 }
            });

            // The entry with no LocationId is skipped, and the repeat of location 1 is dropped.
            Assert.Equal(new long?[] { 1, 2 }, locations.Select(l => l.LocationId));
        }

        [Fact]
        public void AddRange_OfNestedServiceLists_KeepsOneServicePerId()
        {
            IList<BICachedAppointmentService> services = new List<BICachedAppointmentService>();

            services.AddRange(new[]
            {
                new[] { new BICachedAppointmentService { ServiceId = 5 } },
                new[] { new BICachedAppointmentService { ServiceId = 5 }, new BICachedAppointmentService { ServiceId = 6 } }
            });

            // Service 5 in the second array repeats the first one and is dropped.
            Assert.Equal(new long[] { 5, 6 }, services.Select(s => s.ServiceId));
        }

        [Fact]
        public void AddRange_OfAppointments_AppendsRepeats()
        {
            IList<BICachedAppointment> appointments = new List<BICachedAppointment> { new BICachedAppointment { AppointmentId = 7 } };

            appointments.AddRange(new[] { new BICachedAppointment { AppointmentId = 7 } });

            // Appointments are appended without any id check, so the repeat of 7 is added.
            Assert.Equal(2, appointments.Count);
        }
    }

    public class DateTimeJsonConverterTests
    {
        /// <summary>
        /// Both properties use the converter, so the test covers both the plain and the nullable
        /// date.
        /// </summary>
        private class Holder
        {
            [JsonConverter(typeof(DateTimeJsonConverter))]
            public DateTime Date { get; set; }

            [JsonConverter(typeof(DateTimeJsonConverter))]
            public DateTime? Optional { get; set; }
        }

        [Fact]
        public void Write_KeepsOnlyTheDateInMicrosoftFormat()
        {
            var json = JsonConvert.SerializeObject(new Holder { Date = new DateTime(2020, 5, 17, 14, 30, 0, DateTimeKind.Utc) });

            // The 14:30 time of day must not appear in the written value, and the null nullable
            // date is written as null.
            Assert.Equal("{\"Date\":\"\\/Date(1589673600000)\\/\",\"Optional\":null}", json);
        }

        [Fact]
        public void Read_TakesTheDateOfTheJsonValue()
        {
            var holder = JsonConvert.DeserializeObject<Holder>("{\"Date\":\"2020-05-17T14:30:00\",\"Optional\":null}");

            // The time of day in the input is dropped on read.
            Assert.Equal(new DateTime(2020, 5, 17), holder.Date);
            Assert.Null(holder.Optional);
        }

        [Fact]
        public void Write_RejectsAValueThatIsNotADate()
        {
            var writer = new JsonTextWriter(new System.IO.StringWriter());

            // Calling WriteJson directly with a string checks that a value which is not a date is
            // refused with a serialization error.
            Assert.Throws<JsonSerializationException>(() => new DateTimeJsonConverter().WriteJson(writer, "2020-05-17", JsonSerializer.CreateDefault()));
        }

        [Theory]
        [InlineData(typeof(DateTime), true)]
        [InlineData(typeof(DateTime?), true)]
        [InlineData(typeof(DateTimeOffset), false)]
        public void CanConvert_DatesAndNullableDates(Type pType, bool pExpected)
        {
            // DateTimeOffset is refused, so a property of that type needs some other converter.
            Assert.Equal(pExpected, new DateTimeJsonConverter().CanConvert(pType));
        }
    }
}
