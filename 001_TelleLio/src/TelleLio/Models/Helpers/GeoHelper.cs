/*
 * Looks up latitude and longitude for an address through the Google Geocoding web API.
 * GetCoordinates builds the request URL from the escaped address text and the key. MakeRequest
 * fetches the body as a string, and the first result's location becomes a BICoordinates. Both
 * methods swallow exceptions: MakeRequest returns an empty string on failure, and GetCoordinates
 * turns that into null.
 */
using TelleLio.Models.Models;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;

namespace TelleLio.Models.Helpers
{
    public class GeoHelper
    {
        /// <summary>
        /// Returns null whenever the request fails, the response is empty or has no result, or
        /// parsing throws, so callers can tell a failure from a real origin point.
        /// </summary>
        public BICoordinates GetCoordinates(BIAddress pAddress, string pApiKey)
        {
            BICoordinates retVal = null;
            double latitude = 0;
            double longitude = 0;

            try
            {
                // Uri.EscapeDataString makes spaces, commas and similar characters in the address
                // text safe in the query string. The key is inserted without escaping.
                string url = string.Format("https://maps.googleapis.com/maps/api/geocode/json?address={0}&sensor=false&key={1}", Uri.EscapeDataString(pAddress.ToString()), pApiKey);

                string response = MakeRequest(url);
                if (!string.IsNullOrEmpty(response))
                {
                    dynamic geocodeInfo = JsonConvert.DeserializeObject<dynamic>(response);
                    // Only the first, most relevant result is used; no results
                    // yields null.
                    foreach (dynamic item in geocodeInfo.results)
                    {
                        // retVal is set only after both casts succeed, so a missing geometry, lat
                        // or lng throws into the catch below and the result stays null.
                        latitude = (double)item.geometry.location.lat;
                        longitude = (double)item.geometry.location.lng;
                        retVal = new BICoordinates(latitude, longitude);
                        break;
                    }
                }
            }
            catch (Exception)
            {

            }

            return retVal;
        }

        /// <summary>
        /// Returns "" rather than null when the request or read fails, including HTTP error
        /// statuses, which GetResponse raises as WebException.
        /// </summary>
        private String MakeRequest(string url)
        {
            String response = "";

            try
            {
                var req = (HttpWebRequest)WebRequest.Create(url);
                using (WebResponse wResp = req.GetResponse())
                {
                    using (Stream s = wResp.GetResponseStream())
                    {
                        using (StreamReader readStream = new StreamReader(s))
                        {
                            response = readStream.ReadToEnd().Trim();
                            readStream.Close();
                        }
                    }
                }
            }
            catch (WebException)
            {
            }
            catch (Exception)
            {
            }

            return response;
        }

    }
}
