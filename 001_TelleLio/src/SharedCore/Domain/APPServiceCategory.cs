/*
 * Describes a service category stored as a SQLite row. Its Services list is read through each
 * service's ServiceCategoryId foreign key. It can be built empty or from a server category record.
 * Equality uses ServiceCategoryId alone.
 */
using System.Collections.Generic;

namespace SharedCore.Domain
{
    public class APPServiceCategory
    {
        [SQLite.PrimaryKey, SQLite.Indexed]
        public long ServiceCategoryId { get; set; }
        public long CompanyId { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public int Sequence { get; set; }
        /// <summary>
        /// CascadeRead loads the category's services when the category is read with its children.
        /// </summary>
        [SQLiteNetExtensions.Attributes.OneToMany(CascadeOperations=SQLiteNetExtensions.Attributes.CascadeOperation.CascadeRead)]
        public List<APPService> Services { get; set; }

        /// <summary>
        /// Sets zero ids, an empty name, a fixed default colour and an empty service list.
        /// </summary>
        public APPServiceCategory()
        {
            this.ServiceCategoryId = 0;
            this.CompanyId = 0;
            this.Name = "";
            this.Color = "#EEEEEE";
            this.Services = new System.Collections.Generic.List<APPService>();
        }

        public APPServiceCategory(TelleLio.Models.Models.BIServiceCategory pRet)
        {
            this.CompanyId = pRet.CompanyId;
            this.ServiceCategoryId = pRet.ServiceCategoryId;
            this.Name = pRet.ServiceCategoryName;
            this.Color = pRet.ServiceCategoryColor;
            this.Sequence = pRet.Sequence;
            this.Services = new System.Collections.Generic.List<APPService>();
        }

        /// <summary>
        /// Despite the name, the clone gets the same Services list object, so changes to either
        /// list show in both. Sequence is not copied and is 0 on the clone.
        /// </summary>
        public APPServiceCategory DeepClone()
        {
            return new APPServiceCategory()
            {
                CompanyId = this.CompanyId,
                ServiceCategoryId = this.ServiceCategoryId,
                Name = this.Name,
                Color = this.Color,
                Services = this.Services
            };
        }

        public override int GetHashCode()
        {
            return this.ServiceCategoryId.GetHashCode();
        }

        /// <summary>
        /// Returns false for null or for any object that is not an APPServiceCategory.
        /// </summary>
        public override bool Equals(object obj)
        {
            APPServiceCategory c = obj as APPServiceCategory;
            return c != null && this.ServiceCategoryId.Equals(c.ServiceCategoryId);
        }
    }
}
