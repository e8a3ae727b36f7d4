using System.Collections.Generic;
using System.Globalization;
using TelleLio.Models.Models;

namespace SharedCore.Domain
{
    public partial class APPAppointmentItem
    {
        /// <summary>The item's place among the appointments of one booking.</summary>
        public int Index { get; set; }

        /// <summary>Whether the detail screen draws the item as an active, first-level entry.</summary>
        public bool Enabled { get; set; }
        public bool IsHeader { get; set; }

        /// <summary>The bought package the client chose to pay this appointment with.</summary>
        public long RedeemPackageId { get; set; }

        /// <summary>
        /// The add-ons of a booked appointment being edited: Id 0 for one just added, Deleted for
        /// one to take off.
        /// </summary>
        public List<BIAddOn> AddOns { get; set; }

        /// <summary>
        /// Refills what the detail screen draws from after the item was replaced by the server's
        /// copy: missing lists become empty and the length text follows the service.
        /// </summary>
        public void SetupArrays(string pLanguage)
        {
            SelectedAddOns ??= new List<BIAddOn>();
            AvailableAddOns ??= Service?.AddOns ?? new List<BIAddOn>();
            AddOns ??= new List<BIAddOn>();
            Forms ??= new List<APPFormExt>();
            if (Service != null)
                LengthMin = Service.LengthMins.ToString(CultureInfo.GetCultureInfo(pLanguage));
        }
    }
}
