// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: photos of appointments and
// in-app consultations (seed "Photos", uploads), profile photos of several users, a submitted form as PDF, class sessions on the
// admin schedule.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;

namespace BookItSvc
{
    public partial class Handlers
    {
        List<string> PhotosOf(long pAppointmentId, long pConsultationId) =>
            S.Photos.Where(x => pAppointmentId > 0 ? x.AppointmentId == pAppointmentId : x.ConsultationId == pConsultationId).Select(x => x.Photo).ToList();

        /// <summary>Each class session between pFrom and pTo as a class appointment of the admin schedule.</summary>
        List<BIAppointment> ClassAppointments(DateTime pFrom, DateTime pTo, GetAppointmentsRequest pReq) =>
            S.Classes.SelectMany(cls => cls.Schedules.Where(x => x.StartTime >= pFrom && x.StartTime < pTo
                    && (pReq.EmployeeId == null || x.StaffId == pReq.EmployeeId)
                    && (pReq.LocationId == null || x.LocationId == pReq.LocationId))
                .Select(x =>
                {
                    var staff = S.Account(x.StaffId).User;
                    var status = x.IsCancelled ? AppointmentStatus.Cancelled : x.IsComplete ? AppointmentStatus.Complete : AppointmentStatus.Booked;
                    return new BIAppointment
                    {
                        AppointmentId = x.ClassScheduleMasterId,
                        CompanyId = S.CompanyId,
                        IsClassAppointment = true,
                        ClassScheduleMasterId = x.ClassScheduleMasterId,
                        ServiceId = cls.ClassId,
                        ServiceName = cls.ClassName,
                        AppointmentDate = x.StartTime.Date,
                        StartTime = x.StartTime.TimeOfDay,
                        EndTime = x.StartTime.TimeOfDay + TimeSpan.FromMinutes(cls.LengthMin),
                        EmployeeId = x.StaffId,
                        EmployeeFirstName = staff.FirstName,
                        EmployeeLastName = staff.LastName,
                        EmployeeLastChangedOn = staff.LastUpdate,
                        LocationId = x.LocationId,
                        LocationName = x.LocationName,
                        Location = S.Location(x.LocationId),
                        NumberOfParticipants = x.Participants.Count,
                        MaxParticipants = cls.MaxParticipants,
                        Price = cls.Price,
                        StatusId = status,
                        Status = new BIAppointmentStatus { StatusId = status },
                    };
                })).ToList();

        /// <summary>A one-page PDF of the form's title, client and completion date.</summary>
        static byte[] FormPdf(BIFormExt pForm, BIUser pCustomer)
        {
            string Esc(string s) => (s ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var text = "BT /F1 18 Tf 72 740 Td (" + Esc(pForm.FormDescription) + ") Tj /F1 12 Tf 0 -28 Td (Client: " + Esc(pCustomer.FirstName + " " + pCustomer.LastName)
                + ") Tj 0 -18 Td (Completed: " + Esc(pForm.CompletedOn?.ToString("MMMM d, yyyy")) + ") Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append(o.ToString("D10")).Append(" 00000 n \n"));
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        void AddMedia()
        {
            Methods["GetInAppConsultPhotos"] = c => Authed<BIServiceConsultationReturn>(c, (acc, ret) =>
            {
                var id = c.Read<GetInAppConsultationRequest>().ConsultationId;
                var consult = S.Consultations.FirstOrDefault(x => x.ServiceConsultationId == id);
                if (consult == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This consultation no longer exists.");
                    return;
                }
                var withPhotos = Json.Clone(consult);
                withPhotos.Photos = PhotosOf(0, id).Select(x => new BIServiceConsultationPhoto { Photo = x }).ToList();
                ret.Consultations = new List<BIServiceConsultation> { withPhotos };
            });

            Methods["GetAppointmentPhotos"] = c => Authed<BIAppointmentReturn>(c, (acc, ret) =>
            {
                var a = S.Appointment(c.Read<GetAppointmentRequest>().AppointmentId);
                if (a == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This appointment no longer exists.");
                    return;
                }
                ret.Appointments = new List<BIAppointment> { new BIAppointment { AppointmentId = a.AppointmentId, Photos = PhotosOf(a.AppointmentId, 0) } };
            });

            // The file comes as the multipart part pData, the credentials and target as form fields.
            Methods["UploadPhotoFor"] = c =>
            {
                var form = c.Http.Request.Form;
                var acc = S.FindUser(long.TryParse(form["pCompanyId"], out var companyId) ? companyId : 0, form["pUserName"]);
                if (acc == null || !acc.Activated || acc.Password != form["pPassword"])
                    return Fail(new SvcReturn(), ReturnCodes.Unauthorized.ToString(), "Your user name or password no longer matches.");
                var file = form.Files["pData"];
                long.TryParse(form["pApptId"], out var id);
                var isConsult = form["pUploadType"] == "INAPP";
                if (file == null || (isConsult ? !S.Consultations.Any(x => x.ServiceConsultationId == id) : S.Appointment(id) == null))
                    return Fail(new SvcReturn(), ReturnCodes.NotFound.ToString(), "There is nothing to add this photo to.");
                var bytes = new MemoryStream();
                file.CopyTo(bytes);
                S.Photos.Add(new StoredPhoto { AppointmentId = isConsult ? 0 : id, ConsultationId = isConsult ? id : 0, Photo = Convert.ToBase64String(bytes.ToArray()) });
                return Ok(new SvcReturn(), acc);
            };

            Methods["GetProfilePhotosFor"] = c => Authed<BIUserReturn>(c, (acc, ret) =>
            {
                var ids = c.Read<GetProfilesRequest>().TargetUserIds ?? new List<long>();
                ret.Users = S.Accounts.Where(x => ids.Contains(x.User.UserId)).Select(x => x.User).ToList();
                ret.UsersCount = ret.Users.Count;
            });

            Methods["GetFormPDFB64"] = c => Authed<BIFormExtListReturn>(c, (acc, ret) =>
            {
                var answerId = c.Read<GetFormRequest>().AnswerId;
                var form = S.CustomerForms.FirstOrDefault(x => x.Form.AnswerId == answerId && x.Form.Status == FormExtAnswerStatus.Submitted);
                if (form == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This form has no answers yet.");
                    return;
                }
                var pdf = Json.Clone(form.Form);
                pdf.PDFFileName = pdf.FormDescription + ".pdf";
                pdf.PDFBase64 = Convert.ToBase64String(FormPdf(form.Form, S.Account(form.CustomerId).User));
                ret.Items = new List<BIFormExt> { pdf };
            });
        }
    }
}
