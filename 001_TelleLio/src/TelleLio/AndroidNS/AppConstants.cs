namespace TelleLio.AndroidNS
{
    public static class AppConstants
    {
        /// <summary>
        /// How an embedded booking form is saved: on its own (the client then agrees and books), or
        /// submitted and the booking continued.
        /// </summary>
        public enum FORM_SUBMIT_TYPES
        {
            SubmitOnly = 0,
            SubmitContinue = 1
        }
    }
}
