using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Fragments;
using SharedCore.Helpers;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// The points the business gives (per service and for a referral): the latest from the
    /// server (stored with the loyalty tiers), else the stored ones.
    /// </summary>
    [Activity(Label = "Loyalty", Theme = "@style/MyAppTheme")]
    public class LoyaltyActivity : BaseActivity
    {
        public static void OpenActivity(Activity pCtx)
        {
            pCtx.StartActivity(new Intent(pCtx, typeof(LoyaltyActivity)));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_loyalty);

            ThreadPool.QueueUserWorkItem(async state =>
            {
                await DataHelper.GetLatestLoyaltyTiers(BookItApp.Auth);
                var points = await DataHelper.GetSavedLoyaltyPoints(BookItApp.Auth);
                RunOnUiThread(() =>
                {
                    SupportFragmentManager.BeginTransaction()
                        .Replace(Resource.Id.flLoyaltyContent, new LoyaltyPointsFragment(this, points))
                        .Commit();
                });
            });
        }
    }
}
