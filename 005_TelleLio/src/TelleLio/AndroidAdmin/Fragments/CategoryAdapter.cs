/*
 * Adapter that lists service categories for a list view, each with a localized count of its
 * services. SetData builds the rows in order: it loads the company's categories sorted by Sequence
 * and keeps those that have services, either all of them or only ones offered at a given location.
 * It can then add a favorites row at the top and a packages row at the end. The finished list
 * replaces mItems on the UI thread, and the indexer, Count, GetItemId and GetView read from that
 * field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;
using AppLocalization = TelleLioCore.AppLocalization;
using SharedCore.Domain;
using SharedCore.DataServices.Implementation;
using SharedCore.Helpers;

namespace TelleLio.AndroidAdmin.Fragments
{
    public class CategoryAdapter : BaseAdapter<CategoryListTableItem>
    {
        /// <summary>
        /// Stays null until the first SetData call has published its result on the UI thread.
        /// </summary>
        private List<CategoryListTableItem> mItems;
        private Context mContext;

        /// <summary>
        /// The load started here runs without being awaited, so the adapter reports zero rows until
        /// SetData's UI-thread callback fires.
        /// </summary>
        public CategoryAdapter(Context pContext, long pLocationId)
        {
            mContext = pContext;
            SetData(pLocationId);
        }

        /// <summary>
        /// Returns the live list, or null before the first load finishes.
        /// </summary>
        public List<CategoryListTableItem> GetItems()
        {
            return mItems;
        }

        public CategoryListTableItem GetCategory(int pPosition)
        {
            return mItems[pPosition];
        }

        /// <summary>
        /// pLocationId 0 means no location filter. pShowReadyToBookOnly and pExcludeServiceId are
        /// accepted but not read by this method.
        /// </summary>
        public async Task SetData(long pLocationId, bool pShowFavorites = true, bool pShowPackages = true, bool pShowReadyToBookOnly = false, long? pExcludeServiceId = null)
        {
			var auth = new SharedCore.AuthServices.LocalAuth(mContext.PackageName);
            var tableItems = new List<CategoryListTableItem>();

            // With no location, each category's services are queried directly and sorted by name.
            // Categories with no services are left out.
            if (pLocationId == 0)
            {
                var categoryService = await APPServiceCategoryService.NewService();
                var prodService = await APPServiceService.NewService();

                var categs = await categoryService.GetAllWithChildren(x => x.CompanyId == auth.CompanyId);

                if (categs != null)
                {
                    var catArray = categs.OrderBy(x => x.Sequence).ToList();

                    foreach (var categ in catArray)
                    {
                        var services = await prodService.Get(x => x.ServiceCategoryId == categ.ServiceCategoryId, x => x.Name);

                        if (services != null && services.Count > 0)
                        {
                            // Detail formats the count into the localized template, so 3 services
                            // passes "3" to svc_servicesCount.
                            tableItems.Add(new CategoryListTableItem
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
                var categoryService = await APPServiceCategoryService.NewService();
                var prodService = await APPServiceService.NewService();

                // This path follows the category's own Services list rather than querying by
                // category id.
                var categs = await categoryService.GetAllWithChildren(x => x.CompanyId == auth.CompanyId);

                tableItems = new List<CategoryListTableItem>();

                if (categs != null)
                {
                    var catArray = categs.OrderBy(x => x.Sequence).ToList();

                    foreach (var categ in catArray)
                    {
                        var newServices = new List<APPService>();

                        var filteredServices = categ.Services;

                        foreach (var svc in filteredServices)
                        {
                            // Each service is reloaded with its children so that its Locations can
                            // be checked. A service is kept only if one of its locations has the
                            // requested id.
                            var service = await prodService.GetWithChildren(svc.ServiceId);

                            if (service != null && service.Locations.Any(x => x.LocationId == pLocationId))
                            {
                                newServices.Add(service);
                            }
                        }

                        if (newServices.Count > 0)
                        {
                            tableItems.Add(new CategoryListTableItem
                            {
                                Id = categ.ServiceCategoryId,
                                Name = categ.Name,
                                Detail = string.Format(AppLocalization.Labels.svc_servicesCount, newServices.Count.ToString()),
                                Services = newServices,
                                IsPackageCategory = false
                            });
                        }
                    }
                }
            }

            if (pShowFavorites)
            {
				var favs = await DataHelper.GetFavorites(auth);
                if (favs.Count > 0)
                {
                    // Id 0 is reserved for the favorites row. It is inserted at index 0 only if no
                    // row already uses that id.
                    if (tableItems.Count(x => x.Id == 0) == 0)
                    {
						tableItems.Insert(0, new CategoryListTableItem
						{
							Id = 0,
							Name = AppLocalization.Labels.usr_myFavorites,
							Detail = string.Format(AppLocalization.Labels.svc_servicesCount, favs.Count.ToString()),
							Services = favs,
							IsPackageCategory = false
						});
					}
                }
            }

            if (pShowPackages)
            {
                // Any exception while loading packages is swallowed, so the list is simply
                // published without a packages row.
                try
                {
					var packages = await DataHelper.GetPackages(auth);
                    if (packages.Count > 0 && tableItems != null)
                    {
                        if (!tableItems.Any(x => x.IsPackageCategory))
                        {
                            // The packages row uses Id -1, carries only a count and has no
                            // Services. It is flagged by IsPackageCategory rather than by its id.
                            tableItems.Add(new CategoryListTableItem
                            {
                                Id = -1,
                                Name = AppLocalization.Labels.package_packages,
                                Detail = string.Format(AppLocalization.Labels.package_packagesCount, packages.Count.ToString()),
                                IsPackageCategory = true
                            });
                        }
                    }
                }
                catch (Exception){}
            }

            ((Android.App.Activity)mContext).RunOnUiThread(() =>
            {
                // mContext must be an Activity, because it is cast to one to reach RunOnUiThread.
                // Swapping the list and calling NotifyDataSetChanged there keeps the view's data
                // changes on the UI thread.
                if (tableItems == null)
                {
                    mItems = new List<CategoryListTableItem>();
                }
                else
                {
                    mItems = tableItems;
                }

                NotifyDataSetChanged();
            });
        }

        public override CategoryListTableItem this[int position]
        {
            get { return mItems[position]; }
        }

        public override int Count
        {
            get
            {
                if (mItems != null)
                {
                    return mItems.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public override long GetItemId(int position)
        {
            // Row ids come straight from the category id, so they are 0 for favorites and -1 for
            // packages.
            return mItems[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled convertView is reused; a new cell is inflated only when none is supplied.
            if (convertView == null)
            {
                var inflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService);
                convertView = inflater.Inflate(Resource.Layout.cell_category_table, null);
            }

            // If the position is past the current list, the cell is returned with whatever text it
            // already held.
            if (mItems.Count > position)
            {
                var item = mItems[position];

                var titleLabel = convertView.FindViewById<ThemeTextView>(Resource.Id.titleLabel);
                var detailLabel = convertView.FindViewById<ThemeTextView>(Resource.Id.detailLabel);

                titleLabel.Type = LabelType.SubtitleText;

                titleLabel.Text = item.Name;
                detailLabel.Text = item.Detail;
            }

            return convertView;
        }
    }
}
