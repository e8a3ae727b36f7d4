/*
 * Collects shared enumerations for booking states, form answers and questions, form status, posts,
 * client filters, resources, appointment sub-statuses, payment methods and schedule items. Some
 * members carry explicit values starting at 1 and some enums are long-backed, so stored or
 * transmitted numbers depend on these declarations; reordering members of the implicitly numbered
 * ones changes their values.
 */
namespace SharedCore.Enums
{
    public enum AWStates
    {
        CreateServiceAppointment = 1,
        CreateAddServiceAppointment = 2,
        RescheduleServiceAppointment = 3,
        CreateClassApointment = 4,
        CreateInAppConsulation = 5,
        CreateInStoreConsultationAppointment = 6,
    }

    public enum FormAnswerType : long
    {
        /// <summary>
        /// None is 0, so the answer kinds run from Text as 1 to PhotoUpload as 7.
        /// </summary>
        None,
        Text,
        MultiSelect,
        MultiSelectWithOther,
        SingleSelect,
        SingleSelectWithOther,
        Date,
        PhotoUpload,
    }

    public enum FormQuestionType : long
    {
        Title = 1,
        /// <summary>
        /// Values continue from Title, so Text is 2, Question 3 and FollowUpQuestion 4.
        /// </summary>
        Text,
        Question,
        FollowUpQuestion,
    }

    public enum FormStatus
    {
        Required,
        Inprocess,
        Complete,
        Expired,
    }

    public enum PostTypeEnum
    {
        Photo = 0,
        /// <summary>
        /// Promo through Notification take 1 to 4 after Photo's explicit 0.
        /// </summary>
        Promo,
        Video,
        Blog,
        Notification,
    }

    public enum ClientFilterTypes : long
    {
        ByService = 1,
        ByLoyalty = 2,
        ByInactivity = 3,
        ByRegistrationDate = 4,
    }
    public enum ResourceType
    {
        Image = 1,
        Video = 2,
    }
    public enum AppointmentSubStatuses
    {
        None,
        Cancelled,
        NotConfirmed,
        Confirmed,
        NotArrived,
        Arrived,
        CheckedIn,
    }

    public enum PaymentMethodTypes
    {
        Card,
        PaypalExpressCheckout
    }

    public enum ScheduleItemType
    {
        Appointment,
        Reminder,
        AppConsultation,
        WaitingList,
        Blocked,
        Other,
        EmptyItem
    }
}
