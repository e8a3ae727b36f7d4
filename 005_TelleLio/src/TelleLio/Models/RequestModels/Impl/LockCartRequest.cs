/*
 * Identifies a cart by CartId and OrderId for locking; signing hands GetDictionary's output and
 * the key to GenerateSigningString, and Validate adds no checks.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class LockCartRequest : CoreRequestModel
    {
        public LockCartRequest() : base()
        {

        }


        public long CartId { get; set; }
        public string OrderId { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            var message = GetDictionary();
            GenerateSigningString(pApiKey, message);
        }

        public bool Validate()
        {
            var ret = base.Validate();
            return ret;
        }
    }
}
