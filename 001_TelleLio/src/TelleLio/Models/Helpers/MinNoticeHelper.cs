/*
 * Plain holder pairing a location id with its minimum notice in minutes and a time zone string.
 */
namespace TelleLio.Models.Helpers
{
    public class MinNoticeHelper
    {
        public long LocationId{ get;set;}
        public long MinNoticeMins { get; set; }
        public string LocationTimeZone { get; set; }

        public MinNoticeHelper()
        {
        }
    }
}
