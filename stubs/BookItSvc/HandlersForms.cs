// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: the app's own forms of a client
// (GetFormWithData, PostFormAnswers, SubmitForm) and the photos given as answers (UploadFormImage, GetImagesForAnswer).
using System;
using System.Collections.Generic;
using System.Linq;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;

namespace BookItSvc
{
    public partial class Handlers
    {
        const long FormInProcess = 1, FormComplete = 2;

        /// <summary>The client's form holding the data set, or null.</summary>
        ClientForm ClientFormOf(Account pAcc, long? pCustomerId, long pFormDataId) =>
            S.ClientForms.FirstOrDefault(x => x.CustomerId == ClientOf(pAcc, pCustomerId) && x.Form.FormData.Any(d => d.Id == pFormDataId));

        /// <summary>Where the client fills in the forms that the quote's services ask for.</summary>
        List<string> FormUrlsOf(BIQuote pQuote, long pCustomerId) => pQuote.Items.SelectMany(x => S.ServiceForms[x.ServiceId]).Distinct()
            .Select(formId => string.Format(S.FormUrl, formId, pCustomerId)).ToList();

        void AddForms()
        {
            Methods["GetFormWithData"] = c => Authed<BIFormReturn>(c, (acc, ret) =>
            {
                var req = c.Read<GetCustomerFormRequest>();
                var form = ClientFormOf(acc, req.CustomerId, req.FormDataId);
                if (form == null)
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This form is no longer assigned.");
                else
                    ret.Form = form.Form;
            });

            // Keeps the answers sent for each question of the data set; a question answered for the first time gets its AnswerId.
            Methods["PostFormAnswers"] = c => Authed<BIFormReturn>(c, (acc, ret) =>
            {
                var req = c.Read<SubmitCustomerFormRequest>();
                var form = ClientFormOf(acc, req.CustomerId, req.FormDataId);
                if (form == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This form is no longer assigned.");
                    return;
                }
                var data = form.Form.FormData.First(d => d.Id == req.FormDataId);
                foreach (var sent in req.Form?.FormData?.SelectMany(d => d.Content) ?? Enumerable.Empty<BIFormContent>())
                {
                    var question = data.Content.FirstOrDefault(x => x.QuestionId == sent.QuestionId);
                    if (question == null)
                        continue;
                    if (sent.PostedAnswer != null)
                        question.PostedAnswer = sent.PostedAnswer;
                    if (question.AnswerId == 0)
                        question.AnswerId = S.ClientForms.SelectMany(x => x.Form.FormData).SelectMany(d => d.Content).Max(x => x.AnswerId) + 1;
                }
                if (data.Status != FormComplete)
                    data.Status = FormInProcess;
                ret.Form = form.Form;
            });

            Methods["SubmitForm"] = c => Authed<BIFormReturn>(c, (acc, ret) =>
            {
                var req = c.Read<SubmitCustomerFormRequest>();
                var form = ClientFormOf(acc, req.CustomerId, req.FormDataId);
                if (form == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This form is no longer assigned.");
                    return;
                }
                form.Form.FormData.First(d => d.Id == req.FormDataId).Status = FormComplete;
                ret.Form = form.Form;
            });

            // Multipart: the answer and the image to replace (0 for a new one) come as form fields, the photo as pData.
            Methods["UploadFormImage"] = c => ByToken<BIFormReturn>(c, (acc, ret) =>
            {
                var answerId = (long)c.Req["pAnswerId"];
                var imageId = (long)c.Req["pImageId"];
                var form = S.ClientForms.FirstOrDefault(x => x.CustomerId == acc.User.UserId
                    && x.Form.FormData.Any(d => d.Content.Any(q => q.AnswerId == answerId && answerId > 0)));
                if (form == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This answer is no longer on your form.");
                    return;
                }
                var image = S.FormImages.FirstOrDefault(x => x.AnswerId == answerId && x.Image.ImageId == imageId && imageId > 0);
                if (image == null)
                {
                    image = new FormImage { AnswerId = answerId, Image = new BIFormAnswerImage { ImageId = S.FormImages.Select(x => x.Image.ImageId).DefaultIfEmpty(0).Max() + 1 } };
                    S.FormImages.Add(image);
                }
                image.Image.FormId = form.Form.FormId;
                image.Image.FormDataId = form.Form.FormData.First(d => d.Content.Any(q => q.AnswerId == answerId)).Id;
                image.Image.Photo = (string)c.Req["pData"];
                ret.Images = new List<BIFormAnswerImage> { image.Image };
            });

            Methods["GetImagesForAnswer"] = c => Authed<BIFormReturn>(c, (acc, ret) =>
            {
                var req = c.Read<GetCustomerFormImagesRequest>();
                if (ClientFormOf(acc, req.CustomerId, req.FormDataId) == null)
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This form is no longer assigned.");
                else
                    ret.Images = S.FormImages.Where(x => x.AnswerId == req.AnswerId && x.Image.FormDataId == req.FormDataId).Select(x => x.Image).ToList();
            });
        }
    }
}
