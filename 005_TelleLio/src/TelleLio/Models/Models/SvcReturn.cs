namespace TelleLio.Models.Models
{
	/// <summary>
	/// Plain service reply: status, message and the account fields of GenericSvcReturn.
	/// </summary>
	public class SvcReturn : GenericSvcReturn<SvcReturn>
	{
		public static SvcReturn FromCoreReturn(CoreReturn pRet, string pLang)
		{
			return GenericSvcReturn<SvcReturn>.FromCoreReturn<SvcReturn>(pRet, pLang);
		}
	}
}
