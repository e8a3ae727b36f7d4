/*
 * Supplies the option lists for the upload, push and recipient pickers as fixed in-memory values.
 * Each method builds a new list on every call, so callers may change the result freely. No method
 * contains an await, so each runs synchronously and returns an already completed task. Several
 * lists hold a prompt entry at index 0 (for example "Choose Section" or "Loyalty Level"), which
 * callers must skip when reading a real choice; GetGeneralRecipientList, GetRecipientOptions and
 * GetLandingPages have none.
 */
using System;
using System.Collections.Generic;
using SharedCore.Domain;
using SharedCore.Utils;
using System.Threading.Tasks;

namespace SharedCore
{
    /// <summary>
    /// Holds no state, so any instance gives the same results.
    /// </summary>
    public class Core
    {

        /// <summary>
        /// Returns four default-constructed drafts with whatever values BIUploadDraft's constructor
        /// sets.
        /// </summary>
        public async Task<List<BIUploadDraft>> GetDrafts()
        {
            List<BIUploadDraft> avlBIDraftOptions = new List<BIUploadDraft>();
            avlBIDraftOptions.Add(new BIUploadDraft());
            avlBIDraftOptions.Add(new BIUploadDraft());
            avlBIDraftOptions.Add(new BIUploadDraft());
            avlBIDraftOptions.Add(new BIUploadDraft());

            return avlBIDraftOptions;

        }
        /// <summary>
        /// Index 0 is the "Choose Section" prompt, so the real sections sit at indexes 1 to 5.
        /// </summary>
        public async Task<List<string>> GetSections()
        {
            List<string> avlSectionOptions = new List<string>();
            avlSectionOptions.Add("Choose Section");
            avlSectionOptions.Add("Photo");
            avlSectionOptions.Add("Video");
            avlSectionOptions.Add("Blog");
            avlSectionOptions.Add("Promo");
            avlSectionOptions.Add("Push");

            return avlSectionOptions;

        }
        /// <summary>
        /// Index 0 is the "Choose Gallery" prompt, followed by three gallery names.
        /// </summary>
        public async Task<List<string>> GetGalleries()
        {
            List<string> avlSectionOptions = new List<string>();
            avlSectionOptions.Add("Choose Gallery");
            avlSectionOptions.Add("Gallery 1");
            avlSectionOptions.Add("Gallery 2");
            avlSectionOptions.Add("Gallery 3");

            return avlSectionOptions;

        }
        /// <summary>
        /// Every entry here is a real choice with no prompt row, unlike the lists below.
        /// </summary>
        public async Task<List<string>> GetGeneralRecipientList()
        {
            List<string> avlPushOptions = new List<string>();
            avlPushOptions.Add("All Clients");
            avlPushOptions.Add("Service A Clients");
            avlPushOptions.Add("Service B Clients");
            avlPushOptions.Add("Service C Clients");
            avlPushOptions.Add("Inactive 30 Days");
            avlPushOptions.Add("Inactive 90 Days");
            avlPushOptions.Add("Inactive 4+ Months");

            return avlPushOptions;
        }
        /// <summary>
        /// The entries match, by wording only, GetRecipientsByLoyalty, ByService, ByName and
        /// ByAppointment; nothing in this class ties them together, so a rename must be made in
        /// both places.
        /// </summary>
        public async Task<List<string>> GetRecipientOptions()
        {
            List<string> pAvlPushOptions = new List<string>();
            pAvlPushOptions.Add("All Clients");
            pAvlPushOptions.Add("Clients by Loyalty Level");
            pAvlPushOptions.Add("Clients by Service");
            pAvlPushOptions.Add("By Client Name");
            pAvlPushOptions.Add("By Appointment Activity");

            return pAvlPushOptions;
        }
        /// <summary>
        /// Index 0 "Service" is the prompt row; four service names follow.
        /// </summary>
        public async Task<List<string>> GetRecipientsByService()
        {
            List<string> AvlServices = new List<string>();
            AvlServices.Add("Service");
            AvlServices.Add("Hair Cut");
            AvlServices.Add("Microblading");
            AvlServices.Add("Hair Styling");
            AvlServices.Add("Eyebrow Wax");

            return AvlServices;
        }
        /// <summary>
        /// Index 0 "Loyalty Level" is the prompt row; the four levels follow in rising order.
        /// </summary>
        public async Task<List<string>> GetRecipientsByLoyalty()
        {
            List<string> AvlLoyalty = new List<string>();
            AvlLoyalty.Add("Loyalty Level");
            AvlLoyalty.Add("Silver");
            AvlLoyalty.Add("Gold");
            AvlLoyalty.Add("Platinum");
            AvlLoyalty.Add("Platinum Elite");

            return AvlLoyalty;
        }
        /// <summary>
        /// Index 0 "Client" is the prompt row; four client names follow.
        /// </summary>
        public async Task<List<string>> GetRecipientsByName()
        {
            List<string> AvlClientNames = new List<string>();
            AvlClientNames.Add("Client");
            AvlClientNames.Add("Samantha Smith");
            AvlClientNames.Add("Barbara Smith");
            AvlClientNames.Add("Amanda Smith");
            AvlClientNames.Add("Nina Smith");

            return AvlClientNames;
        }
        /// <summary>
        /// Index 0 is the prompt row; the four ranges cover up to twelve months in three-month
        /// steps.
        /// </summary>
        public async Task<List<string>> GetRecipientsByAppointment()
        {
            List<string> AvlNoOfContributions = new List<string>();
            AvlNoOfContributions.Add("Time since last appointment");
            AvlNoOfContributions.Add("Less than 3 months");
            AvlNoOfContributions.Add("3 - 6 months");
            AvlNoOfContributions.Add("6 - 9 months");
            AvlNoOfContributions.Add("9 - 12 months");

            return AvlNoOfContributions;
        }

        /// <summary>
        /// Five landing pages with no prompt row.
        /// </summary>
        public async Task<List<string>> GetLandingPages()
        {
            List<string> gpAvlPushOptions = new List<string>();
            gpAvlPushOptions.Add("Photos");
            gpAvlPushOptions.Add("Videos");
            gpAvlPushOptions.Add("Blog");
            gpAvlPushOptions.Add("Promos");
            gpAvlPushOptions.Add("Book Appointment");

            return gpAvlPushOptions;
        }

        /// <summary>
        /// Index 0 "Action Button" is the prompt row; five button captions follow.
        /// </summary>
        public async Task<List<string>> GetActionButtons()
        {
            List<string> AvlActionBtns = new List<string>();
            AvlActionBtns.Add("Action Button");
            AvlActionBtns.Add("Book Now");
            AvlActionBtns.Add("Check it out");
            AvlActionBtns.Add("Learn More");
            AvlActionBtns.Add("View");
            AvlActionBtns.Add("Shop now");

            return AvlActionBtns;
        }
    }
}
