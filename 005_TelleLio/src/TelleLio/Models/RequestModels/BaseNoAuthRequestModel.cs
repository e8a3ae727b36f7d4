/*
 * Base for request models that carry no user credentials: it holds the app id, language, nonce and
 * signature. A subclass signs itself by passing GetDictionary's values to GenerateSigningString.
 * That draws a fresh random nonce, joins the non-blank pairs sorted by key with the API key, and
 * stores the SHA-256 hex digest in Sign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels
{
    public abstract class BaseNoAuthRequestModel
    {
        private const int _DEFAULT_NONCE = 32;
        private List<string> ValidationErrors;

        public abstract void BuildSigningString(string pApiKey);

        public BaseNoAuthRequestModel()
        {
            ValidationErrors = new List<string>();
            // Lang defaults to en-CA but is not among the signed values.
            Lang = "en-CA";
        }

        #region Public Members
        public string Nonce { get; set; }
        public string Sign { get; set; }
        public long AppId { get; set; }
        public string Lang { get; set; }
        #endregion

        #region Protected Members
        protected void AddValidationError(string pErr)
        {
            ValidationErrors.Add(pErr);
        }

        /// <summary>
        /// Returns true without checking any field, and adds nothing to ValidationErrors.
        /// </summary>
        public bool Validate()
        {
            bool retVal = true;

            return retVal;
        }

        protected Dictionary<string, string> GetDictionary()
        {
            // Each call replaces Nonce, so a Sign matches only the Nonce drawn in the same signing
            // call.
            Nonce = GenerateNonce();

            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("AppId", this.AppId.ToString());
            values.Add("Nonce", this.Nonce);

            return values;
        }

        private string _GET_FORMAT = "{0}={1}&";
        protected void GenerateSigningString(string pApiKey, Dictionary<string, string> pValues)
        {


            // Pairs are ordered by key and blank values are skipped. With AppId 7, Nonce abc and
            // key K, the signed string is AppId=7&Nonce=abc&apiKey=K.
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

            // Each of the 32 digest bytes becomes two hex digits, so Sign is 64 uppercase
            // characters.
            return builder.ToString().ToUpper();




        }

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
            // Each random byte picks a character by its remainder over the 62 allowed characters;
            // byte 200 gives 200 % 62 = 14, the letter O.
            return new string(data.Select(b => chars[b % chars.Length]).ToArray());
        }
        #endregion

        public List<string> GetErrors()
        {
            return this.ValidationErrors;
        }

    }
}
