using Android.Support.V4.View;
using TelleLio.AndroidAdmin.Fragments;

namespace TelleLio.AndroidAdmin.Adapters
{
    /// <summary>
    /// Tells a page of the home pager that it was brought to the front. The pages stay alive off
    /// screen, so their OnResume does not run again when the user switches tabs.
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
            if (mAdapter.GetItem(position) is RootChatListFragment chatList)
            {
                chatList.LoadChats();
            }
        }
    }
}
