using System.Collections.Generic;
using SharedCore.Domain;

namespace TelleLio.AndroidNS.Adapters
{
    /// <summary>
    /// One row of the category list: a service category (or the favourites) with its services,
    /// or the package category.
    /// </summary>
    public class CategoryListTableItem
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Detail { get; set; }
        public List<APPService> Services { get; set; }
        public bool IsPackageCategory { get; set; }
    }
}
