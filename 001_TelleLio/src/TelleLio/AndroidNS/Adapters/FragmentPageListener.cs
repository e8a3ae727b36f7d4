using Android.Support.V4.View;
using TelleLio.AndroidNS.fragments;

namespace TelleLio.AndroidNS.Adapters
{
    /// <summary>
    /// Tells a wizard page that it was brought to the front. The pages stay alive off screen, so
    /// their OnResume does not run again when the wizard moves between them.
    /// </summary>
    public class FragmentPageListener : Java.Lang.Object, ViewPager.IOnPageChangeListener
    {
        private MainPagerAdapter mAdapter;

        public FragmentPageListener(MainPagerAdapter pAdapter)
        {
            mAdapter = pAdapter;
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageSelected(int position)
        {
            if (mAdapter.GetItem(position) is AWFragment page)
            {
                page.OnResumeFragment();
            }
        }
    }
}
