/*
 * Recursive lookup node with a code, text in one language, a level and child lookups.
 */
using TelleLio.Models.Models;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BILookup : BaseModel
	{
		public BILookup()
		{
			// A leaf therefore has an empty Children list rather than null.
			Children = new List<BILookup>();
		}

		public long LookupId { get; set; }
		public string Code { get; set; }
		public string Text { get; set; }
		public string Lang { get; set; }
		public string Level { get; set; }
		public List<BILookup> Children { get; set; }
	}
}
