/*
 * Media kinds for a resource; values start at 1, so 0 names none.
 */
using System.Resources;

namespace SharedCore.Enums
{
    public enum ResourceType
    {
        Image = 1,
        Video = 2
    }
}
