/*
 * Stores photo rows for form answers in the local database, matched by form data id, question id
 * and position. NewService awaits Init before handing out the service, and both update methods do
 * nothing while Initialized is false. Device photos are written one row per list position, while
 * server photos are matched by image id or else by position. A match is updated, otherwise a row
 * is inserted, and exceptions are only written to the console.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedCore.Domain;
using TelleLio.Models.Models;

namespace SharedCore.DataServices.Implementation
{
    public class APPFormContentPhotosService : Data<APPFormContentPhotos>
    {
        public APPFormContentPhotosService()
        {

        }

        /// <summary>
        /// Use this instead of the constructor, because the update methods skip all work until Init
        /// has set Initialized.
        /// </summary>
        public static async Task<APPFormContentPhotosService> NewService()
        {
            APPFormContentPhotosService service = new APPFormContentPhotosService();
            await service.Init();

            return service;
        }

        /// <summary>
        /// A photo's position in pData becomes its row's Index. For three strings, the rows at
        /// Index 0, 1 and 2 for this question and form are inserted, or are overwritten with the
        /// new AnswerId and Data. Rows at a higher Index are left as they are.
        /// </summary>
        public async Task UpdatePhotosForQuestion(long pFormDataId, long pQuestionId, long pAnswerId, List<string> pData)
        {
            try
            {  
                List<APPFormContentPhotos> aPhotos = new List<APPFormContentPhotos>();
                if (Initialized)
                {
                    int index = 0;
                    foreach (var photo in pData)
                    {
                        var APPFormContentPhoto = await Get(x => x.Index == index && x.QuestionId == pQuestionId && pFormDataId == x.FormDataId);

                        if (APPFormContentPhoto == null)
                        {
                            APPFormContentPhotos newPhoto = new APPFormContentPhotos(index, 0, pFormDataId, pQuestionId, pAnswerId, photo);

                            await Insert(newPhoto);
                        }
                        else
                        {
                            APPFormContentPhoto.AnswerId = pAnswerId;
                            APPFormContentPhoto.Data = photo;
                            await Update(APPFormContentPhoto);
                        }
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public async Task UpdatePhotoFromServer(BIFormAnswerImage pPhoto, long pQuestionId, long pIndex)
        {
            try
            {
                List<APPFormContentPhotos> photos = new List<APPFormContentPhotos>(); 
                if (Initialized)
                {
                    APPFormContentPhotos photo = null;
                    // A positive ImageId finds the row by PhotoId alone. Otherwise the slot given
                    // by pIndex, pQuestionId and the photo's FormDataId is used.
                    if(pPhoto.ImageId > 0)
                    {
                        photo = await Get(x => x.PhotoId == pPhoto.ImageId );
                    }
                    else
                    {
                        photo = await Get(x => x.Index == pIndex && x.QuestionId == pQuestionId && pPhoto.FormDataId == x.FormDataId);
                    }
                    
                    if(photo == null)
                    {
                        APPFormContentPhotos newPhoto = new APPFormContentPhotos(pPhoto, pQuestionId, pIndex);

                        await Insert(newPhoto);
                    }
                    else
                    {
                        // Only Data is replaced on a match, so AnswerId and the other stored
                        // fields keep their values.
                        photo.Data = pPhoto.Photo;
                        await Update(photo);
                    }
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
