/*
 * Service response carrying galleries. FromCoreReturn copies only the shared status fields and
 * leaves Galleries as the empty list the constructor created.
 */
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BIGalleryReturn : GenericSvcReturn<BIGalleryReturn>
	{
		public BIGalleryReturn()
		{
			Galleries = new List<BIGallery>();
		}
		public List<BIGallery> Galleries { get; set; }
		public static BIGalleryReturn FromCoreReturn(CoreReturn pRet, string pLang)
		{
			return GenericSvcReturn<BIGalleryReturn>.FromCoreReturn<BIGalleryReturn>(pRet, pLang);
		}
	}
}
