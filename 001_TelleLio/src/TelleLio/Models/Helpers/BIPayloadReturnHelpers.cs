/*
 * Extension methods that merge lists of cached appointment data. User, location and service lists
 * stay unique by their key (Id, LocationId, ServiceId): AddUnique checks one item, and the
 * matching AddRange overloads filter a batch and then pass each item through AddUnique.
 * Appointments, consultations and availability blocks are appended as they come, with no duplicate
 * check. Every uniqueness check is a linear scan of the target list.
 */
using TelleLio.Models.Models;
using System.Collections.Generic;
using System.Linq;

namespace TelleLio.Models.Helpers
{
    public static class BIPayloadReturnHelpers
    {
        /// <summary>
        /// Adds obj only when no item already in the list has its Id. A repeated Id is silently
        /// dropped, so the first copy wins.
        /// </summary>
        public static void AddUnique(this IList<BICachedAppointmentUser> self, BICachedAppointmentUser obj)
        {
            if (!self.Any(a => a.Id == obj.Id))
            {
                self.Add(obj);
            }
        }

        public static void AddUnique(this IList<BICachedAppointmentLocation> self, BICachedAppointmentLocation obj)
        {
            if (!self.Any(a => a.LocationId == obj.LocationId))
            {
                self.Add(obj);
            }
        }

        public static void AddUnique(this IList<BICachedAppointmentService> self, BICachedAppointmentService obj)
        {
            if (!self.Any(a => a.ServiceId == obj.ServiceId))
            {
                self.Add(obj);
            }
        }

        /// <summary>
        /// Appends every item in order, duplicates included.
        /// </summary>
        public static void AddRange(this IList<BICachedAppointment> self, IEnumerable<BICachedAppointment> obj)
        {
            foreach (var v in obj)
            {
                self.Add(v);
            }
        }

        /// <summary>
        /// The Where filter is lazy and runs as each item is pulled, after earlier items were
        /// added. Duplicates inside obj are therefore dropped too: a batch with Ids 1, 1, 2 into an
        /// empty list yields 1 and 2.
        /// </summary>
        public static void AddRange(this IList<BICachedAppointmentUser> self, IEnumerable<BICachedAppointmentUser> obj)
        {
            foreach (var v in obj.Where(w => !self.Any(a => a.Id == w.Id)))
            {
                self.AddUnique(v);
            }
        }

        /// <summary>
        /// Flattens the nested batches and merges them with the same Id rule, earlier batches
        /// winning.
        /// </summary>
        public static void AddRange(this IList<BICachedAppointmentUser> self, IEnumerable<IEnumerable<BICachedAppointmentUser>> obj)
        {
            foreach (var v in obj.SelectMany(s=>s).Where(w=>!self.Any(a=>a.Id == w.Id)))
            {
                self.AddUnique(v);
            }
        }

        /// <summary>
        /// Items without a LocationId are skipped here. AddUnique on its own has no such check and
        /// would accept one null-keyed item.
        /// </summary>
        public static void AddRange(this IList<BICachedAppointmentLocation> self, IEnumerable<BICachedAppointmentLocation> obj)
        {
            foreach (var v in obj.Where(w=>w.LocationId.HasValue && !self.Any(a=>a.LocationId == w.LocationId)))
            {
                self.AddUnique(v);
            }
        }

        public static void AddRange(this IList<BICachedAppointmentService> self, IEnumerable<BICachedAppointmentService> obj)
        {
            foreach (var v in obj.Where(w => !self.Any(a => a.ServiceId == w.ServiceId)))
            {
                self.AddUnique(v);
            }
        }

        /// <summary>
        /// Merges each inner batch in turn through the single-batch overload, so ServiceIds stay
        /// unique across all batches.
        /// </summary>
        public static void AddRange(this IList<BICachedAppointmentService> self, IEnumerable<IEnumerable<BICachedAppointmentService>> obj)
        {
            foreach (var v in obj)
            {
                self.AddRange(v);
            }
        }

        public static void AddRange(this IList<BICachedAppointmentConsultation> self, IEnumerable<BICachedAppointmentConsultation> obj)
        {
            foreach (var v in obj)
            {
                self.Add(v);
            }
        }

        public static void AddRange(this IList<BIAvailabilityBlock> self, IList<BIAvailabilityBlock> obj)
        {
            foreach (var cc in obj)
            {
                self.Add(cc);
            }
        }
    }
}
