using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;
using TelleLio.Models.Models;

namespace SharedCore.Domain
{
    /// <summary>
    /// Local row of the company the app works for, with its address and locations.
    /// </summary>
    public class APPCompany
    {
        [PrimaryKey, Indexed]
        public long CompanyId { get; set; }
        public string CompanyName { get; set; }
        public string CurrencySymbol { get; set; }
        public bool IsPaymentEnabled { get; set; }
        public bool IsPayPalEnabled { get; set; }
        public bool IsStripeEnabled { get; set; }
        public bool IsCloverEnabled { get; set; }
        public bool IsCardPaymentEnabled { get; set; }
        public bool HasFormsDesigner { get; set; }
        public bool HasConsultationsEnabled { get; set; }
        public bool HasInAppChat { get; set; }
        public bool ShowClasses { get; set; }
        public bool ShowLoyalty { get; set; }

        [ForeignKey(typeof(APPAddress))]
        public long AddressId { get; set; }
        [OneToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public APPAddress Address { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<APPCompanyLocation> Locations { get; set; }

        public APPCompany()
        {
            this.Locations = new List<APPCompanyLocation>();
        }

        public APPCompany(BICompanyReturn pRet) : this()
        {
            this.CompanyId = pRet.Company.CompanyId;
            this.CompanyName = pRet.Company.CompanyName;
            this.CurrencySymbol = pRet.CurrencySymbol;
            this.IsPaymentEnabled = pRet.IsPaymentEnabled;
            this.IsPayPalEnabled = pRet.IsPayPalEnabled;
            this.IsStripeEnabled = pRet.IsStripeEnabled;
            this.IsCloverEnabled = pRet.IsCloverEnabled;
            this.IsCardPaymentEnabled = pRet.IsStripeEnabled || pRet.IsCloverEnabled;
            this.HasFormsDesigner = pRet.Company.HasFormsDesigner;
            this.HasConsultationsEnabled = pRet.Company.HasConsultationsEnabled;
            this.HasInAppChat = pRet.Company.HasInAppChat;
            this.ShowClasses = pRet.Company.ShowClasses;
            this.ShowLoyalty = pRet.Company.ShowLoyalty;
        }
    }
}
