/*
 * Form item kinds stored as long; implicit increments number them 1 to 4.
 */
namespace SharedCore.Enums
{
    public enum FormQuestionType :  long
    {
        Title = 1,
        Text,
        Question,
        FollowUpQuestion
    }
}
