/*
 * Holds one scheduled occurrence of a class as a row that SQLite can store, keyed by Id. Its
 * constructors build it from a class alone, from a class plus one of its schedule entries, or from
 * a waiting-list entry. Each source fills a different subset of fields, and the rest keep their
 * defaults. The APPAppointmentItem constructor that takes a class reads this object's date, times,
 * length, location, staff, waiting-list id and schedule master id. Equality and hashing look only
 * at ClassId.
 */
using TelleLio.Models.Models;
using SQLite;
using System;

namespace SharedCore.Domain
{
    public class APPClassSchedule
    {
        /// <summary>
        /// SQLite primary key for the stored row; no constructor here assigns it.
        /// </summary>
        [PrimaryKey]
        public Guid Id { get; set; }
        public long ClassId { get; set; }
        public long CompanyId { get; set; }
        public long LocationId { get; set; }
        public string LocationName { get; set; }
        public DateTime Date { get; set; }
        public string ClassName { get; set; }
        public long StaffId { get; set; }
        public string StaffName { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public long LengthMin { get; set; }
        public string ShortDescription { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
        public bool IsBooked { get; set; }
        public bool IsFull { get; set; }
        public bool IsWaitlistAllowed { get; set; }
        public bool IsOnWaitlist { get; set; }
        public bool CanBookFromWaitingList { get; set; }
        public long WaitingListId { get; set; }
        public long CurrentWaitingList { get; set; }
        public long NumberOfParticipants { get; set; }
        public long MaxParticipants { get; set; }
        public long MaxWaitingList { get; set; }
        public bool IsCancelled { get; set; }
        public bool IsComplete { get; set; }
        public bool ConflictsWithUserAppointment { get; set; }
        public long ClassScheduleMasterId { get; set; }

        /// <summary>
        /// Date starts at the current local time and the text fields start empty rather than null;
        /// StaffName, LocationName and the times keep their defaults.
        /// </summary>
        public APPClassSchedule()
        {
            this.ClassId = 0;
            this.LocationId = 0;
            this.Date = DateTime.Now;
            this.ClassName = "";
            this.ShortDescription = "";
            this.Description = "";
            this.Price = 0.0M;
            this.LengthMin = 0;
        }

        /// <summary>
        /// Built from class data only, so Date is the current time and StartTime, EndTime, StaffId
        /// and WaitingListId keep their defaults.
        /// </summary>
        public APPClassSchedule(BIClass pRet)
        {
            this.ClassId = pRet.ClassId;
            this.LocationId = pRet.LocationId;
            this.Date = DateTime.Now;
            this.ClassName = pRet.ClassName;
            this.ShortDescription = pRet.ShortDesc;
            this.Description = pRet.LongDesc;
            this.Price = pRet.Price;
            this.LengthMin = pRet.LengthMin;
            this.MaxParticipants = pRet.MaxParticipants;
            this.StaffName = pRet.StaffName;
            this.IsWaitlistAllowed = pRet.IsWaitlistAvailable;
        }

        /// <summary>
        /// Date keeps the full start date and time, while StartTime and EndTime keep only the time
        /// of day.
        /// </summary>
        public APPClassSchedule(BIClass pRet, BIClassSchedule pSchedule)
        {
            this.ClassId = pRet.ClassId;
            this.LocationId = pSchedule.LocationId;
            this.LocationName = pSchedule.LocationName;
            this.Date = pSchedule.StartTime;
            this.StartTime = pSchedule.StartTime.TimeOfDay;
            // EndTime is the start plus the class length, for example 09:30 plus 45 minutes gives
            // 10:15. Because only TimeOfDay is kept, a class from 23:30 lasting 60 minutes gets an
            // EndTime of 00:30, which is earlier than its StartTime.
            this.EndTime = pSchedule.StartTime.AddMinutes((double)pRet.LengthMin).TimeOfDay;
            this.ClassName = pRet.ClassName;
            this.ShortDescription = pRet.ShortDesc;
            this.Description = pRet.LongDesc;
            this.Price = pRet.Price;
            this.LengthMin = pRet.LengthMin;
            this.StaffName = pSchedule.StaffName;
            this.StaffId = pSchedule.StaffId;
            this.IsFull = pSchedule.IsFull;
            this.IsWaitlistAllowed = pSchedule.IsWaitlistAllowed;
            this.IsOnWaitlist = pSchedule.IsOnWaitingList;
            this.WaitingListId = pSchedule.WaitListId;
            this.MaxParticipants = pRet.MaxParticipants;
            this.NumberOfParticipants = pSchedule.NumberOfParticipants;
            this.MaxWaitingList = pSchedule.MaxWaitingList;
            this.IsBooked = pSchedule.IsBooked;
            this.CanBookFromWaitingList = pSchedule.CanBookFromWaitingList;
            this.IsCancelled = pSchedule.IsCancelled;
            this.IsComplete = pSchedule.IsComplete;
            this.ConflictsWithUserAppointment = pSchedule.ConflictsWithUserAppointment;
            this.ClassScheduleMasterId = pSchedule.ClassScheduleMasterId;
        }

        /// <summary>
        /// Built from a waiting-list entry, with both times taken from that entry. IsFull,
        /// participant counts, MaxParticipants and ClassScheduleMasterId are not set.
        /// </summary>
        public APPClassSchedule(BIClassWaitList pRet)
        {
            this.ClassId = pRet.ClassId;
            this.LocationId = pRet.LocationId;
            this.LocationName = pRet.LocationName;
            this.Date = pRet.StartTime;
            this.StartTime = pRet.StartTime.TimeOfDay;
            this.EndTime = pRet.EndTime.TimeOfDay;
            this.ClassName = pRet.ClassName;
            this.ShortDescription = pRet.ShortDescription;
            this.Description = pRet.Description;
            this.Price = pRet.Price;
            this.LengthMin = pRet.LengthMin;
            this.StaffName = pRet.StaffName;
            this.StaffId = pRet.StaffId;
            this.IsOnWaitlist = pRet.IsOnWaitList;
            this.WaitingListId = pRet.WaitingListId;
        }

        /// <summary>
        /// Uses only ClassId, matching Equals, so equal objects always share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return ClassId.GetHashCode();
        }

        /// <summary>
        /// Compares ClassId only, so two schedules of the same class on different dates or at
        /// different locations count as equal. A HashSet or Distinct therefore keeps just one entry
        /// per class.
        /// </summary>
        public override bool Equals(Object obj)
        {
            // Passing null or an object of another type returns false.
            if (!(obj is APPClassSchedule))
                return false;

            var objNew = obj as APPClassSchedule;

            if (objNew == null)
                return false;
            else
                return this.ClassId.Equals(objNew.ClassId);
        }
    }
}
