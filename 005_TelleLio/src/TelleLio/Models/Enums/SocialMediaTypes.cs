/*
 * Social media and listing keys whose string values equal their field names, so nameof would yield
 * the same text. Facebook, Instagram, Twitter and YouTube each appear twice, once bare and once
 * with a Profile or Handle suffix, alongside two call-to-action keys for liking on Facebook and
 * reviewing on Google.
 */
namespace TelleLio.Models.Enums
{
    public class SocialMediaTypes
    {
        public static string FacebookLikeUs = "FacebookLikeUs";
        public static string GoogleReviewUs = "GoogleReviewUs";
        public static string Website = "Website";
        public static string Twitter = "Twitter";
        public static string Instagram = "Instagram";
        public static string Facebook = "Facebook";
        public static string YouTube = "YouTube";
        public static string Vimeo = "Vimeo";
        public static string Pinterest = "Pinterest";
        public static string Yelp = "Yelp";
        public static string Groupon = "Groupon";
        public static string FacebookProfile = "FacebookProfile";
        public static string InstagramProfile = "InstagramProfile";
        public static string TwitterHandle = "TwitterHandle";
        public static string YouTubeHandle = "YouTubeHandle";
    }
}
