/*
 * Converts addresses to coordinates and coordinate pairs to travel distances by calling the Google
 * Geocoding and Distance Matrix services through WebServiceBase, reading the JSON replies as
 * dynamic Newtonsoft objects. GetClosestDistanceByStaffLocations chains the other two methods: it
 * geocodes the mobile address once, then geocodes each of the staff member's employed locations,
 * requests a distance for each one and keeps the shortest valid result.
 */
using Newtonsoft.Json;
using SharedCore.Domain;
using SharedCore.WebServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.Helpers
{
    public static class MapsHelper
    {
        #region Location/Coordinate Services

        /// <summary>
        /// Scans every geocoding result and overwrites lat/lng on each accepted one, so the last
        /// accepted result wins. With three results where the first and third qualify, the third
        /// result's coordinates are returned.
        /// </summary>
        public static async Task<MapCoordinates> GetCoordinates(APPAddress pAddress, string pApiKey)
        {
            MapCoordinates rvalue = null;

            double lat = 0;
            double lng = 0;

            var client = new WebServiceBase();

            var address = $"https://maps.googleapis.com/maps/api/geocode/json?address={Uri.EscapeDataString(pAddress.ToString())}&sensor=false&key={pApiKey}";

            var webResult = await client.MakeThirdPartyRequest(address);

            if (!string.IsNullOrEmpty(webResult))
            {
                dynamic jObject = JsonConvert.DeserializeObject<object>(webResult);

                var isOk = false;
                var statusOk = false;

                foreach (var result in jObject.results)
                {
                    // Reset for each result so that a match in an earlier result does not accept a
                    // later one.
                    statusOk = false;
                    // Validate address
                    if (result.types != null)
                    {
                        foreach (var type in result.types)
                        {
                            // Only precise place types are accepted. A result typed only
                            // "locality" or "route" leaves statusOk false and is skipped.
                            if (type == "street_address" || type == "subpremise" || type == "premise" || type == "establishment"
                                || type == "food" || type == "point_of_interest" || type == "room" || type == "street_number"
                                || type == "floor" || type == "general_contractor" || type == "finance" || type == "health")
                            {
                                statusOk = true;
                            }
                        }
                    }

                    if (statusOk)
                    {
                        isOk = true;
                        lat = (double)result.geometry.location.lat;
                        lng = (double)result.geometry.location.lng;
                    }
                }

                // Null is returned when the reply was empty or no result had an accepted type.
                if (isOk)
                {
                    rvalue = new MapCoordinates(lat, lng);
                }
                else
                {
                    rvalue = null;
                }

            }

            return rvalue;
        }


        public static async Task<MapDistance> GetDistanceInMeters(MapCoordinates pFromCoord, MapCoordinates pToCoord, string pApiKey)
        {
            var rvalue = new MapDistance();
            var client = new WebServiceBase();

            // en-CA formats with a dot decimal separator, giving "45.5" rather than "45,5". A
            // comma would be read as the separator between latitude and longitude in the query.
            var latFrom = pFromCoord.Latitude.ToString(new CultureInfo("en-CA"));
            var longFrom = pFromCoord.Longitude.ToString(new CultureInfo("en-CA"));
            var latTo = pToCoord.Latitude.ToString(new CultureInfo("en-CA"));
            var longTo = pToCoord.Longitude.ToString(new CultureInfo("en-CA"));

            var address = $"https://maps.googleapis.com/maps/api/distancematrix/json?origins={latFrom},{longFrom}&destinations={latTo},{longTo}&key={pApiKey}";

            var webResult = await client.MakeThirdPartyRequest(address);

            try
            {
                if (!string.IsNullOrEmpty(webResult))
                {
                    dynamic jObject = JsonConvert.DeserializeObject<object>(webResult);
                    // Reads only the first origin/destination pair. If the element has no distance
                    // or duration, the member access throws and the catch marks the distance
                    // invalid.
                    var element = jObject.rows[0].elements[0];

                    rvalue.DistanceMetres = (double)element.distance.value;
                    // The service returns duration in seconds, so a value of 900 becomes 15
                    // minutes.
                    rvalue.DurationMin = (double)element.duration.value / 60;
                }
                else
                {
                    rvalue.IsInvalid = true;
                }
            }
            catch (Exception)
            {
                rvalue.IsInvalid = true;
                //we do not require to display a distance when it is not found
            }

            return rvalue;
        }


        public static async Task<MapDistance> GetClosestDistanceByStaffLocations(APPAddress pMobileAddress, long pStaffId, string pGoogleAPIKey)
        {
            MapDistance rvalue = null;

            try
            {
                var closestLocationDistances = new List<MapDistance>();

                var userService = await DataServices.Implementation.APPUserService.NewService();

                var user = await userService.GetWithChildren(pStaffId, true);

                // An unknown staff id yields null instead of a distance.
                if (user == null)
                {
                    return null;
                }

                var addrCoord = await GetCoordinates(pMobileAddress, pGoogleAPIKey);

                if (addrCoord != null)
                {
                    foreach (var loc in user.EmployedLocations)
                    {
                        // Locations with a non-positive id are skipped without being geocoded.
                        if (loc.LocationId > 0)
                        {
                            var locCoord = await GetCoordinates(loc.Address, pGoogleAPIKey);
                            if (locCoord != null)
                            {
                                // The staff location is the origin and the mobile address is the
                                // destination. FromLocationId records which location produced the
                                // distance.
                                var distance = await GetDistanceInMeters(locCoord, addrCoord, pGoogleAPIKey);
                                distance.FromLocationId = loc.LocationId;

                                if (!distance.IsInvalid)
                                {
                                    closestLocationDistances.Add(distance);
                                }
                            }
                        }
                    }

                    // OrderBy is stable, so when two distances tie, the location listed first in
                    // EmployedLocations is kept.
                    var tmp = closestLocationDistances.OrderBy(o => o.DistanceKM).FirstOrDefault();
                    if (tmp != null)
                    {
                        rvalue = tmp;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a malformed geocoding reply, is only written to the
                // console. The method then returns null.
                System.Console.WriteLine(ex.StackTrace);
            }

            return rvalue;
        }

        #endregion
    }
}
