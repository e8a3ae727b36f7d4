/*
 * Supplies the fixed option lists used by pickers: sections, galleries, recipient groups and
 * filters, landing pages and action button texts, plus four new BIUploadDraft objects. None of the
 * methods await anything, so each returned task is already complete and each call builds a new
 * list that the caller can change without affecting later calls. In several lists the first entry
 * is a heading text, such as "Choose Section", "Service" or "Loyalty Level", rather than a value.
 * In those lists the real choices start at index 1.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedCore.Domain;

namespace SharedCore
{
    public class Core
    {
        public Core() { }

        /// <summary>
        /// Returns four BIUploadDraft instances made with the parameterless constructor, so every
        /// one holds only that constructor's default state.
        /// </summary>
        public async Task<List<BIUploadDraft>> GetDrafts()
        {
            List<BIUploadDraft> _options = new List<BIUploadDraft>();

            _options.Add(new BIUploadDraft());
            _options.Add(new BIUploadDraft());
			_options.Add(new BIUploadDraft());
			_options.Add(new BIUploadDraft());

			return _options;
        }

		/// <summary>
		/// Index 0 is the "Choose Section" prompt, and the five section types follow it.
		/// </summary>
		public async Task<List<string>> GetSections()
		{
			List<string> _options = new List<string>();

			_options.Add("Choose Section");
			_options.Add("Photo");
            _options.Add("Video");
            _options.Add("Blog");
            _options.Add("Promo");
            _options.Add("Push");

            return _options;
		}

		public async Task<List<string>> GetGalleries()
		{
			List<string> _options = new List<string>();

			_options.Add("Choose Gallery");
			_options.Add("Gallery 1");
			_options.Add("Gallery 2");
            _options.Add("Gallery 3");

			return _options;
		}

		/// <summary>
		/// Unlike the lists below, this one has no heading entry: every item, index 0 included, is
		/// a recipient group.
		/// </summary>
		public async Task<List<string>> GetGeneralRecipientList()
		{
			List<string> _options = new List<string>();

			_options.Add("All Clients");
			_options.Add("Service A Clients");
			_options.Add("Service B Clients");
			_options.Add("Service C Clients");
			_options.Add("Inactive 30 Days");
			_options.Add("Inactive 90 Days");
			_options.Add("Inactive 4+ Months");

			return _options;
		}

		/// <summary>
		/// These five entries are the ways to pick recipients. The By Loyalty, By Service, By Name
		/// and By Appointment lists below each begin with their own heading entry.
		/// </summary>
		public async Task<List<string>> GetRecipientOptions()
		{
			List<string> _options = new List<string>();

			_options.Add("All Clients");
			_options.Add("Clients by Loyalty Level");
			_options.Add("Clients by Service");
			_options.Add("By Client Name");
			_options.Add("By Appointment Activity");

			return _options;
		}

		public async Task<List<string>> GetRecipientsByService()
		{
			List<string> _options = new List<string>();

			_options.Add("Service");
			_options.Add("Hair Cut");
			_options.Add("Microblading");
			_options.Add("Hair Styling");
            _options.Add("Eyebrow Wax");

			return _options;
		}

		public async Task<List<string>> GetRecipientsByLoyalty()
		{
			List<string> _options = new List<string>();

			_options.Add("Loyalty Level");
			_options.Add("Silver");
			_options.Add("Gold");
			_options.Add("Platinum");
			_options.Add("Platinum Elite");

			return _options;
		}

		public async Task<List<string>> GetRecipientsByName()
		{
			List<string> _options = new List<string>();

			_options.Add("Client");
			_options.Add("Samantha Smith");
			_options.Add("Barbara Smith");
			_options.Add("Amanda Smith");
            _options.Add("Nina Smith");

			return _options;
		}

		public async Task<List<string>> GetRecipientsByAppointment()
		{
			List<string> _options = new List<string>();
		
			_options.Add("Time since last appointment");
			_options.Add("Less than 3 months");
			_options.Add("3 - 6 months");
			_options.Add("6 - 9 months");
            _options.Add("9 - 12 months");

			return _options;
		}

        /// <summary>
        /// Every entry is a destination, with no heading text at index 0.
        /// </summary>
        public async Task<List<string>> GetLandingPages()
        {
            List<string> _options = new List<string>();

			_options.Add("Photos");
			_options.Add("Videos");
			_options.Add("Blog");
            _options.Add("Promos");
			_options.Add("Book Appointment");

            return _options;
        }

		public async Task<List<string>> GetActionButtons()
		{
			List<string> _options = new List<string>();

			_options.Add("Action Button");
			_options.Add("Book Now");
			_options.Add("Check it out");
			_options.Add("Learn More");
            _options.Add("View");
            _options.Add("Shop now");

			return _options;
		}
	}
}
