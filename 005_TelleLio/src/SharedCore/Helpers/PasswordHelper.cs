using System.Linq;
using BookItCore.AppLocalization;
using TelleLio.Models.Models;

namespace SharedCore.Helpers
{
    public static class PasswordHelper
    {
        /// <summary>
        /// A new password must match its confirmation and follow the rule shown under the field:
        /// at least 8 characters, with a letter and a number.
        /// </summary>
        public static StatusReturn ValidatePassword(string pPassword, string pConfirmation)
        {
            pPassword = pPassword ?? "";
            if (pPassword != pConfirmation)
                return new StatusReturn(false, Messages.usr_register_passwordsDontMatch);
            if (pPassword.Length < 8 || !pPassword.Any(char.IsLetter) || !pPassword.Any(char.IsDigit))
                return new StatusReturn(false, Labels.widget_passwordRule);
            return new StatusReturn(true, "");
        }
    }
}
