/*
 * Text styles for labels, valued 0 (Title) to 5 (PrimaryText).
 */
namespace TelleLio.AndroidNS
{
    public enum LabelType
    {
        Title, Subtitle, Text, TitleText, SubtitleText, PrimaryText
    }
}
