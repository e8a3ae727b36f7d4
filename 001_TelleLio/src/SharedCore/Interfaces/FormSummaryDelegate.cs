/*
 * View contract for showing a filled form as a summary. The view can be reset, then receives
 * titles, text, questions with their required flag, and answers as items to display. It also
 * receives a question's photos as a list of strings tagged with the question id, and it shows or
 * hides an edit button. The view also exposes the FormHelper in use.
 */
using SharedCore.Domain;
using SharedCore.Helpers;
using System.Collections.Generic;

namespace SharedCore.Interfaces
{
    public interface FormSummaryDelegate
    {
        /// <summary>
        /// Called to reset the view
        /// </summary>
        void ClearScreen();

        /// <summary>
        /// Send the Title that needs to be displayed on the screen
        /// </summary>
        void AddSummaryTitle(string pText);
        
        /// <summary>
        /// Send the Text that needs to be displayed on the screen
        /// </summary>
        void AddSummaryText(string pText);

        /// <summary>
        /// Send the Question that needs to be displayed on the screen
        /// </summary>
        void AddSummaryQuestion(string pText, bool pIsRequired);

        /// <summary>
        /// Send the Answer that needs to be dislayed on the Screen
        /// </summary>
        /// <param name="pText">The text to be shown</param>
        void AddSummaryAnswer(string pText);
        
        /// <summary>
        /// send the list of photos that we need to display 
        /// </summary>
        /// <param name="pQuestionId"> the question id to which these photos belong to</param>
        /// <param name="pPhotos"> the list of photos to display</param>
        void AddSummaryAnswerPhotos(long pQuestionId, List<string> pPhotos);

        /// <summary>
        /// Shows or hides the button to go edit the items
        /// </summary>
        void ToggleEditButton(bool pShow);

        /// <summary>
        /// Read-only here, so the implementer decides which FormHelper instance code holding this
        /// interface gets.
        /// </summary>
        FormHelper FormHelper { get; }
    }
}
