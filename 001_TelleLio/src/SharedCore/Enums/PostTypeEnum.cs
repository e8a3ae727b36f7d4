/*
 * Kinds of post, numbered 0 to 3, with Photo as the default value.
 */
namespace SharedCore.Enums
{
    public enum PostTypeEnum
    {
        Photo = 0,
        Promo = 1,
        Video = 2,
        Blog = 3
    }
}
