/*
 * The caller passes a JSON list of countries in the "countries" extra. OnCreate deserializes it
 * into mCountries, themes the shared list layout's toolbar with the nav-bar colours and hides that
 * layout's done button and instructions. Each row shows the country code and, when requested, its
 * calling codes. A tap serializes the country at that position back as the result and closes the
 * screen.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using Newtonsoft.Json;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Picks a country from the list in the "countries" extra (JSON), showing its calling codes
    /// when "forCountryCodes" is set. The tapped country goes back as JSON in "data".
    /// </summary>
    [Activity(Label = "Select Country", Theme = "@style/MyAppTheme")]
    public class SelectCountryActivity : BaseActivity
    {
        /// <summary>
        /// The list is kept as a field so the click handler indexes the same list the adapter was
        /// built from, and row positions match list indexes one to one.
        /// </summary>
        List<BICountry> mCountries;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.layout_list);

            var theme = BookItApp.Theme;
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.layout_list_toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";
            FindViewById<ThemeTextView>(Resource.Id.layout_list_title_textview).Type = LabelType.Subtitle;
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar, false);
            FindViewById<ImageView>(Resource.Id.layout_list_back_imageview).Click += (s, e) => Finish();
            FindViewById<Button>(Resource.Id.layout_list_done_button).Visibility = ViewStates.Gone;
            FindViewById<ThemeTextView>(Resource.Id.layout_list_instructions_textview).Visibility = ViewStates.Gone;

            // A missing extra becomes "". Any input that deserializes to null is replaced by an
            // empty list, so the adapter and the handler never see null.
            mCountries = JsonConvert.DeserializeObject<List<BICountry>>(Intent.GetStringExtra("countries") ?? "") ?? new List<BICountry>();
            var forCountryCodes = Intent.GetBooleanExtra("forCountryCodes", false);

            var listView = FindViewById<ListView>(Resource.Id.layout_list_listview);
            // Calling codes ["1", "242"] show as "+1, +242". The second text is null when codes
            // are not requested or the country has none.
            listView.Adapter = new SimpleRowAdapter<BICountry>(this, mCountries, x => x.Code,
                x => forCountryCodes && x.CallingCodes != null ? "+" + string.Join(", +", x.CallingCodes) : null);
            listView.ItemClick += (s, e) =>
            {
                e.View.ShowSelectedView(false);
                var intent = new Intent();
                intent.PutExtra("data", JsonConvert.SerializeObject(mCountries[e.Position]));
                // The back image finishes without calling SetResult, so in that case the caller
                // gets the default canceled result and no "data".
                SetResult(Result.Ok, intent);
                Finish();
            };
        }
    }
}
