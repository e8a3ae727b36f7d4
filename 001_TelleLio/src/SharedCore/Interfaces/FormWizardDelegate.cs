/*
 * View contract for a paged form wizard. Through it the view can be cleared or closed, shown
 * titles, text and one question control per answer kind, and have its navigation and submit
 * buttons toggled. It also reports upload progress, and it carries the current question id and the
 * answers entered on the page.
 */
using System.Collections.Generic;

namespace SharedCore.Interfaces
{
    public interface FormWizardDelegate
    {
        long CurrentFormQuestionId { get; set; }
        /// <summary>
        /// Read-only: the view owns the list of answers entered on the current page.
        /// </summary>
        List<string> CurrentPageAnswer { get; }        

        void ClearScreen();
        void ExitWizard();
        void AddItem_Title(string pText);

        void AddItem_Text(string pText);

        /// <summary>
        /// Each question adder takes pAnswer, the answers already given, next to the required flag.
        /// </summary>
        void AddQuestionItem_Text(string pTextPrompt, bool pShowRequired, List<string> pAnswer);
        void AddQuestionItem_MultiSelect(string pTextPrompt, List<string> pOptions, bool pShowRequired, List<string> pAnswer);
        void AddQuestionItem_MultiSelectOther(string pTextPrompt, List<string> pOptions, bool pShowRequired, List<string> pAnswer);
        void AddQuestionItem_SingleSelect(string pTextPrompt, List<string> pOptions, bool pShowRequired, List<string> pAnswer);
        void AddQuestionItem_SingleSelectOther(string pTextPrompt, List<string> pOptions, bool pShowRequired, List<string> pAnswer);
        void AddQuestionItem_DatePicker(string pTextPrompt, bool pShowRequired, List<string> pAnswer);
        /// <summary>
        /// The photo uploader takes a photo count instead of an answer list.
        /// </summary>
        void AddQuestionItem_PhotoUploader(string pTextPrompt, bool pShowRequired, long pNumberOfPhotos);

        void ToggleNextButton(bool pShow);
        void TogglePreviousButton(bool pShow);
        void ToggleSaveAndExitButton(bool pShow);
        void ToggleSubmitButton(bool pShow);

        /// <summary>
        /// Begin, show and hide form one progress sequence for an upload.
        /// </summary>
        void BeginUploadProgress();
        void ShowCurrentUploadProgress(double pCurrentProgress);
        void HideUploadProgress();
    }
}
