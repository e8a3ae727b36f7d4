/*
 * Holds the smaller per-user SQLite rows: saved cards, allergies, notes, activity history, loyalty
 * tiers and points, reviews, upload drafts, notifications and log messages. Most types have a
 * constructor that copies a server object field by field, plus a parameterless constructor that
 * SQLite uses when reading rows back. Allergies and notes carry a UserId foreign key, which
 * APPUser's cascade read uses to gather them. Where Equals and GetHashCode are overridden, they
 * compare only the primary key, so copies of one row count as equal in lists and sets; types
 * without the override compare by reference.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;

namespace SharedCore.Domain
{
    /// <summary>
    /// Local row of a card a user saved for payments.
    /// </summary>
    public class APPPaymentMethod
    {
        /// <summary>
        /// CardId is the key, so one card id can exist only once in the table.
        /// </summary>
        [PrimaryKey]
        public string CardId { get; set; }
        /// <summary>
        /// Indexed so that finding a user's cards by UserId does not scan the whole table.
        /// </summary>
        [Indexed]
        public long UserId { get; set; }
        public string Brand { get; set; }
        /// <summary>The payment provider (PaymentType): saved cards are Stripe's.</summary>
        public long Type { get; set; }
        public string Last4 { get; set; }
        public long ExpiryMonth { get; set; }
        public long ExpiryYear { get; set; }
        public bool IsDefault { get; set; }

        public APPPaymentMethod()
        {
        }

        /// <summary>
        /// UserId comes from the caller, not from pPayment.
        /// </summary>
        public APPPaymentMethod(BIUserPayment pPayment, long pUserId)
        {
            this.CardId = pPayment.CardId;
            this.UserId = pUserId;
            this.Brand = pPayment.Brand;
            this.Type = PaymentType.Stripe;
            this.Last4 = pPayment.Last4;
            this.ExpiryMonth = pPayment.ExpiryMonth;
            this.ExpiryYear = pPayment.ExpiryYear;
            this.IsDefault = pPayment.IsDefault;
        }

        public override int GetHashCode()
        {
            // A null CardId hashes like the empty string; Equals compares with ==, so two cards
            // without an id count as equal.
            return (this.CardId ?? "").GetHashCode();
        }

        public override bool Equals(object obj)
        {
            APPPaymentMethod c = obj as APPPaymentMethod;
            return c != null && this.CardId == c.CardId;
        }
    }

    /// <summary>
    /// Row of one allergy; its UserId lets APPUser.Allergies find it on a cascade read. Equality
    /// and hashing use AllergyId.
    /// </summary>
    public class APPUserAllergy
    {
        [PrimaryKey]
        public long AllergyId { get; set; }
        [ForeignKey(typeof(APPUser))]
        public long UserId { get; set; }
        public string Name { get; set; }

        public override int GetHashCode()
        {
            return this.AllergyId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            APPUserAllergy c = obj as APPUserAllergy;
            return c != null && this.AllergyId.Equals(c.AllergyId);
        }
    }

    /// <summary>
    /// Row of one note on a user; its UserId lets APPUser.Notes find it on a cascade read. Equality
    /// and hashing use NoteId.
    /// </summary>
    public class APPUserNote
    {
        [PrimaryKey]
        public long NoteId { get; set; }
        [ForeignKey(typeof(APPUser))]
        public long UserId { get; set; }
        public string Note { get; set; }

        public override int GetHashCode()
        {
            return this.NoteId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            APPUserNote c = obj as APPUserNote;
            return c != null && this.NoteId.Equals(c.NoteId);
        }
    }

    /// <summary>
    /// Local row of one entry of a user's activity history.
    /// </summary>
    public class APPActivityHistory
    {
        [PrimaryKey]
        public long ActivityHistoryId { get; set; }
        public long CompanyId { get; set; }
        public long UserId { get; set; }
        public string ReferenceType { get; set; }
        public long ReferenceId { get; set; }
        public DateTime Date { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public APPActivityHistory()
        {
        }

        /// <summary>
        /// Copies every field of the server item unchanged.
        /// </summary>
        public APPActivityHistory(BIActivityHistory pItem)
        {
            this.ActivityHistoryId = pItem.ActivityHistoryId;
            this.CompanyId = pItem.CompanyId;
            this.UserId = pItem.UserId;
            this.ReferenceType = pItem.ReferenceType;
            this.ReferenceId = pItem.ReferenceId;
            this.Date = pItem.Date;
            this.Name = pItem.Name;
            this.Description = pItem.Description;
        }

        public override int GetHashCode()
        {
            return this.ActivityHistoryId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            APPActivityHistory c = obj as APPActivityHistory;
            return c != null && this.ActivityHistoryId.Equals(c.ActivityHistoryId);
        }
    }

    /// <summary>
    /// Row of one loyalty tier of a company. It has no Equals override, so two tier objects are
    /// equal only when they are the same instance.
    /// </summary>
    public class APPLoyaltyTier
    {
        [PrimaryKey]
        public long TierId { get; set; }
        public long CompanyId { get; set; }
        public string Name { get; set; }
        public long PointsMin { get; set; }

        public APPLoyaltyTier()
        {
        }

        public APPLoyaltyTier(BILoyaltyTier pTier)
        {
            this.TierId = pTier.TierId;
            this.CompanyId = pTier.CompanyId;
            this.Name = pTier.Name;
            this.PointsMin = pTier.PointsMin;
        }
    }

    /// <summary>
    /// Row of a points entry with a title. It has no server constructor, so its fields are set
    /// directly. Equality and hashing use Id.
    /// </summary>
    public class APPLoyaltyPoints
    {
        [PrimaryKey]
        public long Id { get; set; }
        public long CompanyId { get; set; }
        public string Title { get; set; }
        public long Points { get; set; }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            APPLoyaltyPoints c = obj as APPLoyaltyPoints;
            return c != null && this.Id.Equals(c.Id);
        }
    }

    public class APPReviewItem
    {
        [PrimaryKey]
        public long ReviewId { get; set; }
        public long UserId { get; set; }
        public decimal Rating { get; set; }
        public string Comments { get; set; }

        public APPReviewItem()
        {
        }

        /// <summary>
        /// UserId is taken from pAuth, not from the review.
        /// </summary>
        public APPReviewItem(BIAppointmentReview pReview, AuthServices.LocalAuth pAuth)
        {
            this.ReviewId = pReview.ReviewId;
            this.UserId = pAuth.UserId;
            this.Rating = pReview.Rating;
            this.Comments = pReview.Comments;
        }
    }

    /// <summary>
    /// Local row of a queued or saved upload draft: the post being written (text, price, who it
    /// goes to, when it is published and expires), its file, and the server post once created.
    /// </summary>
    public class BIUploadDraft
    {
        /// <summary>
        /// Id is assigned by SQLite on insert, so a new draft keeps 0 until it is saved.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string FileUrl { get; set; }
        public int MediaType { get; set; }
        public bool IsDraft { get; set; }
        public long PostId { get; set; }
        public string Album { get; set; }
        public long AlbumId { get; set; }
        public int Section { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Code { get; set; }
        public string Link { get; set; }
        public bool PublicContent { get; set; }
        /// <summary>
        /// Both nullable prices start at 0 for a new draft; a row read back gets the stored value,
        /// which may be null.
        /// </summary>
        public decimal? ContentPrice { get; set; } = 0;
        public decimal? PromoPrice { get; set; } = 0;
        public decimal Discount { get; set; }
        public bool DiscountIsDollarValue { get; set; }
        public string DiscountCode { get; set; }
        public bool PushEnabled { get; set; }
        public bool SmsEnabled { get; set; }
        public string PushContent { get; set; }
        public string RecipientOption { get; set; }
        public string LandingPage { get; set; }
        public string ActionButton { get; set; }
        public string Service { get; set; }
        public bool DelayedUpload { get; set; }
        public DateTime UploadDateTime { get; set; }
        public bool Expires { get; set; }
        public DateTime Expiry { get; set; }
        public DateTime ManualDate { get; set; }
        public DateTime ManualDateRangeStart { get; set; }
        public DateTime ManualDateRangeEnd { get; set; }
        public string RecipientLoyaltiesJson { get; set; }
        public string RecipientServicesJson { get; set; }
        public string RecipientNamesJson { get; set; }
        public string RecipientAppointmentsJson { get; set; }

        /// <summary>
        /// These lists are not columns, so every row read from the database starts with four empty
        /// lists; only the string columns above are stored.
        /// </summary>
        [Ignore]
        public List<string> RecipientLoyalties { get; set; } = new List<string>();
        [Ignore]
        public List<string> RecipientServices { get; set; } = new List<string>();
        [Ignore]
        public List<string> RecipientNames { get; set; } = new List<string>();
        [Ignore]
        public List<string> RecipientAppointments { get; set; } = new List<string>();
    }

    /// <summary>
    /// Local row of a received notification.
    /// </summary>
    public class BINotification
    {
        /// <summary>
        /// Holds only an auto-assigned Id; no other data is stored.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
    }

    /// <summary>
    /// Local row of one log message (MasterLogger writes them).
    /// </summary>
    public class LogItem
    {
        /// <summary>
        /// Id is assigned by SQLite on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public DateTime DateLogged { get; set; }
        public string Message { get; set; }
        public string StackMessage { get; set; }
    }
}
