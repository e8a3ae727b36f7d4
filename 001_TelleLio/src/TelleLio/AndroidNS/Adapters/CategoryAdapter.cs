/*
 * Builds the category list for an Android list view. It lists service categories for the signed-in
 * company and can narrow them to services offered at one location. It can also add a favorites row
 * at the top and a packages row at the end. The constructor starts SetData, which queries the data
 * services asynchronously, builds a new list and then swaps it into mItems on the UI thread before
 * calling NotifyDataSetChanged. Until that swap, Count reports zero, so the list view shows
 * nothing. GetView, the indexer, GetItemId and GetCategory all read mItems by position, and the
 * context must be an Activity because the swap goes through RunOnUiThread.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using TelleLioCore.AppLocalization;
using TelleLioCore.Cross;
using TelleLio.AndroidNS.Storage;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.DataServices.Implementation.SyncServices;
using SharedCore.Domain;
using SharedCore.Helpers;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using static Android.Resource;
using static Android.Widget.AdapterView;

namespace TelleLio.AndroidNS.Adapters
{
    public class CategoryAdapter : BaseAdapter<CategoryListTableItem>
    {
        /// <summary>
        /// Null until the first SetData run posts its result. After that, SetData replaces the
        /// whole list on the UI thread rather than editing it.
        /// </summary>
        private List<CategoryListTableItem> mItems;
        private Context mContext;

        /// <summary>
        /// The task returned by SetData is not awaited here, so the adapter starts empty and fills
        /// in once loading finishes.
        /// </summary>
        public CategoryAdapter(Context pContext, long pLocationId, bool pShowFavorites = true, bool pShowPackages = true, bool pShowReadyToBookOnly = false)
        {
            mContext = pContext;
            SetData(pLocationId, pShowFavorites, pShowPackages, pShowReadyToBookOnly);
        }

        public List<CategoryListTableItem> GetItems() 
        {
            return mItems;
        }

        /// <summary>
        /// Reads mItems directly, so it throws if called before the first load has set the list or
        /// with a position outside it.
        /// </summary>
        public CategoryListTableItem GetCategory(int pPosition) 
        {
            return mItems[pPosition];
        }

        /// <summary>
        /// A location id of 0 means no location filter. Each call rebuilds the list from scratch,
        /// so the list from the most recent UI-thread post replaces whatever was shown before.
        /// </summary>
        public async Task SetData(long pLocationId, bool pShowFavorites = true, bool pShowPackages = true, bool pShowReadyToBookOnly = false)
        {
            LocalAuth auth = new LocalAuth(mContext.PackageName);
            List<CategoryListTableItem> tableItems = new List<CategoryListTableItem>();

            // With no location, each category's services are queried by category id and ordered by
            // Name. A category with no services gets no row.
            if (pLocationId == 0)
            {
                APPServiceCategoryService categoryService = await APPServiceCategoryService.NewService();
                APPServiceService serviceService = await APPServiceService.NewService();

                // Only categories whose CompanyId matches the local auth are loaded, then they are
                // ordered by ascending Sequence.
                List<APPServiceCategory> categs = await categoryService.GetAllWithChildren((x) => x.CompanyId == auth.CompanyId, true);
                if (categs != null)
                {

                    var sortCategs = categs.OrderBy(x => x.Sequence).ToList();

                    foreach (var categ in sortCategs)
                    {
                        List<APPService> services = await serviceService.Get<string>(x => x.ServiceCategoryId == categ.ServiceCategoryId, x => x.Name);
                        if (services != null && services.Count > 0)
                        {
                            // Detail fills the localized count format with the service count; for
                            // example, three services puts "3" into the label.
                            tableItems.Add(new CategoryListTableItem()
                            {
                                Id = categ.ServiceCategoryId,
                                Name = categ.Name,
                                Detail = string.Format(AppLocalization.Labels.svc_servicesCount, services.Count.ToString()),
                                Services = services,
                                IsPackageCategory = false
                            });
                        }
                    }
                }
            }
            else
            {
                APPServiceCategoryService categoryService = await APPServiceCategoryService.NewService();
                APPServiceService serviceService = await APPServiceService.NewService();

                List<APPServiceCategory> categs = await categoryService.GetAllWithChildren((x) => x.CompanyId == auth.CompanyId, true);
                tableItems = new List<CategoryListTableItem>();
                if (categs != null)
                {
                    var sortCategs = categs.OrderBy(x => x.Sequence).ToList();

                    foreach (var categ in sortCategs)
                    {
                        List<APPService> services = new List<APPService>();
                        // With a location, each service listed under the category is reloaded with
                        // its children so that its Locations can be checked. A service that is not
                        // found, or has no location matching pLocationId, is skipped. Services
                        // keep the category's own order here instead of being sorted by name.
                        foreach (var s in categ.Services)
                        {
                            var ser = await serviceService.GetWithChildren( s.ServiceId, true);
                            if (ser != null)
                            {
                                if (ser.Locations.Any(x => x.LocationId == pLocationId))
                                {
                                    services.Add(ser);
                                }
                            }
                        }
                        // A category with no services left at this location is dropped.
                        if (services.Count > 0)
                        {
                            tableItems.Add(new CategoryListTableItem()
                            {
                                Id = categ.ServiceCategoryId,
                                Name = categ.Name,
                                Detail = string.Format(AppLocalization.Labels.svc_servicesCount, services.Count.ToString()),
                                Services = services,
                                IsPackageCategory = false
                            });
                        }
                    }
                }
            }



            // The favorites row uses Id 0 and is inserted first. It is added only when there is at
            // least one favorite and no row already has Id 0.
            if (pShowFavorites)
            {
                List<APPService> favorites = await DataHelper.GetFavorites(auth);
                if (favorites.Count > 0)
                {
                    if (tableItems.Count(x => x.Id == 0) == 0)
                    {
                        tableItems.Insert(0, new CategoryListTableItem()
                        {
                            Id = 0,
                            Name = AppLocalization.Labels.usr_myFavorites,
                            Detail = string.Format(AppLocalization.Labels.svc_servicesCount, favorites.Count.ToString()),
                            Services = favorites,
                            IsPackageCategory = false
                        });
                    }
                }
            }

            // The packages row uses Id -1, is appended last and has no Services. IsPackageCategory
            // lets callers tell it apart from real categories. Any exception while loading
            // packages is caught and ignored, so the list is then shown without this row.
            if (pShowPackages)
            {
                try
                {
                    List<APPPackage> packages = await DataHelper.GetPackages(auth);
                    if (packages.Count > 0)
                    {
                        if (tableItems != null)
                        {
                            if (!tableItems.Any(x => x.IsPackageCategory))
                            {
                                tableItems.Add(new CategoryListTableItem()
                                {
                                    Id = -1,
                                    Name = AppLocalization.Labels.package_packages,
                                    Detail = string.Format(AppLocalization.Labels.package_packagesCount, packages.Count.ToString()),
                                    IsPackageCategory = true
                                });
                            }
                        }
                    }
                }
                catch (Exception) { }
            }

            ((Android.App.Activity)mContext).RunOnUiThread(() => {
                // The list is assigned and the adapter notified on the UI thread, where the list
                // view reads Count and GetView.
                if (tableItems == null)
                    this.mItems = new List<CategoryListTableItem>();
                else
                    this.mItems = tableItems;
                NotifyDataSetChanged();
            });
        }


        public override CategoryListTableItem this[int position]
        {
            get
            {
                return mItems[position];
            }
        }

        public override int Count
        {
            get
            {
                if (mItems != null)
                    return mItems.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Returns the row's Id rather than its position, so the favorites row reports 0 and the
        /// packages row reports -1.
        /// </summary>
        public override long GetItemId(int position)
        {
            return mItems[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null) {
                // Inflated with a null root, so layout parameters from the parent are not applied
                // to the row.
                convertView = ((LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.view_category, null);
            }

            // If the position is past the end of the list, the view is returned without updating
            // its text.
            if (mItems.Count > position)
            {
                CategoryListTableItem item = mItems[position];
                ThemeTextView tvTitle = convertView.FindViewById<ThemeTextView>(Resource.Id.tv_title);
                ThemeTextView tvDetail = convertView.FindViewById<ThemeTextView>(Resource.Id.tv_detail);

                // Only the title gets the subtitle text style; the detail line keeps its layout
                // style.
                tvTitle.Type = LabelType.SubtitleText;
                tvTitle.Text = item.Name;
                tvDetail.Text = item.Detail;
            }

            return convertView;
        }
    }
}
