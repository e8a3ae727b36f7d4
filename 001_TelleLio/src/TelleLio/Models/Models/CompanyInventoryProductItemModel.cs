/*
 * One inventory item with its value, display-count flag and ordering sequence.
 */
namespace TelleLio.Models.Models
{
	public class CompanyInventoryProductItemModel
	{
        public string Value { get; set; }
		public string ProductItem { get; set; }
		public bool DisplayCount { get; set; }
		public long Sequence { get; set; }


		public CompanyInventoryProductItemModel()
		{

		}
	}
}
