using System.Collections.Generic;
using Android.Support.V4.App;

namespace TelleLio.AndroidAdmin.Adapters
{
    /// <summary>
    /// The pages of the home screen's view pager, in the order they were added (that order is the
    /// tab order).
    /// </summary>
    public class MainPagerAdapter : FragmentPagerAdapter
    {
        public List<Android.Support.V4.App.Fragment> mFragmentList = new List<Android.Support.V4.App.Fragment>();
        public List<string> mFragmentTags = new List<string>();

        public MainPagerAdapter(Android.Support.V4.App.FragmentManager pFragmentManager) : base(pFragmentManager)
        {
        }

        public void AddFragment(Android.Support.V4.App.Fragment pFragment, string pTag)
        {
            mFragmentList.Add(pFragment);
            mFragmentTags.Add(pTag);
        }

        public override int Count
        {
            get { return mFragmentList.Count; }
        }

        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return mFragmentList[position];
        }
    }
}
