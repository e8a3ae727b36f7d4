/*
 * Updates a cart's contents and payment details: items, external payments, tips, an optional gift
 * card, a discount, appointment updates, and terminal and tax flags. Signing and validation go
 * through the base members only.
 */
using TelleLio.Models.Models;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class UpdateCartRequest : CoreRequestModel
    {
        /// <summary>
        /// The four lists start empty, so none of them is null right after construction; GiftCard
        /// is not created and stays null until set.
        /// </summary>
        public UpdateCartRequest() : base()
        {
            Items = new List<BICartItem>();
            Payments = new List<BICartExtPayment>();
            Tips = new List<BICartGratuity>();
            AppointmentsToUpdate = new List<BICartAppointmentUpdate>();
        }


        public long CartId { get; set; }
        public long? CustomerId { get; set; }
        public bool UpdateItems { get; set; }
        public List<BICartItem> Items { get; set; }
        public List<BICartExtPayment> Payments { get; set; }
        public List<BICartGratuity> Tips { get; set; }
        public BICartGiftCard GiftCard { get; set; }
        public long DiscountType { get; set; }
        /// <summary>
        /// DiscountAmount is nullable, so "no amount" is distinct from zero, while DiscountType, a
        /// plain long, defaults to 0.
        /// </summary>
        public decimal? DiscountAmount { get; set; }
        public List<BICartAppointmentUpdate> AppointmentsToUpdate { get; set; }
        public bool SendToTerminal { get; set; }
        public bool IsTaxExempt { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            var message = GetDictionary();
            GenerateSigningString(pApiKey, message);
        }

        public bool Validate()
        {
            var ret = base.Validate();
            return ret;
        }

    }
}
