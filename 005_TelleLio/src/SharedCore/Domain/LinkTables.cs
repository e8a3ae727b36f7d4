using SQLiteNetExtensions.Attributes;

namespace SharedCore.Domain
{
    /// <summary>
    /// Link table: which staff member works at which location.
    /// </summary>
    public class EmployeeLocations
    {
        [ForeignKey(typeof(APPUser))]
        public long UserId { get; set; }
        [ForeignKey(typeof(APPCompanyLocation))]
        public long LocationId { get; set; }
    }

    /// <summary>
    /// Link table: which service is offered at which location.
    /// </summary>
    public class ServiceLocations
    {
        [ForeignKey(typeof(APPService))]
        public long ServiceId { get; set; }
        [ForeignKey(typeof(APPCompanyLocation))]
        public long LocationId { get; set; }
    }

    /// <summary>
    /// Link table: the services a user marked as favourite.
    /// </summary>
    public class ServiceUserFavorites
    {
        [ForeignKey(typeof(APPUser))]
        public long UserId { get; set; }
        [ForeignKey(typeof(APPService))]
        public long ServiceId { get; set; }
    }
}
