/*
 * Extension methods that merge BI cached appointment records into lists. AddUnique adds an item
 * only when no entry with the same key (Id, LocationId or ServiceId) is already present. The
 * AddRange overloads for users, locations and services filter on that key and then call AddUnique,
 * while the overloads for appointments, consultations and availability blocks append everything.
 * Each check scans the whole list, so merging n items into a list of m costs about n times m
 * comparisons.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelleLio.Models.Helpers
{
    public static class BIPayloadReturnHelpers
    {
        /// <summary>
        /// Keyed on Id alone; an item whose Id is already present is silently skipped, whatever its
        /// other fields hold.
        /// </summary>
        public static void AddUnique(this IList<Models.BICachedAppointmentUser> self, Models.BICachedAppointmentUser obj)
        {
            if (!self.Any(a => a.Id == obj.Id))
             self.Add(obj);
        }
        /// <summary>
        /// A null LocationId compares equal to another null, so at most one null-location entry is
        /// kept by this method.
        /// </summary>
        public static void AddUnique(this IList<Models.BICachedAppointmentLocation> self, Models.BICachedAppointmentLocation obj)
        {
            if (!self.Any(a => a.LocationId == obj.LocationId))
                self.Add(obj);
        }
        public static void AddUnique(this IList<Models.BICachedAppointmentService> self, Models.BICachedAppointmentService obj)
        {
            if (!self.Any(a => a.ServiceId == obj.ServiceId))
                self.Add(obj);
        }

        /// <summary>
        /// Appends with no duplicate check, as do the consultation and availability block
        /// overloads.
        /// </summary>
        public static void AddRange(this IList<Models.BICachedAppointment> self, IEnumerable<Models.BICachedAppointment> obj)
        {
            foreach (var item in obj)
                self.Add(item);
        }
        /// <summary>
        /// The Where is evaluated lazily against self as items are added, so if obj holds two users
        /// with Id 7, only the first is added; AddUnique then repeats the same check.
        /// </summary>
        public static void AddRange(this IList<Models.BICachedAppointmentUser> self, IEnumerable<Models.BICachedAppointmentUser> obj)
        {
            foreach (var item in obj.Where(w => !self.Any(a => a.Id == w.Id)))
                self.AddUnique(item);
        }
        /// <summary>
        /// Flattens the nested sequences first, so a user repeated across inner lists is also added
        /// only once.
        /// </summary>
        public static void AddRange(this IList<Models.BICachedAppointmentUser> self, IEnumerable<IEnumerable<Models.BICachedAppointmentUser>> obj)
        {
            foreach (var item in obj.SelectMany(s => s).Where(w => !self.Any(a => a.Id == w.Id)))
                self.AddUnique(item);
        }
        public static void AddRange(this IList<Models.BICachedAppointmentLocation> self, IEnumerable<Models.BICachedAppointmentLocation> obj)
        {
            // Entries without a LocationId are dropped here, even though AddUnique on its own
            // would accept one null-location entry.
            foreach (var item in obj.Where(w => w.LocationId.HasValue && !self.Any(a => a.LocationId == w.LocationId)))
                self.AddUnique(item);
        }
        public static void AddRange(this IList<Models.BICachedAppointmentService> self, IEnumerable<Models.BICachedAppointmentService> obj)
        {
            foreach (var item in obj.Where(w => !self.Any(a => a.ServiceId == w.ServiceId)))
                self.AddUnique(item);
        }
        /// <summary>
        /// Passes each inner sequence to the single-sequence service overload, giving at most one
        /// entry per ServiceId across all of them.
        /// </summary>
        public static void AddRange(this IList<Models.BICachedAppointmentService> self, IEnumerable<IEnumerable<Models.BICachedAppointmentService>> obj)
        {
            foreach (var items in obj)
                self.AddRange(items);
        }
        public static void AddRange(this IList<Models.BICachedAppointmentConsultation> self, IEnumerable<Models.BICachedAppointmentConsultation> obj)
        {
            foreach (var item in obj)
                self.Add(item);
        }
        public static void AddRange(this IList<Models.BIAvailabilityBlock> self, IList<Models.BIAvailabilityBlock> obj)
        {
            foreach (var item in obj)
                self.Add(item);
        }
    }
}
