/*
 * Synchronises a user's locally stored forms with a list of fetched BIForm objects. Each form-data
 * entry becomes an APPForm row and each of its questions an APPFormContent row. The list overload
 * runs the per-form overload for each form, gathers the rows it wrote, then deletes the user's
 * other rows. Errors are logged or printed rather than rethrown.
 */
using Newtonsoft.Json.Linq;
using SQLite;
using SQLiteNetExtensions.Attributes;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TelleLio.Models.Models;
using SharedCore.DataServices.Interfaces;
using SharedCore.Domain;
using SharedCore.Helpers;
using TelleLio.Models;

namespace SharedCore.DataServices.Implementation
{
    public class APPFormService : Data<APPForm>
    {
        public APPFormService () { }

        /// <summary>
        /// Use this factory rather than the bare constructor, because it awaits Init; the per-form
        /// method returns an empty list while Initialized is false.
        /// </summary>
        public static async Task<APPFormService> NewService ()
        {
            var service = new APPFormService();
            await service.Init();

            return service;
        }

        public async Task UpdateUserForms (List<BIForm> pForms, long pUserId)
        {
            try
            {
                List<APPForm> formsToAdd = new List<APPForm>();

                foreach (var formItem in pForms)
                {
                    var forms = await UpdateUserForms(formItem, pUserId);
                    formsToAdd.AddRange(forms);
                }

                // Every stored row for this user that Except does not match to a written row is
                // deleted. An empty pForms therefore removes all of the user's forms.
                var deleteForms = (await Get(x => x.UserId == pUserId, x => x.UserId, true)).Except(formsToAdd).ToList();

                await DeleteAll(deleteForms);
            }
            catch (Exception ex)
            {
                // Rows already written stay in place when an exception occurs, and the delete step
                // is skipped.
                AccountHandler.LogError(ex);
            }
        }

        public async Task<List<APPForm>> UpdateUserForms (BIForm pForm, long pUserId, bool pSetLocalUpdateDate = false)
        {
            List<APPForm> formsItems = new List<APPForm>();

            try
            {
                var formContentService = await APPFormContentService.NewService();
                var formContentPhotosService = await APPFormContentPhotosService.NewService();

                if (!Initialized)
                    return formsItems;

                foreach (var item in pForm.FormData)
                {
                    var formDataItem = new APPForm(pForm, item);
                    formDataItem.UserId = pUserId;

                    if (pSetLocalUpdateDate)
                    {
                        // This marks the row as changed on the device, using local time.
                        formDataItem.LastLocalUpdate = DateTime.Now;
                    }

                    await InsertOrReplace(formDataItem);
                    formsItems.Add(formDataItem);

                    List<APPFormContent> questionItems = new List<APPFormContent>();

                    if (Initialized)
                    {
                        foreach (var question in item.Content)
                        {
                            var currentForm = await formContentService.Get(x =>
                                x.FormDataId == item.Id && x.QuestionId == question.QuestionId);

                            var questionItem = new APPFormContent(item, question);

                            // This carries over the answer already posted for the same form data
                            // and question, so a refresh does not erase it.
                            if (currentForm != null)
                            {
                                questionItem.PostedAnswer = currentForm.PostedAnswer;
                            }

                            await formContentService.InsertOrReplace(questionItem);
                            questionItems.Add(questionItem);

                            // Stored photos are matched by QuestionId alone and receive the
                            // server's answer id. This happens only when that id is positive.
                            if (question.AnswerId > 0)
                            {
                                var postedFormContentPhotos = await formContentPhotosService.Get(x => x.QuestionId == questionItem.QuestionId, x => x.Index, true);

                                if (postedFormContentPhotos != null)
                                {
                                    foreach (var photo in postedFormContentPhotos)
                                    {
                                        photo.AnswerId = question.AnswerId;
                                        await formContentPhotosService.Update(photo);
                                    }
                                }
                            }
                        }
                    }

                    // Stale question rows are removed only when the entry has content. An empty
                    // Content list leaves the existing rows untouched.
                    if (item.Content.Count > 0)
                    {
                        var updatedContent = (await formContentService.Get(x => x.FormDataId == item.Id, x => x.Sequence, true)).Except(questionItems).ToList();

                        await formContentService.DeleteAll(updatedContent);
                    }
                }
            }
            catch (Exception ex)
            {
                // The rows written before the failure are still returned, so the list overload
                // deletes the rows that were never reached.
                Console.WriteLine(ex.StackTrace);
            }

            return formsItems;
        }
    }
}
