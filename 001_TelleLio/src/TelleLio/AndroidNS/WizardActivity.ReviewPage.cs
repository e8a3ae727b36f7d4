using System.Linq;
using TelleLio.AndroidNS.fragments;

namespace TelleLio.AndroidNS
{
    public partial class WizardActivity
    {
        /// <summary>The web form shown inside the review page (AppointmentDetailFragment.SetupEmbeddedForm).</summary>
        public WebFormViewFragment mEmbeddedForm;

        /// <summary>A quote form was validated or submitted: the review page re-decides its book buttons.</summary>
        public void SetButtonText()
        {
            var review = mPageAdapter.mFragmentList.OfType<AppointmentDetailFragment>().FirstOrDefault();
            if (review != null)
            {
                RunOnUiThread(review.UpdateBookButtons);
            }
        }

        /// <summary>Closes the loading dialog a page's change opened.</summary>
        public void Dismiss()
        {
            HideLoading();
        }
    }
}
