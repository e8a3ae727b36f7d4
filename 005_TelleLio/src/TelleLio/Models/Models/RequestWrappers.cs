namespace TelleLio.Models.RequestModels
{
	/// <summary>
	/// JSON envelope {"request": ...} the service methods take.
	/// </summary>
	public class RequestWrapper<T>
	{
		public RequestWrapper(T pRequest)
		{
			request = pRequest;
		}
		public T request { get; set; }
	}
}

namespace TelleLio.Models.RequestModels.Wrappers
{
	/// <summary>
	/// JSON envelope {"request": ...} the service methods take.
	/// </summary>
	public class WS_BaseRequest<T>
	{
		public WS_BaseRequest(T pRequest)
		{
			request = pRequest;
		}
		public T request { get; set; }
	}

	/// <summary>
	/// JSON envelope {"request": ...} the service methods take.
	/// </summary>
	public class UniversalRequestModel<T>
	{
		public UniversalRequestModel(T pRequest)
		{
			request = pRequest;
		}
		public T request { get; set; }
	}
}
