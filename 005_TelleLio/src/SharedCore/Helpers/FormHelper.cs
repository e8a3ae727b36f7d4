/*
 * Runs a page-by-page form wizard and a read-only summary over one ordered list of form items,
 * then saves answers locally and sends them to the web service. The GetInstance factories build
 * the helper from in-memory form data or from the local database by form data id. Both routes
 * filter the items through GetQuestions, which folds linked title and text items into the question
 * they point at. The wizard starts with StartForm, and GoNext or GoPrevious then move
 * mCurrentPage, skipping follow-up questions whose trigger answer was not given. Answers live in
 * each item's PostedAnswer until SaveAndExit or Submit posts them, uploads changed photos and
 * reports progress through the UploadProgress callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelleLio.Models.Models;
using BookItCore.AppLocalization;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.Interfaces;
using SharedCore.WebServices;

namespace SharedCore.Helpers
{
    /// <summary>
    /// Implements WebServiceUploadCallbacks so that UploadAnswers can pass this instance to
    /// UploadFormImage and receive byte progress for each photo it sends.
    /// </summary>
    public class FormHelper : WebServiceUploadCallbacks
    {
        /// <summary>
        /// Pairs a queued photo with its slot position in the question's PhotoAnswers, so the image
        /// id returned by the server can be written back to that same slot.
        /// </summary>
        private struct PhotoUploadQueue
        {
            /// <summary>
            /// The photo row being uploaded; its DataBytes are filled from Data before it is
            /// queued.
            /// </summary>
            public APPFormContentPhotos Photo;
            /// <summary>
            /// Position of the photo within its question's PhotoAnswers list, counting unchanged
            /// slots too.
            /// </summary>
            public int PhotoIndex;
        }
        
        /// <summary>
        /// Replaced with the form returned by the server after a successful post or submit, so
        /// CanWrite and status checks afterwards use the server's view.
        /// </summary>
        public APPForm mForm;

        /// <summary>
        /// Only displayable items, in Sequence order; a page number is used directly as an index
        /// into this list.
        /// </summary>
        public List<APPFormContent> mQuestions;

        /// <summary>
        /// Set only by the wizard constructor; it stays null on a summary helper, so wizard methods
        /// must not be called on one.
        /// </summary>
        public FormWizardDelegate mWizardDelegate;

        /// <summary>
        /// Set only by the summary constructor and used only by GetFormSummary.
        /// </summary>
        public FormSummaryDelegate mSummaryDelegate;

        /// <summary>
        /// Index of the page on screen, kept between mFirstSequenceNumber and mLastSequenceNumber
        /// by GoNext and GoPrevious.
        /// </summary>
        public int mCurrentPage;

        /// <summary>
        /// When true, answers, photos and server results are also written to the local database
        /// services.
        /// </summary>
        public bool mUseDatabase;

        /// <summary>
        /// Index of the last item, for example 4 for five items; a null list gives 0 and an empty
        /// list gives -1.
        /// </summary>
        public int mLastSequenceNumber {
            get {
                var temp = 0;
                if (mQuestions != null) {
                    temp = mQuestions.Count - 1;
                }
                return temp;
            }
        }

        /// <summary>
        /// Always 0, the index of the first item; CanGoPrevious compares the page against it.
        /// </summary>
        public int mFirstSequenceNumber {
            get {
                var temp = 0;
                return temp;
            }
        }

        /// <summary>
        /// Sum of the decoded byte lengths of every photo queued in one upload batch;
        /// UploadProgress divides by it to get a fraction.
        /// </summary>
        private long mTotalBytesToStream;

        /// <summary>
        /// Overall upload fraction currently shown; it is only ever raised within a batch.
        /// </summary>
        private double mCurrentUploadProgress;
        /// <summary>
        /// Fraction already counted from earlier files in the batch, used as the base for the
        /// progress of the next file.
        /// </summary>
        private double mCompletedUploadProgress;


        /// <summary>
        /// Builds a summary helper from in-memory form data. Each content entry is wrapped and
        /// filtered by GetQuestions with database lookups turned off, so photo answers are not
        /// loaded, and the helper is always built with mUseDatabase false.
        /// </summary>
        public static async Task<FormHelper> GetInstance (FormSummaryDelegate pDelegate, BIForm pForm, BIFormData pFormData, bool pUseDatabase = false)
        {
            var service = await APPFormService.NewService();
            var form = new APPForm(pForm, pFormData);
            List <APPFormContent> questions;
            var formContent = new List<APPFormContent>(); 
            foreach (var content in pFormData.Content) {
                var question = new APPFormContent(pFormData, content);
                formContent.Add(question);
            }
            
            questions = await GetQuestions(pFormData.Id, formContent, false);
            
            return new FormHelper(pDelegate, form, questions, false);
        }
        
        /// <summary>
        /// Builds a wizard helper from in-memory data with mUseDatabase false. A supplied question
        /// list is used as it is, without going through GetQuestions; otherwise the content is
        /// wrapped and filtered as in the summary variant.
        /// </summary>
        public static async Task<FormHelper> GetInstance (FormWizardDelegate pDelegate, BIForm pForm, BIFormData pFormData, List<APPFormContent> pQuestions = null,
            bool pUseDatabase = false)
        {
            var service = await APPFormService.NewService();
            var form = new APPForm(pForm, pFormData);
            List <APPFormContent> questions;

            if (pQuestions == null) {
                var formContent = new List<APPFormContent>(); 
                foreach (var content in pFormData.Content) {
                    var question = new APPFormContent(pFormData, content);
                    formContent.Add(question);
                }
                questions = await GetQuestions(pFormData.Id, formContent, false);
            }
            else {
                 questions = pQuestions;
            }
            
            return new FormHelper(pDelegate, form, questions, false);
        }

        /// <summary>
        /// Builds a database-backed wizard helper. It loads the form row and its content rows for
        /// the given form data id, and photo answers are loaded from the local photo table.
        /// </summary>
        public static async Task<FormHelper> GetInstance (FormWizardDelegate pDelegate, long pFormDataId, bool pUseDatabase = true)
        {
            var service = await APPFormService.NewService();
            var form = await service.Get(x => x.FormDataId == pFormDataId);
            var questions = await GetQuestions(pFormDataId);
            return new FormHelper(pDelegate, form, questions, true);
        }
        
        /// <summary>
        /// Same database loading as the wizard variant, but it wires the summary delegate.
        /// </summary>
        public static async Task<FormHelper> GetInstance (FormSummaryDelegate pDelegate, long pFormDataId, bool pUseDatabase = true)
        {
            var service = await APPFormService.NewService();
            var form = await service.Get(x => x.FormDataId == pFormDataId);
            var questions = await GetQuestions(pFormDataId);
            return new FormHelper(pDelegate, form, questions, true);
        }

        /// <summary>
        /// Reads the stored content rows for this form data id, ordered by Sequence, and filters
        /// them with database photo loading on.
        /// </summary>
        private static async Task<List<APPFormContent>> GetQuestions(long pFormDataId)
        {
            var service = await APPFormContentService.NewService();
            var items = await service.Get(x => x.FormDataId == pFormDataId, x => x.Sequence, true);
            return await GetQuestions(pFormDataId, items);
        }
        
        /// <summary>
        /// Filters raw items into the displayed list. A Title or Text item with JumpTo set is not
        /// kept: its description becomes SupplementaryTitle or SupplementaryText of the item whose
        /// QuestionId equals JumpTo, which may appear before or after it. Question and
        /// FollowUpQuestion items are kept, along with Title and Text items that have no JumpTo.
        /// For example, [Title JumpTo=7, Question 7] yields only Question 7, carrying the title as
        /// its SupplementaryTitle.
        /// </summary>
        private static async Task<List<APPFormContent>> GetQuestions(long pFormDataId, List<APPFormContent> contents, bool pUseDatabase = true)
        {
            var allQuestions = new List<APPFormContent>();
            
            for (var i = 0; i < contents.Count; i++) {
                var item = contents[i];
                if (item.QuestionTypeEnum == FormQuestionType.Title)
                {
                    if (item.JumpTo != null)
                    {
                        var parentQuestionIndex = contents.FindIndex(x => x.QuestionId == item.JumpTo);
                        // FindIndex returns -1 when no QuestionId matches, so a dangling JumpTo
                        // attaches nothing, and the item is dropped anyway.
                        if (parentQuestionIndex >= 0 && parentQuestionIndex < contents.Count) {
                            contents[parentQuestionIndex].SupplementaryTitle = item.QuestionDescription;
                        }
                    }
                    else {
                        allQuestions.Add(item);
                    }
                }
                
                if (item.QuestionTypeEnum == FormQuestionType.Text)
                {
                    if (item.JumpTo != null) {
                        var parentQuestionIndex = contents.FindIndex(x => x.QuestionId == item.JumpTo);
                        // A second Text item pointing at the same question overwrites the earlier
                        // SupplementaryText, and the same holds for titles.
                        if (parentQuestionIndex >= 0 && parentQuestionIndex < contents.Count) {
                            contents[parentQuestionIndex].SupplementaryText = item.QuestionDescription;
                        }
                    }
                    else {
                        allQuestions.Add(item);
                    }
                }
                
                // On the database route, stored photos are loaded for photo questions.
                // PostedAnswer gets their Data in Index order, and the full rows are kept in
                // PhotoAnswers so later edits can be tracked slot by slot.
                if (item.AnswerTypeEnum == FormAnswerType.PhotoUpload && pUseDatabase) {
                    var service = await APPFormContentPhotosService.NewService ();
                    var photos = await service.Get(x => x.FormDataId == pFormDataId && x.QuestionId == item.QuestionId, x=>x.Index, true);
                    // With no stored photos, PostedAnswer and PhotoAnswers keep whatever the
                    // content row already had.
                    if (photos.Count > 0) {
                        item.PostedAnswer = photos.OrderBy(x=>x.Index).Select(x => x.Data).ToList();
                        item.PhotoAnswers = photos;
                    }
                }
                
                if (item.QuestionTypeEnum == FormQuestionType.Question) {
                    allQuestions.Add(item);
                }
                if (item.QuestionTypeEnum == FormQuestionType.FollowUpQuestion) {
                    allQuestions.Add(item);
                }
            }

            return allQuestions;
        }

        /// <summary>
        /// Wizard constructor; it does not set mCurrentPage, which StartForm sets.
        /// </summary>
        public FormHelper(FormWizardDelegate pDelegate, APPForm pForm, List<APPFormContent> pQuestions, bool pUseDatabase = true)
        {
            mForm = pForm;
            mWizardDelegate = pDelegate;
            mQuestions = pQuestions;
            mUseDatabase = pUseDatabase;
        }
        
        public FormHelper(FormSummaryDelegate pDelegate, APPForm pForm, List<APPFormContent> pQuestions, bool pUseDatabase = true)
        {
            mForm = pForm;
            mSummaryDelegate = pDelegate;
            mQuestions = pQuestions;
            mUseDatabase = pUseDatabase;
        }

        /// <summary>
        /// Sends every item to the summary delegate in list order. The edit button state is sent
        /// first. Follow-up questions are shown only when the wizard would also show them, using
        /// the same parent and grandparent test as GoNext.
        /// </summary>
        public void GetFormSummary()
        {
            mSummaryDelegate.ToggleEditButton(CanEditForm());
            foreach(var question in mQuestions) {
                if (question.QuestionTypeEnum == FormQuestionType.Title)
                {
                    mSummaryDelegate.AddSummaryTitle (question.QuestionDescription);
                }
                
                if (question.QuestionTypeEnum == FormQuestionType.Text) {
                    if (!string.IsNullOrEmpty(question.SupplementaryTitle))
                    {
                        mSummaryDelegate.AddSummaryTitle (question.SupplementaryTitle);
                    }
                    mSummaryDelegate.AddSummaryText (question.QuestionDescription);
                }
                
                if (question.QuestionTypeEnum ==  FormQuestionType.Question || question.QuestionTypeEnum == FormQuestionType.FollowUpQuestion) {
                    string questionTitle = question.QuestionDescription;
                    // Numbered questions get a prefix, and their options are appended only when
                    // there is more than one. For example, number 3, "Colour?" with options [Red,
                    // Blue] becomes "3) Colour? (Red, Blue)". Unnumbered questions show the bare
                    // description.
                    if (question.QuestionNumber != null && question.QuestionNumber > 0) {
                        questionTitle = question.QuestionNumber + ") " + question.QuestionDescription;
                        if (question.AnswerOptions.Count > 1)
                        {
                            questionTitle = questionTitle + " (" + string.Join(", ", question.AnswerOptions) + ")";
                        }
                    }
                    
                    // Multiple answers are shown comma-separated; for a photo question this string
                    // is built but not used, since photos go through AddSummaryAnswerPhotos.
                    var answer = string.Join(", ", question.PostedAnswer);
                    
                    if (question.QuestionTypeEnum == FormQuestionType.FollowUpQuestion) {
                        // The parent is the first item whose JumpTo names this follow-up, meaning
                        // the item that leads to it.
                        var parentQuestion = mQuestions
                            .Where(x => x.JumpTo == question.QuestionId)
                            .FirstOrDefault();

                        if (parentQuestion != null)
                        {
                            // A parent that is itself a follow-up with no JumpOnAnswer cannot
                            // decide visibility, so the grandparent's answer decides instead.
                            // Chains deeper than two levels are not followed.
                            if (parentQuestion.QuestionTypeEnum == FormQuestionType.FollowUpQuestion && string.IsNullOrEmpty(parentQuestion.JumpOnAnswer)) {
                                var grandParent = mQuestions.Where(x => parentQuestion.QuestionId == x.JumpTo).FirstOrDefault();
                                if (grandParent != null && grandParent.PostedAnswer.Count > 0 && grandParent.PostedAnswer.IndexOf(grandParent.JumpOnAnswer) != -1) {
                                    if (!string.IsNullOrEmpty(question.SupplementaryTitle)) {
                                        mSummaryDelegate.AddSummaryTitle(question.SupplementaryTitle);
                                    }
                    
                                    if (!string.IsNullOrEmpty(question.SupplementaryText)) {
                                        mSummaryDelegate.AddSummaryText(question.SupplementaryText);
                                    }
                    
                                    mSummaryDelegate.AddSummaryQuestion(questionTitle, question.IsRequired);
                                    mSummaryDelegate.AddSummaryAnswer(answer);
                                }
                                
                            }
                            else if (parentQuestion.PostedAnswer.Count > 0 && parentQuestion.PostedAnswer.IndexOf(parentQuestion.JumpOnAnswer) != -1) {
                                if (!string.IsNullOrEmpty(question.SupplementaryTitle)) {
                                    mSummaryDelegate.AddSummaryTitle(question.SupplementaryTitle);
                                }
                    
                                if (!string.IsNullOrEmpty(question.SupplementaryText)) {
                                    mSummaryDelegate.AddSummaryText(question.SupplementaryText);
                                }
                    
                                mSummaryDelegate.AddSummaryQuestion(questionTitle, question.IsRequired);
                                mSummaryDelegate.AddSummaryAnswer(answer);
                            }
                        }
                    
                        
                    }
                    else {
                        
                        // Non-follow-up questions are always listed, even when unanswered.
                        if (!string.IsNullOrEmpty(question.SupplementaryTitle)) {
                            mSummaryDelegate.AddSummaryTitle(question.SupplementaryTitle);
                        }
                    
                        if (!string.IsNullOrEmpty(question.SupplementaryText)) {
                            mSummaryDelegate.AddSummaryText(question.SupplementaryText);
                        }
                    
                        mSummaryDelegate.AddSummaryQuestion(questionTitle, question.IsRequired);
                        // Photo questions get placeholders only: NumberOfPhotos empty strings, for
                        // example three gives ["", "", ""], plus the question id. A null
                        // NumberOfPhotos makes the lifted comparison false, so the list is empty.
                        if (question.AnswerTypeEnum == FormAnswerType.PhotoUpload) {
                            
                            var photos = new List<string>();
                            for (var p = 0; p < question.NumberOfPhotos; p++) {
                                photos.Add("");
                            }
                            
                            mSummaryDelegate.AddSummaryAnswerPhotos(question.QuestionId, photos);
                        }
                        else {
                            mSummaryDelegate.AddSummaryAnswer(answer);
                        }

                    }
                    
                    
                }
            }
        }
        
        /// <summary>
        /// Always opens on index 0 without the follow-up visibility test. An empty mQuestions makes
        /// GetQuestion throw an ArgumentOutOfRangeException.
        /// </summary>
        public void StartForm()
        {
            mCurrentPage = 0;
            var question = GetQuestion(mCurrentPage);
            GenerateDelegateScreen(question);
        }
        
        /// <summary>
        /// Redraws one page. The button states come from mCurrentPage, so callers must update the
        /// page index before calling. CurrentFormQuestionId is recorded so that the next
        /// SaveLocalAnswer stores the delegate's CurrentPageAnswer against this question.
        /// </summary>
        public void GenerateDelegateScreen(APPFormContent pItem)
        {
            mWizardDelegate.ClearScreen();
            mWizardDelegate.ToggleSubmitButton(CanSubmit());
            mWizardDelegate.TogglePreviousButton(CanGoPrevious());
            mWizardDelegate.ToggleNextButton(CanGoNext());
            mWizardDelegate.CurrentFormQuestionId = pItem.QuestionId;
            if (pItem.QuestionTypeEnum == FormQuestionType.Title)
            {
                mWizardDelegate.AddItem_Title (pItem.QuestionDescription);
            }
            else if (pItem.QuestionTypeEnum == FormQuestionType.Text) {
                // A Text item's own SupplementaryText is not shown here, only its optional title
                // and description.
                if (!string.IsNullOrEmpty(pItem.SupplementaryTitle))
                {
                    mWizardDelegate.AddItem_Title (pItem.SupplementaryTitle);
                }
                mWizardDelegate.AddItem_Text (pItem.QuestionDescription);
            }
            else if (pItem.QuestionTypeEnum ==  FormQuestionType.Question || pItem.QuestionTypeEnum == FormQuestionType.FollowUpQuestion) {
                if (!string.IsNullOrEmpty(pItem.SupplementaryTitle))
                {
                    mWizardDelegate.AddItem_Title (pItem.SupplementaryTitle);
                }
                if (!string.IsNullOrEmpty(pItem.SupplementaryText))
                {
                    mWizardDelegate.AddItem_Text (pItem.SupplementaryText);
                }
                // Unlike the summary, the wizard title never lists the answer options, because
                // selection controls display them.
                string questionTitle = pItem.QuestionDescription;
                if (pItem.QuestionNumber != null && pItem.QuestionNumber > 0) {
                    questionTitle = pItem.QuestionNumber + ") " + pItem.QuestionDescription;
                }
                
                if (pItem.AnswerTypeEnum == FormAnswerType.Text) {
                    mWizardDelegate.AddQuestionItem_Text(questionTitle, pItem.IsRequired, pItem.PostedAnswer);
                }
                else if (pItem.AnswerTypeEnum == FormAnswerType.MultiSelect) {
                    mWizardDelegate.AddQuestionItem_MultiSelect (questionTitle, pItem.AnswerOptions, pItem.IsRequired, pItem.PostedAnswer);
                }
                else if (pItem.AnswerTypeEnum == FormAnswerType.MultiSelectWithOther) {
                    mWizardDelegate.AddQuestionItem_MultiSelectOther (questionTitle, pItem.AnswerOptions, pItem.IsRequired, pItem.PostedAnswer);
                }
                else if (pItem.AnswerTypeEnum == FormAnswerType.SingleSelect) {
                    mWizardDelegate.AddQuestionItem_SingleSelect (questionTitle, pItem.AnswerOptions, pItem.IsRequired, pItem.PostedAnswer);
                }
                else if (pItem.AnswerTypeEnum == FormAnswerType.SingleSelectWithOther) {
                    mWizardDelegate.AddQuestionItem_SingleSelectOther (questionTitle, pItem.AnswerOptions, pItem.IsRequired, pItem.PostedAnswer);
                }
                else if (pItem.AnswerTypeEnum == FormAnswerType.Date) {
                    mWizardDelegate.AddQuestionItem_DatePicker (questionTitle, pItem.IsRequired, pItem.PostedAnswer);
                }
                else if (pItem.AnswerTypeEnum == FormAnswerType.PhotoUpload)
                {
                    // A missing photo count falls back to a single photo slot.
                    var numberOfPhotos = pItem.NumberOfPhotos != null ? (long) pItem.NumberOfPhotos : 1;
                    mWizardDelegate.AddQuestionItem_PhotoUploader (questionTitle, pItem.IsRequired, numberOfPhotos);
                }
            }

           
        }

        /// <summary>
        /// Editing is refused if the form is not writable, if it has expired, or if it is complete
        /// and edits after submit are not allowed. The first failing check decides the result.
        /// </summary>
        public bool CanEditForm()
        {
            bool returnVal = true;
            if (!mForm.CanWrite)
            {
                returnVal = false;
            } else if (mForm.StatusEnum == FormStatus.Expired) {
                returnVal = false;
            } else if (mForm.StatusEnum == FormStatus.Complete && !mForm.CanEditAfterSubmit) {
                returnVal = false;
            }

            return returnVal;
        }

        /// <summary>
        /// Only the index is compared, so the button is disabled on page 0 even though GoPrevious
        /// would simply stay there.
        /// </summary>
        public bool CanGoPrevious ()
        {
            bool returnVal = true;
            if (mCurrentPage == mFirstSequenceNumber) {
                returnVal = false;
            }
            return returnVal;
        }

        /// <summary>
        /// Looks only at the index, not at whether any later item is a visible follow-up.
        /// </summary>
        public bool CanGoNext ()
        {
            bool returnVal = true;
            if (mCurrentPage == mLastSequenceNumber) {
                returnVal = false;
            }
            return returnVal;
        }

        /// <summary>
        /// Returns true only when the form is writable and nothing required and visible is
        /// unanswered. An empty set of required questions passes, because All over no items is
        /// true.
        /// </summary>
        public bool CanSubmit ()
        {
            bool returnVal = false;
            
            // First check if any required questions are not complete
            var requiredQuestionsMissingAnswers = mQuestions.Where (x => x.QuestionTypeEnum == FormQuestionType.Question && x.IsRequired).All (x => x.PostedAnswer.Count > 0);

            // Get all follow up questions now (all items that are a follow up question and isrequired)
            var followUpQuestions = mQuestions.Where (x => x.QuestionTypeEnum == FormQuestionType.FollowUpQuestion && x.IsRequired).ToList ();

            // True until a required follow-up is found that is visible and empty. Here visibility
            // uses only the direct parent's JumpOnAnswer, not the grandparent rule used for
            // navigation.
            var isVisibleQuestionRequiredButMissingAnswer = true;
            // Any exception in the loop is swallowed, and the flag keeps the value it had reached,
            // so the decision rests on the items checked so far.
            try {
                if (followUpQuestions.Count > 0) {
                    foreach (var question in followUpQuestions) {
                        var parentQuestion = mQuestions
                        .Where(x => x.JumpTo == question.QuestionId)
                        .FirstOrDefault();
                        // For example, a parent with JumpOnAnswer "Yes", answered ["Yes"], and a
                        // required follow-up with no answer makes the form unsubmittable.
                        if (parentQuestion != null && parentQuestion.PostedAnswer.Count > 0 && parentQuestion.PostedAnswer.IndexOf(parentQuestion.JumpOnAnswer) != -1) {
                            if (question.PostedAnswer.Count == 0) {
                                isVisibleQuestionRequiredButMissingAnswer = false;
                                break;
                            }
                        }
                    }
                }
            } catch (Exception e) {}

            
            
            if (requiredQuestionsMissingAnswers && isVisibleQuestionRequiredButMissingAnswer && mForm.CanWrite)
            {
                returnVal = true;
            }

            return returnVal;
        }

        /// <summary>
        /// Saves the current page first, because the visibility of the following follow-ups depends
        /// on that answer. For example, answering "No" to a question that jumps to page 3 on "Yes"
        /// makes the loop skip page 3 and draw page 4.
        /// </summary>
        public async Task GoNext ()
        {
            if (mForm.CanWrite) {
                await SaveLocalAnswer (mWizardDelegate.CurrentFormQuestionId, mWizardDelegate.CurrentPageAnswer);
            }
            
            // Each pass either draws a page and breaks, or skips a hidden follow-up. If every
            // remaining item is hidden, the loop stops at the last index without drawing.
            while (mCurrentPage != mLastSequenceNumber) {
                mCurrentPage++;
                var nextQuestion = GetQuestion(mCurrentPage);

                if (nextQuestion.QuestionTypeEnum == FormQuestionType.FollowUpQuestion)
                {
                    bool shouldShowFollowUp = false;
                    
                    var parentQuestion = mQuestions
                        .Where(x => nextQuestion.QuestionId == x.JumpTo)
                        .FirstOrDefault();
                    if (parentQuestion != null)
                    {
                        if (parentQuestion.QuestionTypeEnum == FormQuestionType.FollowUpQuestion && string.IsNullOrEmpty(parentQuestion.JumpOnAnswer)) {
                            var grandParent = mQuestions.Where(x => parentQuestion.QuestionId == x.JumpTo).FirstOrDefault();
                            if (grandParent != null && grandParent.PostedAnswer.Count > 0 && grandParent.PostedAnswer.IndexOf(grandParent.JumpOnAnswer) != -1) {
                                shouldShowFollowUp = true;
                                GenerateDelegateScreen(nextQuestion);
                            }
                                
                        }
                        else if (parentQuestion.PostedAnswer.Count > 0 && parentQuestion.PostedAnswer.IndexOf(parentQuestion.JumpOnAnswer) != -1) {
                            shouldShowFollowUp = true;
                            GenerateDelegateScreen(nextQuestion);
                        }
                    }
                    
                    

                    if (shouldShowFollowUp)
                    {
                        break;
                    }
                }
                else
                {
                    // Any item that is not a follow-up, including titles and text, is always
                    // shown.
                    GenerateDelegateScreen(nextQuestion);
                    break;
                }
            }
        }

        /// <summary>
        /// Updates the in-memory answer as the user edits, without persisting it, then refreshes
        /// the submit button. Photo slots are compared by position. For example, stored [a, b] with
        /// new [a, c, d] marks slot 1 changed with data c and appends d as a new changed slot with
        /// AnswerId 0. Stored slots beyond the new count are left as they are.
        /// </summary>
        public void AnswerChanged (long pQuestionId, List<string> pAnswer)
        {
            var answeredQuestionIndex = mQuestions.FindIndex(x => x.QuestionId == pQuestionId);
            // An unknown question id changes nothing, and the submit button is not refreshed.
            if (answeredQuestionIndex >= 0 && answeredQuestionIndex < mQuestions.Count) {
                mQuestions[answeredQuestionIndex].PostedAnswer = pAnswer;

                if (mQuestions[answeredQuestionIndex].AnswerTypeEnum == FormAnswerType.PhotoUpload)
                {
                    if (mQuestions[answeredQuestionIndex].PhotoAnswers == null) {
                        mQuestions[answeredQuestionIndex].PhotoAnswers = new List<APPFormContentPhotos>();
                    }

                    for (int i = 0; i < pAnswer.Count; i++) {
                        if (mQuestions[answeredQuestionIndex].PhotoAnswers.Count > i) {
                            if (mQuestions[answeredQuestionIndex].PhotoAnswers[i].Data != pAnswer[i]) {
                                mQuestions[answeredQuestionIndex].PhotoAnswers[i].HasChanged = true;
                                mQuestions[answeredQuestionIndex].PhotoAnswers[i].Data = pAnswer[i];
                            }
                        }
                        else {
                            var photoAnswer = new APPFormContentPhotos();
                            photoAnswer.AnswerId = 0;
                            photoAnswer.Data = pAnswer[i];
                            photoAnswer.FormDataId = mQuestions[answeredQuestionIndex].FormDataId;
                            photoAnswer.HasChanged = true;
                            photoAnswer.QuestionId = mQuestions[answeredQuestionIndex].QuestionId;
                            mQuestions[answeredQuestionIndex].PhotoAnswers.Add(photoAnswer);
                        }
                    }
                }


                mWizardDelegate.ToggleSubmitButton(CanSubmit());
            }
        }

        /// <summary>
        /// Mirror of GoNext that walks toward index 0, using the same follow-up visibility rules.
        /// It saves first so that going back does not lose the answer on screen.
        /// </summary>
        public async Task GoPrevious()
        {

            if (mForm.CanWrite) {
                await SaveLocalAnswer (mWizardDelegate.CurrentFormQuestionId, mWizardDelegate.CurrentPageAnswer);
            }
            
            // If every earlier item is a hidden follow-up, the loop ends at 0 without drawing a
            // page.
            while (mCurrentPage != 0) {
                mCurrentPage -= 1;
                var prevQuestion = GetQuestion(mCurrentPage);
                if (prevQuestion.QuestionTypeEnum == FormQuestionType.FollowUpQuestion) {
                    bool shouldShowFollowUp = false;;
                    
                    var parentQuestion = mQuestions
                        .Where(x => prevQuestion.QuestionId == x.JumpTo)
                        .FirstOrDefault();
                    if (parentQuestion != null)
                    {
                        if (parentQuestion.QuestionTypeEnum == FormQuestionType.FollowUpQuestion && string.IsNullOrEmpty(parentQuestion.JumpOnAnswer)) {
                            var grandParent = mQuestions.Where(x => parentQuestion.QuestionId == x.JumpTo).FirstOrDefault();
                            if (grandParent != null && grandParent.PostedAnswer.Count > 0 && grandParent.PostedAnswer.IndexOf(grandParent.JumpOnAnswer) != -1) {
                                shouldShowFollowUp = true;
                                GenerateDelegateScreen(prevQuestion);
                            }
                            
                        }
                        else if (parentQuestion.PostedAnswer.Count > 0 && parentQuestion.PostedAnswer.IndexOf(parentQuestion.JumpOnAnswer) != -1) {
                            shouldShowFollowUp = true;
                            GenerateDelegateScreen(prevQuestion);
                        }

                    }

                    if (shouldShowFollowUp)
                    {
                        break;
                    }
                }
                else {
                    GenerateDelegateScreen(prevQuestion);
                    break;
                }
            }
        }

        /// <summary>
        /// A writable form is saved, posted and has its photos uploaded, and the wizard exits only
        /// from the success callback; on failure, pErrorCallBack is called and the wizard stays
        /// open. A read-only form exits at once without saving.
        /// </summary>
        public async Task SaveAndExit (LocalAuth pAuth, long pCustId, Action<string> pErrorCallBack)
        {
            if (mForm.CanWrite) {
                await SaveLocalAnswer(mWizardDelegate.CurrentFormQuestionId, mWizardDelegate.CurrentPageAnswer);
                await UploadAnswers(pAuth, pCustId, () => {
                    mWizardDelegate.ExitWizard();
                }, pErrorCallBack);
            }
            else {
                mWizardDelegate.ExitWizard();
            }

        }

        /// <summary>
        /// PostAnswers calls its success callback, which starts the photo lambda and stores its
        /// task. That task is then awaited here, so a failed photo upload or decode is reported as
        /// a connection error. If posting fails, the callback never runs, the task stays null and
        /// pSuccessCallback is never invoked.
        /// </summary>
        private async Task UploadAnswers(LocalAuth pAuth, long pCustId, Action pSuccessCallback, Action<string> pErrorCallBack)
        {
            Task photoUploadTask = null;
            // The lambda runs synchronously up to its first await inside the callback; the rest
            // continues on the returned task.
            await PostAnswers(pAuth, pCustId, () => photoUploadTask = ((Func<Task>) (async () =>
                {
                    var photoAnswerQuestions = mQuestions.Where(x => x.AnswerTypeEnum == FormAnswerType.PhotoUpload)
                        .ToList();
                    if (photoAnswerQuestions.Count > 0) {
                        // successfully uploaded answers - start upload of photos if any are available and changed locally
                        var handler = new WebHandler();
                        // Progress state is reset for each batch so that fractions from an earlier
                        // upload do not carry over.
                        mTotalBytesToStream = 0;
                        mCurrentUploadProgress = 0;
                        mCompletedUploadProgress = 0;
                        var filesToUpload = new List<PhotoUploadQueue>();
                        foreach (var question in mQuestions.Where(x => x.AnswerTypeEnum == FormAnswerType.PhotoUpload)
                            .ToList()) {
                            if (question.PhotoAnswers != null) {
                                int index = 0;
                                // Index counts every slot, so PhotoIndex matches the slot
                                // position. For example, [unchanged, changed] queues the second
                                // photo with PhotoIndex 1.
                                foreach (var photo in question.PhotoAnswers) {
                                    if (photo.HasChanged && !string.IsNullOrEmpty(photo.Data)) {
                                        // Invalid base64 throws a FormatException here, which ends
                                        // the lambda and is reported through the catch below.
                                        var photoData = Convert.FromBase64String(photo.Data);
                                        if (photoData != null) {
                                            // The question's AnswerId has just been refreshed from
                                            // the post response, so the photo is attached to the
                                            // server-side answer.
                                            photo.AnswerId = question.AnswerId;
                                            photo.DataBytes = photoData;
                                            filesToUpload.Add(new PhotoUploadQueue() {Photo = photo, PhotoIndex = index});
                                            mTotalBytesToStream += photoData.Length;
                                        }

                                    }

                                    index++;
                                }
                            }
                        }

                        mWizardDelegate.BeginUploadProgress();
                        int uploadSuccessCount = 0;
                        int actualUploadAttempt = 0;
                        // Photos are uploaded one at a time in queue order. A failed or null
                        // result is not retried and does not stop the remaining uploads or the
                        // final success callback.
                        foreach (var photo in filesToUpload) {
                            actualUploadAttempt += 1;
                            if (!string.IsNullOrEmpty(photo.Photo.Data)) {
                                if (photo.Photo.DataBytes == null) {
                                    photo.Photo.DataBytes = Convert.FromBase64String(photo.Photo.Data);
                                }

                                if (photo.Photo.DataBytes != null) {
                                    // The file name includes the question id and the current tick
                                    // count, so successive uploads get distinct names.
                                    var fileName = "Lannenix_Form_" + photo.Photo.QuestionId.ToString() + "_" + string.Format("{0}.jpeg", DateTime.Now.Ticks);
                                    var contentType = "image/jpeg";
                                    var ret = await handler.UploadFormImage(pAuth, this, fileName, contentType, photo.Photo.DataBytes, photo.Photo.AnswerId, photo.Photo.PhotoId);
                                    if (ret != null && ret.Success) {
                                        uploadSuccessCount += 1;
                                        if (ret.Images != null && ret.Images.Count > 0) {
                                            // The question is found again by AnswerId, and the
                                            // slot is checked to still exist before the returned
                                            // image id is written to it.
                                            var index = mQuestions.FindIndex(x => x.AnswerId == photo.Photo.AnswerId);
                                            if (index >= 0 && index < mQuestions.Count && mQuestions[index].PhotoAnswers.Count > photo.PhotoIndex) {
                                                // Only the first returned image is used; its id is
                                                // stored on both the queued photo and the question's
                                                // slot.
                                                photo.Photo.PhotoId = ret.Images[0].ImageId;
                                                mQuestions[index].PhotoAnswers[photo.PhotoIndex].PhotoId = ret.Images[0].ImageId;
                                                // On the database route, the server's image record
                                                // is saved locally together with the form ids and
                                                // the base64 data.
                                                if (mUseDatabase && mQuestions[index].AnswerTypeEnum == FormAnswerType.PhotoUpload) {
                                                    var service = await APPFormContentPhotosService.NewService ();
                                                    var img = ret.Images[0];
                                                    img.FormId = mForm.FormId;
                                                    img.FormDataId = mForm.FormDataId;
                                                    img.Photo = photo.Photo.Data;
                                                    await service.UpdatePhotoFromServer(img, mQuestions[index].QuestionId, photo.PhotoIndex);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        mWizardDelegate.HideUploadProgress();
                    }

                    // Runs whether or not there were any photo questions; in SaveAndExit it exits
                    // the wizard, and in Submit it starts the submit call.
                    pSuccessCallback.Invoke();
                }))(), pErrorCallBack);
            if (photoUploadTask != null) {
                try {
                    await photoUploadTask;
                }
                catch (Exception) {
                    mWizardDelegate.HideUploadProgress();
                    pErrorCallBack.Invoke(Labels.common_connectionError);
                }
            }
        }

        /// <summary>
        /// Sends every answer as a draft (Submit is false in CreatePostRequest). A null response
        /// reports a connection error, and an unsuccessful one reports the server's message. On
        /// success the form is replaced from the first returned FormData, and AnswerIds are copied
        /// to the matching questions by QuestionId.
        /// </summary>
        private async Task PostAnswers (LocalAuth pAuth, long pCustId, Action pSuccessCallback,  Action<string> pErrorCallBack)
        {
            WebHandler handler = new WebHandler();
            BIFormReturn returnedForm = await handler.PostFormAnswers(pAuth, CreatePostRequest(pCustId));
            if (returnedForm != null) {
                if (returnedForm.Success) {
                    // Success from service, now pass back to ui
                    
                    try {
                        if (returnedForm.Form != null && returnedForm.Form.FormData != null) {
                            if (returnedForm.Form.FormData.Count > 0) {
                                mForm = new APPForm(returnedForm.Form, returnedForm.Form.FormData[0]);

                                foreach (var formDataContent in returnedForm.Form.FormData[0].Content)
                                {
                                    // Returned entries whose QuestionId is not in mQuestions are
                                    // ignored.
                                    var index = mQuestions.FindIndex(x => x.QuestionId == formDataContent.QuestionId);
                                    if (index >= 0 && index < mQuestions.Count)
                                    {
                                        mQuestions[index].AnswerId = formDataContent.AnswerId;
                                    }
                                }
                            }

                            if (mUseDatabase) {
                                var service = new APPFormService();
                                await service.UpdateUserForms(returnedForm.Form, pCustId, true);
                            }

                        }
                    }
                    catch (Exception e){}
                    pSuccessCallback.Invoke();;
                }
                else {
                    pErrorCallBack.Invoke(returnedForm.Message);
                }
            }
            else {
                pErrorCallBack.Invoke(Labels.common_connectionError);
            }
        }

        /// <summary>
        /// Saves the current page without checking CanWrite, then runs the full post and photo
        /// upload; only in its success callback is SubmitForm called. A post failure reports
        /// through pErrorCallBack, and the submit request is never sent.
        /// </summary>
        public async Task Submit (LocalAuth pAuth, long pCustId, Action pSuccessCallback, Action<string> pErrorCallBack)
        {
            await SaveLocalAnswer (mWizardDelegate.CurrentFormQuestionId, mWizardDelegate.CurrentPageAnswer);
            
            Task submitTask = null;
            // The submit lambda's task is stored and awaited below, after UploadAnswers returns;
            // its exceptions become a connection error.
            await UploadAnswers(pAuth, pCustId, () => submitTask = ((Func<Task>) (async () => {
                WebHandler handler = new WebHandler();
                BIFormReturn returnedForm = await handler.SubmitForm(pAuth, mForm.FormDataId);
                if (returnedForm != null) {
                    if (returnedForm.Success) {
                        // Success from service, now pass back to ui
                    
                        if (returnedForm.Form != null && returnedForm.Form.FormData != null) {
                            if (returnedForm.Form.FormData.Count > 0) {
                                // Like PostAnswers, it refreshes mForm and the AnswerIds from the
                                // response; here an exception in this block is not caught locally
                                // but reaches the catch around submitTask.
                                mForm = new APPForm(returnedForm.Form, returnedForm.Form.FormData[0]);

                                foreach (var formDataContent in returnedForm.Form.FormData[0].Content)
                                {
                                    var index = mQuestions.FindIndex(x => x.QuestionId == formDataContent.QuestionId);
                                    if (index >= 0 && index < mQuestions.Count)
                                    {
                                        mQuestions[index].AnswerId = formDataContent.AnswerId;
                                    }
                                }
                            }

                            if (mUseDatabase) {
                                var service = new APPFormService();
                                await service.UpdateUserForms(returnedForm.Form, pCustId, false);
                            }

                        }
                        // pSuccessCallback is invoked only after the server accepts the submit,
                        // never after the draft post alone.
                        pSuccessCallback.Invoke();;
                    }
                    else {
                        pErrorCallBack.Invoke(returnedForm.Message);
                    }
                }
                else {
                    pErrorCallBack.Invoke(Labels.common_connectionError);
                }
            }))(), pErrorCallBack);
            if (submitTask != null) {
                try {
                    await submitTask;
                }
                catch (Exception) {
                    pErrorCallBack.Invoke(Labels.common_connectionError);
                }
            }
        }

        /// <summary>
        /// Stores a page answer in memory with the same slot-by-slot photo tracking as
        /// AnswerChanged. On the database route it also writes to the local database: photo answers
        /// go to the photo table, and other answers replace the content row. An unknown question id
        /// does nothing.
        /// </summary>
        private async Task SaveLocalAnswer (long pQuestionId, List<string> pAnswer)
        {
            var answeredQuestionIndex = mQuestions.FindIndex(x => x.QuestionId == pQuestionId);
            if (answeredQuestionIndex >= 0 && answeredQuestionIndex < mQuestions.Count) {
                mQuestions[answeredQuestionIndex].PostedAnswer = pAnswer;

                if (mQuestions[answeredQuestionIndex].AnswerTypeEnum == FormAnswerType.PhotoUpload) {
                    if (mQuestions[answeredQuestionIndex].PhotoAnswers == null) {
                        mQuestions[answeredQuestionIndex].PhotoAnswers = new List<APPFormContentPhotos>();
                    }

                    for (int i = 0; i < pAnswer.Count; i++) {
                        if (mQuestions[answeredQuestionIndex].PhotoAnswers.Count > i) {
                            if (mQuestions[answeredQuestionIndex].PhotoAnswers[i].Data != pAnswer[i]) {
                                mQuestions[answeredQuestionIndex].PhotoAnswers[i].HasChanged = true;
                                mQuestions[answeredQuestionIndex].PhotoAnswers[i].Data = pAnswer[i];
                            }
                        }
                        else {
                            var photoAnswer = new APPFormContentPhotos();
                            photoAnswer.AnswerId = 0;
                            photoAnswer.Data = pAnswer[i];
                            photoAnswer.FormDataId = mQuestions[answeredQuestionIndex].FormDataId;
                            photoAnswer.HasChanged = true;
                            photoAnswer.QuestionId = mQuestions[answeredQuestionIndex].QuestionId;
                            mQuestions[answeredQuestionIndex].PhotoAnswers.Add(photoAnswer);
                        }
                    }
                }

                if (mUseDatabase) {
                    if (mQuestions[answeredQuestionIndex].AnswerTypeEnum == FormAnswerType.PhotoUpload)
                    {
                        var answerService = await APPFormContentPhotosService.NewService();
                        // The whole answer list is passed along with the question's current
                        // AnswerId, which is 0 or unchanged until a post refreshes it.
                        await answerService.UpdatePhotosForQuestion(mForm.FormDataId, pQuestionId, mQuestions[answeredQuestionIndex].AnswerId, pAnswer);
                    }
                    else {
                        var answerService = await APPFormContentService.NewService();
                        await answerService.InsertOrReplace(mQuestions[answeredQuestionIndex]);                        
                    }
                }
            }
        }


        /// <summary>
        /// No bounds check; callers keep the index between 0 and mLastSequenceNumber.
        /// </summary>
        private APPFormContent GetQuestion (int pIndex)
        {
            return mQuestions[pIndex];
        }

        /// <summary>
        /// Builds a draft request holding one BIFormData that lists every item in mQuestions by
        /// QuestionId and AnswerId. Photo questions send no PostedAnswer, because their images are
        /// uploaded separately by UploadAnswers.
        /// </summary>
        public TelleLio.Models.RequestModels.Impl.SubmitCustomerFormRequest CreatePostRequest (long pForCustomerId)
        {
            var requestItem = new TelleLio.Models.RequestModels.Impl.SubmitCustomerFormRequest();
            requestItem.FormDataId = mForm.FormDataId;
            requestItem.CustomerId = pForCustomerId;
            requestItem.Submit = false;
            requestItem.Form = new BIForm();
            requestItem.Form.FormId = mForm.FormId;
            requestItem.Form.FormData = new List<BIFormData>();
            var biFormData = new BIFormData();
            biFormData.Id = mForm.FormDataId;
            biFormData.Content = new List<BIFormContent>();
            // Iterates over a copy of the list taken with ToList, which the loop reads from.
            foreach (var item in mQuestions.ToList()) {
                var content = new BIFormContent();
                content.QuestionId = item.QuestionId;
                content.AnswerId = item.AnswerId;
                if (item.AnswerTypeEnum != FormAnswerType.PhotoUpload) {
                    content.PostedAnswer = item.PostedAnswer;
                }
                biFormData.Content.Add(content);
            }

            requestItem.Form.FormData.Add(biFormData);

            return requestItem;
        }

        /// <summary>
        /// Explicit interface implementation, reached only through the callback reference given to
        /// UploadFormImage. For example, with 1000 total bytes, completed 0.4 and 300 bytes
        /// reported, the fraction is 0.3 + 0.4 = 0.7; if that exceeds the current 0.5, the display
        /// rises to 0.7.
        /// </summary>
        void WebServiceUploadCallbacks.UploadProgress (long bytesUploaded, long totalBytes)
        {
            // Because we are uploading multiple files eah with its own progress, not to mention extra json data
            // we need to know how much completed, and the next amount is how much % to add to progress

            var tempBytesUploaded = bytesUploaded / (mTotalBytesToStream * 1.0);
            tempBytesUploaded = tempBytesUploaded + mCompletedUploadProgress;
            // A value that does not exceed the current progress, such as a restarted count for the
            // next file, instead fixes the current progress as the completed base for later
            // reports.
            if (tempBytesUploaded > mCurrentUploadProgress) {
                mCurrentUploadProgress += tempBytesUploaded - mCurrentUploadProgress;
            }
            else {
                mCompletedUploadProgress = mCurrentUploadProgress;
            }
            
            
            
            // Every callback pushes the current overall fraction, even when it did not change.
            mWizardDelegate.ShowCurrentUploadProgress(mCurrentUploadProgress);
        }

        /// <summary>
        /// Rebuilds a question's photo slots from server images, numbering them from 0 in list
        /// order. PostedAnswer is not touched, and an unknown question id is ignored.
        /// </summary>
        public void SetPhotoAnswersFromServer (long pQuestionId, List<BIFormAnswerImage> pImages)
        {
            var answeredQuestionIndex = mQuestions.FindIndex(x => x.QuestionId == pQuestionId);
            if (answeredQuestionIndex >= 0 && answeredQuestionIndex < mQuestions.Count) {
                // We will get the photos from form content and populate this question
                // Also set existing PhotoAnswers just to be safe (ie for use on all device and local database)
                mQuestions[answeredQuestionIndex].PhotoAnswers = new List<APPFormContentPhotos>();
                // Slot position passed to each new photo row, matching its order in pImages.
                int i = 0;
                foreach (var image in pImages) {
                    var contentPhoto = new APPFormContentPhotos(image, pQuestionId, i);
                    mQuestions[answeredQuestionIndex].PhotoAnswers.Add(contentPhoto);
                    i++;
                }
            }
        }

    }
}
