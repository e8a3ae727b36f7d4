/*
 * Base for authenticated request models. Besides the app id, language, nonce and signature, it
 * carries user name, password, company id and an OTP flag. Validate checks the language and ids,
 * and signing works the same way as in the no-auth base. GetDictionary adds UserName to the signed
 * values, while Password, CompanyId, OTP and Lang stay out of the signature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels
{
    public abstract class BaseRequestModel
    {
        private const int _DEFAULT_NONCE = 32;
        private List<string> ValidationErrors;

        public abstract void BuildSigningString(string pApiKey);

        public BaseRequestModel()
        {
            ValidationErrors = new List<string>();
            Lang = "en-CA";
        }

        #region Public Members
        public string Nonce { get; set; }
        public string Sign { get; set; }
        public long AppId { get; set; }
        public string Lang { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public long CompanyId { get; set; }

        public bool OTP { get; set; }
        #endregion

        #region Protected Members
        protected void AddValidationError(string pErr)
        {
            ValidationErrors.Add(pErr);
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure, so ValidationErrors collects
        /// all messages. Nothing here clears the list, so messages from earlier calls remain.
        /// </summary>
        public bool Validate()
        {
            bool retVal = true;

            if (string.IsNullOrWhiteSpace(this.Lang))
            {
                retVal = false;
                this.ValidationErrors.Add("Language is required.");
            }

            // Zero and negative ids both fail.
            if (this.AppId <= 0)
            {
                retVal = false;
                this.ValidationErrors.Add("Application ID is required.");
            }

            if (this.CompanyId <= 0)
            {
                retVal = false;
                this.ValidationErrors.Add("Company ID is required.");
            }

            return retVal;
        }

        protected Dictionary<string, string> GetDictionary()
        {
            // Each call replaces Nonce, so Nonce and Sign stay paired only when both come from the
            // same signing call.
            Nonce = GenerateNonce();

            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("AppId", this.AppId.ToString());
            values.Add("Nonce", this.Nonce);
            // A null or blank UserName is skipped by GenerateSigningString rather than signed as
            // empty.
            values.Add("UserName", this.UserName);

            return values;
        }

        private string _GET_FORMAT = "{0}={1}&";
        protected void GenerateSigningString(string pApiKey, Dictionary<string, string> pValues)
        {


            // Example with AppId 7, Nonce abc, UserName bob and key K: the keys sort to AppId,
            // Nonce, UserName, giving AppId=7&Nonce=abc&UserName=bob&apiKey=K before hashing.
            var orderedValues = pValues.OrderBy(key => key.Key);
            var sortedDict = orderedValues.ToDictionary(keyItem => keyItem.Key, valueItem => valueItem.Value);

            StringBuilder sb = new StringBuilder();

            foreach (string key in sortedDict.Keys)
            {
                if (!string.IsNullOrWhiteSpace(sortedDict[key]))
                {
                    sb.Append(string.Format(_GET_FORMAT, key, sortedDict[key]));
                }
            }

            sb.Append("apiKey=");
            sb.Append(pApiKey);

            this.Sign = GenerateHash(sb.ToString());
        }



        private string GenerateHash(string pInput)
        {

            var bytes = Encoding.UTF8.GetBytes(pInput);
            StringBuilder builder = new StringBuilder();
            using (var mySHA256 = SHA256.Create())
            {
                var hash = mySHA256.ComputeHash(bytes);


                for (int i = 0; i < hash.Length; i++)
                {
                    builder.Append(hash[i].ToString("x2"));
                }
            }

            // Lowercase x2 hex is uppercased at the end, giving 64 uppercase hex characters.
            return builder.ToString().ToUpper();




        }

        /// <summary>
        /// One random generator per model instance, used by the nonce overloads.
        /// </summary>
        RNGCryptoServiceProvider crypt = new RNGCryptoServiceProvider();

        protected string GenerateNonce()
        {
            return GenerateNonce(_DEFAULT_NONCE);
        }

        protected string GenerateNonce(int pLength)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghijklmnopqrstuvwxyz";
            byte[] data = new byte[pLength];
            crypt.GetBytes(data);
            // The default length of 32 gives a 32-character nonce of letters and digits; byte 70
            // maps to 70 % 62 = 8, the letter I.
            return new string(data.Select(b => chars[b % chars.Length]).ToArray());
        }
        #endregion

        /// <summary>
        /// Returns the model's own list, so changes the caller makes show up in the model.
        /// </summary>
        public List<string> GetErrors()
        {
            return this.ValidationErrors;
        }

    }
}
