/*
 * Describes a saved card and can fingerprint it. ToString prints the card fields as a fixed text
 * block, and GenerateHash hashes that text with SHA-256.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace TelleLio.Models.Models
{
	public class BIUserPayment
	{
		public BIUserPayment()
		{
		}

		public string CardId { get; set; }
		public string Brand { get; set; }
		public string Type{ get; set; }
		public string Country{ get; set; }
		public long ExpiryMonth { get; set; }
		public long ExpiryYear { get; set; }
		public string Last4 { get; set; }
		public string InnerId { get; set; }
		public bool IsDefault { get; set; }


		/// <summary>
		/// Hashes the UTF-8 bytes of the whole ToString text, then turns the bytes into 64
		/// lowercase hex characters by removing BitConverter's dashes. InnerId and IsDefault are
		/// not in that text, so they do not change the hash.
		/// </summary>
		public string GenerateHash()
		{
			var hash = (new SHA256Managed()).ComputeHash(System.Text.Encoding.UTF8.GetBytes(this.ToString()), 0, Encoding.UTF8.GetByteCount(this.ToString()));
			var retvar = BitConverter.ToString(hash).Replace("-", "").ToLower();
			return retvar;
		}

		public override string ToString()
		{
			// AppendLine uses Environment.NewLine, so the text, and the hash built from it,
			// depends on the platform's line ending.
			StringBuilder lSb = new StringBuilder();
			lSb.AppendLine("=============  User Payment  =============");
			lSb.AppendLine(String.Format("Card ID         : {0}", CardId));
			lSb.AppendLine(String.Format("Brand           : {0}", Brand));
			lSb.AppendLine(String.Format("Type            : {0}", Type));
			lSb.AppendLine(String.Format("Country         : {0}", Country));
			lSb.AppendLine(String.Format("Expiry (mm/yyyy): {0}/{1}", ExpiryMonth, ExpiryYear));
			lSb.AppendLine(String.Format("Last 4          : {0}", Last4));
			lSb.AppendLine("============= /User Payment/ =============");

			return lSb.ToString();
		}
	}
}
