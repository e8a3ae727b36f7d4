/*
 * Reports a failed session by id and IP address; its BuildSigningString override is empty, so no
 * signing string is produced.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class BuyNowFailureRequest : BaseNoAuthRequestModel
    {
        public BuyNowFailureRequest() : base()
        {

        }


        public string SessionId { get; set; }
        public string IpAddress { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
        }

    }
}
