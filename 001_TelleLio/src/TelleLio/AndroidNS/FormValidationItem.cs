using SharedCore.CustomControls;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// One form the booking quote asks for (FormUrl, its place Index): the height its page asks
    /// for, how it is saved (AppConstants.FORM_SUBMIT_TYPES), whether the page reports it valid and
    /// whether it has been submitted.
    /// </summary>
    public class FormValidationItem
    {
        public int Index { get; set; }
        public string FormUrl { get; set; }
        public int Height { get; set; }
        public int SaveType { get; set; }
        public bool IsValid { get; set; }
        public bool IsSubmitted { get; set; }
        public FormExtPageCS PageInstance { get; set; }
    }
}
