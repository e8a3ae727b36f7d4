/*
 * Plain data holders for a map point and a distance result; the distance stores metres and
 * minutes, and IsInvalid is a flag that nothing here reads.
 */
using System;

namespace SharedCore.Domain
{
    public class MapCoordinates
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public MapCoordinates(double pLatitude, double pLongitude)
        {
            this.Latitude = pLatitude;
            this.Longitude = pLongitude;
        }
    }

    /// <summary>
    /// Distance and travel time from a location to a destination.
    /// </summary>
    public class MapDistance
    {
        public long? FromLocationId { get; set; }
        public double DistanceMetres { get; set; }
        public double DurationMin { get; set; }
        public bool IsInvalid { get; set; }

        public double DistanceKM
        {
            // Kilometres are worked out on each read and never stored: 2500 metres gives 2.5.
            get { return DistanceMetres / 1000; }
        }
    }
}
