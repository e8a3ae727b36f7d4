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
        public bool AllowClientBooking { get; set; }
        public bool StickyBooking { get; set; }
        public bool NoPrePay { get; set; }
        public bool NoBalancePay { get; set; }
        public int MultiQuoteLimit { get; set; }
        public bool IsAutomotive { get; set; }
        public bool ShowPromo { get; set; }
        public bool ShowPhotos { get; set; }
        public bool ShowVideos { get; set; }
        public bool ShowBlog { get; set; }
        public bool ShowShop { get; set; }
        public string AndroidAppLink { get; set; }
        public string FacebookPageLink { get; set; }
        public string InstagramLink { get; set; }
        public string TikTokProfileLink { get; set; }
        public string StripePK { get; set; }
        public bool IsStripeConnect { get; set; }
        public string StripeClientConnectID { get; set; }
        public byte[] Logo { get; set; }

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
            this.AllowClientBooking = pRet.Company.AllowClientBooking;
            this.StickyBooking = pRet.Company.StickyBooking;
            this.NoPrePay = pRet.Company.NoPrePay;
            this.NoBalancePay = pRet.Company.NoBalancePay;
            this.MultiQuoteLimit = pRet.Company.MultiQuoteLimit;
            this.IsAutomotive = pRet.Company.IsAutomotive;
            this.ShowPromo = pRet.Company.ShowPromo;
            this.ShowPhotos = pRet.Company.ShowPhotos;
            this.ShowVideos = pRet.Company.ShowVideos;
            this.ShowBlog = pRet.Company.ShowBlog;
            this.ShowShop = pRet.Company.ShowShop;
            this.AndroidAppLink = pRet.Company.AndroidAppLink;
            this.FacebookPageLink = pRet.Company.FacebookPageLink;
            this.InstagramLink = pRet.Company.InstagramLink;
            this.TikTokProfileLink = pRet.Company.TikTokProfileLink;
            this.StripePK = pRet.Company.StripePK;
            this.IsStripeConnect = pRet.Company.IsStripeConnect;
            this.StripeClientConnectID = pRet.Company.StripeClientConnectID;
            this.Logo = pRet.Company.Logo;
        }
    }
}
