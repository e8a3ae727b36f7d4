/*
 * Renders one blog post from the JSON string in the fragment's arguments: its title, date, summary
 * and body, plus a button that opens the post's link in another app.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// One blog post (the "post" argument, JSON): title, date, summary, text and its link.
    /// </summary>
    public class BlogInfoFragment : Android.Support.V4.App.Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_blog_info, container, false);
            // The post comes only from the "post" argument, so that argument must be set before
            // the fragment is shown.
            var post = JsonConvert.DeserializeObject<BIPost>(Arguments.GetString("post"));

            var title = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            title.Type = LabelType.Subtitle;
            title.Text = post.Title;
            view.FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { Activity.OnBackPressed(); };

            // The published date is used when present. When it is null the creation date is shown
            // instead, formatted as month/day/year.
            view.FindViewById<TextView>(Resource.Id.tvBlogDate).Text = (post.PublishedOn ?? post.CreatedOn).ToString("MM/dd/yyyy");
            var summary = view.FindViewById<ThemeTextView>(Resource.Id.tvBlogSummary);
            summary.Type = LabelType.SubtitleText;
            summary.Text = post.ShortDescription;
            var body = view.FindViewById<ThemeTextView>(Resource.Id.tvBlogBody);
            body.Type = LabelType.Text;
            body.Text = post.Body;

            var link = view.FindViewById<Button>(Resource.Id.btnBlogLink);
            // A missing or blank link hides the button entirely.
            link.Visibility = string.IsNullOrWhiteSpace(post.Link) ? ViewStates.Gone : ViewStates.Visible;
            link.Text = post.Link;
            link.Click += delegate
            {
                var url = post.Link.StartsWith("http") ? post.Link : "http://" + post.Link;
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
            };
            return view;
        }
    }
}
