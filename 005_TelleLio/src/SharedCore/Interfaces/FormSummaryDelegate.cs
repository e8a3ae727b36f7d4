/*
 * Declares the callbacks a form summary screen implements: it exposes its FormHelper and accepts
 * titles, text, questions flagged as required, answers and per-question photo lists, plus an
 * edit-button toggle.
 */
using System.Collections.Generic;
using SharedCore.Helpers;

namespace SharedCore.Interfaces
{
    public interface FormSummaryDelegate
    {
        FormHelper FormHelper { get; }

        void ClearScreen();

        #region Display

        void AddSummaryTitle(string pText);

        void AddSummaryText(string pText);

        void AddSummaryQuestion(string pText, bool pIsRequired);

        void AddSummaryAnswer(string pText);

        void AddSummaryAnswerPhotos(long pQuestionId, List<string> pPhotos);

        void ToggleEditButton(bool pShow);

        #endregion
    }
}
