using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BIVehicleStatusReturn : GenericSvcReturn<BIVehicleStatusReturn>
	{
		public BIVehicleStatusReturn()
		{
			Items = new List<VehicleStatusReturn>();
		}

		public List<VehicleStatusReturn> Items { get; set; }
	}

	/// <summary>
	/// Repair status of a client's vehicle (Simplicity integration), with the repair orders it belongs to.
	/// </summary>
	public class VehicleStatusReturn
	{
		public VehicleStatusReturn()
		{
			JobAdmins = new List<VehicleJobAdmin>();
		}

		public string CurrentStatusCode { get; set; }
		public string CurrentStatusTitle { get; set; }
		public string EstDeliveryDate { get; set; }
		public bool IsDeliveryDateGuaranteed { get; set; }
		public int ProgressCompletionPercentageInt { get; set; }
		public List<VehicleJobAdmin> JobAdmins { get; set; }
	}

	/// <summary>
	/// A repair order: its number (Ro), the shop's external location and the surveys still open.
	/// </summary>
	public class VehicleJobAdmin
	{
		public decimal? Ro { get; set; }
		public long? LocationId { get; set; }
		public string RepairLocationName { get; set; }
		public List<string> PendingSurveyLinks { get; set; }
	}
}
