/*
 * Progress of a form, from Required (0, the default) to Expired (3).
 */
namespace SharedCore.Enums
{
    public enum FormStatus
    {
        Required = 0,
        Inprocess = 1,
        Complete = 2,
        Expired = 3
    }
}
