namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Asks for a code to recover an account, sent to its email (RecoverAccountMethod "Email") or
    /// by text message to its phone.
    /// </summary>
    public class RecoverAccountCodeRequest : SpecRequestModel
    {
        public string RecoverAccountMethod { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            GenerateSigningString(pApiKey, GetDictionary());
        }
    }

    /// <summary>
    /// Sends back the recovery code (Token) the user received.
    /// </summary>
    public class VerifyRecoverAccountCodeRequest : RecoverAccountCodeRequest
    {
        public long Token { get; set; }
    }
}
