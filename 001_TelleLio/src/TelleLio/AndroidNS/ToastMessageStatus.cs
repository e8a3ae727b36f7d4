/*
 * Status kinds for toast messages, with Warning (0) as the default value.
 */
namespace TelleLio.AndroidNS
{
    public enum ToastMessageStatus
    {
        Warning,
        Success,
        Error,
        Info,
        Default
    }
}
