/*
 * Password-change request built on SpecRequestModel, whose UserName it requires alongside a token
 * and the old and new passwords.
 */
namespace TelleLio.Models.RequestModels.Impl
{
    public class ChangePwdRequest : SpecRequestModel
    {
        public ChangePwdRequest()
        {

        }

        public string Token { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }


        public override void BuildSigningString(string pApiKey)
        {
            var message = GetDictionary();
            GenerateSigningString(pApiKey, message);
        }

        /// <summary>
        /// The field checks run only if the base Validate passes; each runs regardless of the
        /// others, so every missing value adds its own error. Example: a blank Token and a null
        /// NewPassword give two messages and false. Whitespace-only strings count as missing.
        /// </summary>
        public bool Validate()
        {
            var ret = base.Validate();
            if (ret)
            {
                if (string.IsNullOrWhiteSpace(UserName))
                {
                    ret = false;
                    AddValidationError("User Name is required.");
                }

                if (string.IsNullOrWhiteSpace(Token))
                {
                    ret = false;
                    AddValidationError("Token is required.");
                }

                if (string.IsNullOrWhiteSpace(OldPassword))
                {
                    ret = false;
                    AddValidationError("Old Password is required.");
                }

                if (string.IsNullOrWhiteSpace(NewPassword))
                {
                    ret = false;
                    AddValidationError("New Password is required.");
                }
            }

            return ret;
        }


    }
}
