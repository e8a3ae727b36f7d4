/*
 * Abstract credential request base that, unlike CoreRequestModel, adds no user name or password
 * checks.
 */
namespace TelleLio.Models.RequestModels
{
    public abstract class SpecRequestModel : BaseRequestModel
    {

    }
}
