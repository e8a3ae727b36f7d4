/*
 * Declares the callbacks a form wizard screen implements. It reports the question in progress and
 * the answers entered on the current page, and it receives calls to clear itself, exit, render one
 * item per question kind, toggle navigation buttons and show upload progress. Each question
 * renderer gets the prompt, a required flag and the existing answer list; the photo uploader gets
 * a photo count instead of an answer list.
 */
using System.Collections.Generic;

namespace SharedCore.Interfaces
{
    public interface FormWizardDelegate
    {
        /// <summary>
        /// Settable, so the driving code can move the wizard to another question by id.
        /// </summary>
        long CurrentFormQuestionId { get; set; }
        /// <summary>
        /// No setter: the implementer owns the list and the caller only reads the page's answers
        /// from it.
        /// </summary>
        List<string> CurrentPageAnswer { get; }

        void ClearScreen();
        void ExitWizard();

        #region Display

        void AddItem_Title(string pText);

        void AddItem_Text(string pText);

        void AddQuestionItem_Text(string pTextPrompt, bool pShowRequired, List<string> pAnswer);

        void AddQuestionItem_MultiSelect(string pTextPrompt, List<string> pOptions, bool pShowRequired,
            List<string> pAnswer);

        void AddQuestionItem_MultiSelectOther(string pTextPrompt, List<string> pOptions, bool pShowRequired,
            List<string> pAnswer);

        void AddQuestionItem_SingleSelect(string pTextPrompt, List<string> pOptions, bool pShowRequired,
            List<string> pAnswer);

        void AddQuestionItem_SingleSelectOther(string pTextPrompt, List<string> pOptions, bool pShowRequired,
            List<string> pAnswer);

        void AddQuestionItem_DatePicker(string pTextPrompt, bool pShowRequired, List<string> pAnswer);

        void AddQuestionItem_PhotoUploader(string pTextPrompt, bool pShowRequired, long pNumberOfPhotos);

        #endregion

        #region Buttons

        void ToggleNextButton(bool pShow);
        void TogglePreviousButton(bool pShow);
        void ToggleSaveAndExitButton(bool pShow);
        void ToggleSubmitButton(bool pShow);

        #endregion

        #region progress

        void BeginUploadProgress();
        void ShowCurrentUploadProgress(double pCurrentProgress);
        void HideUploadProgress();

        #endregion
    }
}
