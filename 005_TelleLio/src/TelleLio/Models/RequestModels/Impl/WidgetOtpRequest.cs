/*
 * Carries device details and an authentication type for a widget one-time-password request, signed
 * through GetDictionary and GenerateSigningString.
 */
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    public class WidgetOtpRequest : CoreRequestModel
    {
        public WidgetOtpRequest()
        {

        }

        public string DeviceId { get; set; }
        public string DeviceType { get; set; }
        public long AuthType { get; set; }


        public override void BuildSigningString(string pApiKey)
        {
            var message = GetDictionary();
            GenerateSigningString(pApiKey, message);
        }

        /// <summary>
        /// The device checks run only after the base Validate succeeds, and each failing check adds
        /// its own message. AuthType must be from 1 to 6 inclusive: 0 or 7 fails, while 6 passes.
        /// </summary>
        public bool Validate()
        {
            var ret = base.Validate();
            if (ret)
            {
                if (string.IsNullOrWhiteSpace(DeviceId))
                {
                    ret = false;
                    AddValidationError("Device Id is required.");
                }
                if (string.IsNullOrWhiteSpace(DeviceType))
                {
                    ret = false;
                    AddValidationError("Device Type is required.");
                }
                if ((AuthType < 1) || AuthType > 6)
                {
                    ret = false;
                    AddValidationError("Selected Authentication Type is invalid.");
                }
            }

            return ret;
        }
    }
}
