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

	/// <summary>
	/// Outcome of a check made on the device (e.g. form validation): success or the message to show.
	/// </summary>
	public class StatusReturn
	{
		public StatusReturn(bool pSuccess, string pMessage)
		{
			Success = pSuccess;
			Message = pMessage;
		}

		public bool Success { get; set; }
		public string Message { get; set; }
	}
}
