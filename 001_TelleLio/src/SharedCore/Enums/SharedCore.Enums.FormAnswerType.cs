/*
 * Answer input kinds for form questions, stored as long, with None (0) as the default value.
 */
namespace SharedCore.Enums
{
    public enum FormAnswerType : long
    {
        None = 0,
        Text = 1,
        MultiSelect = 2,
        MultiSelectWithOther = 3,
        SingleSelect = 4,
        SingleSelectWithOther = 5,
        Date = 6,
        PhotoUpload = 7
    }
}
