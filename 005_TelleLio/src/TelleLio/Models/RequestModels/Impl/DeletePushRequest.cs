/*
 * Identifies one push by PushId for deletion; signing passes GetDictionary's output and the key to
 * GenerateSigningString, and Validate returns the base result.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class DeletePushRequest : CoreRequestModel
    {
        public DeletePushRequest() : base()
        {

        }


        public long PushId { get; set; }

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
