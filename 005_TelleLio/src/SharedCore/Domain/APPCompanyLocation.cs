/*
 * Maps a server BICompanyLocation onto a SQLite row and links it to other rows. The address is
 * linked through AddressId. Services and staff are linked through the ServiceLocations and
 * EmployeeLocations join tables. CascadeRead fills these children only when the row is read with
 * its children, never when it is written. Equality and hashing use LocationId alone, so two
 * instances loaded separately count as the same location in lists and sets.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;
using TelleLio.Models.Models;

namespace SharedCore.Domain
{
    /// <summary>
    /// Local row of one location of the company, with its address, the services offered there and its staff.
    /// </summary>
    public class APPCompanyLocation
    {
        [PrimaryKey, Indexed]
        public long LocationId { get; set; }
        [ForeignKey(typeof(APPCompany))]
        public long CompanyId { get; set; }
        public string LocationName { get; set; }
        public bool IsPrimaryBranch { get; set; }

        [ForeignKey(typeof(APPAddress))]
        public long AddressId { get; set; }
        [OneToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public APPAddress Address { get; set; }

        [ManyToMany(typeof(ServiceLocations), CascadeOperations = CascadeOperation.CascadeRead)]
        public List<APPService> Services { get; set; }

        [ManyToMany(typeof(EmployeeLocations), CascadeOperations = CascadeOperation.CascadeRead)]
        public List<APPUser> Employees { get; set; }

        public APPCompanyLocation()
        {
            this.Services = new List<APPService>();
            this.Employees = new List<APPUser>();
        }

        /// <summary>
        /// Copies only the id, name, branch flag and address id from the server location; Services
        /// and Employees stay empty here.
        /// </summary>
        public APPCompanyLocation(BICompanyLocation pLocation) : this()
        {
            this.LocationId = pLocation.LocationId;
            this.LocationName = pLocation.LocationName;
            this.IsPrimaryBranch = pLocation.IsPrimaryBranch;
            // With no server address, AddressId keeps 0.
            if (pLocation.Address != null)
            {
                this.AddressId = pLocation.Address.AddressId;
            }
        }

        public override string ToString()
        {
            return LocationName;
        }

        public override int GetHashCode()
        {
            // LocationId must stay fixed while the location sits in a hash set, or lookups will no
            // longer find it.
            return this.LocationId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            APPCompanyLocation c = obj as APPCompanyLocation;
            return c != null && this.LocationId.Equals(c.LocationId);
        }
    }
}
