using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	/// <summary>
	/// Last change date per app area (BIAppAreas), used to decide which cached areas to refresh.
	/// </summary>
	public class BILastUpdate
	{
		public BILastUpdate()
		{
			Updates = new Dictionary<long, DateTime>();
		}

		public Dictionary<long, DateTime> Updates { get; set; }

		/// <summary>
		/// Sets the date of an area, replacing any date it had.
		/// </summary>
		public void AddUpdateFor(long pArea, DateTime pDate)
		{
			Updates[pArea] = pDate;
		}

		/// <summary>
		/// The date of an area; DateTime.MinValue when none is recorded.
		/// </summary>
		public DateTime GetUpdateFor(long pArea)
		{
			DateTime lDate;
			return Updates != null && Updates.TryGetValue(pArea, out lDate) ? lDate : DateTime.MinValue;
		}
	}
}
