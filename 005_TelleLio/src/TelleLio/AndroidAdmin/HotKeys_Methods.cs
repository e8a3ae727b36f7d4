/*
 * Declares home tab identifiers, label styles and toast message statuses; all three use implicit
 * values starting at 0.
 */
namespace TelleLio.AndroidAdmin
{
    public enum HomeTabs
    {
        Home,
        Appointments,
        Services,
        Chat,
        Classes
    }

    public enum LabelType
    {
        Title,
        Subtitle,
        Text,
        TitleText,
        SubtitleText,
        PrimaryText
    }

    public enum ToastMessageStatus
    {
        Warning,
        Success,
        Error,
        Info,
        Default
    }
}
