// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: clients, services, classes,
// forms, packages and in-app consultations.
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
        List<BIFormExt> FormsOf(long pCustomerId, long pAppointmentId) =>
            S.CustomerForms.Where(x => x.CustomerId == pCustomerId && (pAppointmentId == 0 || x.AppointmentId == pAppointmentId)).Select(x => x.Form).ToList();

        /// <summary>The class with only the schedules asked for.</summary>
        static BIClass WithSchedules(BIClass pClass, Func<BIClassSchedule, bool> pWhich)
        {
            var cls = Json.Clone(pClass);
            cls.Schedules = cls.Schedules.Where(pWhich).ToList();
            return cls;
        }

        Func<Call, object> ChangeClass(Action<BIClassSchedule, ClassUpdateRequest> pChange) => c => Authed<BIClassReturn>(c, (acc, ret) =>
        {
            var req = c.Read<ClassUpdateRequest>();
            var cls = S.Classes.FirstOrDefault(x => x.Schedules.Any(y => y.ClassScheduleMasterId == req.ClassScheduleMasterId));
            if (cls == null)
            {
                Fail(ret, ReturnCodes.NotFound.ToString(), "This class no longer exists.");
                return;
            }
            pChange(cls.Schedules.First(x => x.ClassScheduleMasterId == req.ClassScheduleMasterId), req);
            ret.Classes = new List<BIClass> { WithSchedules(cls, x => x.ClassScheduleMasterId == req.ClassScheduleMasterId) };
        });

        void AddClients()
        {
            Methods["GetCustomer"] = c => Authed<BIUserReturn>(c, (acc, ret) =>
            {
                var customer = S.Account(c.Read<GetCustomerRequest>().CustomerId);
                if (customer == null || customer.IsStaff)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This client no longer exists.");
                    return;
                }
                var user = Json.Clone(customer.User);
                var appts = S.Appointments.Where(x => x.CustomerId == user.UserId && x.StatusId != AppointmentStatus.Cancelled).ToList();
                var forms = FormsOf(user.UserId, 0);
                user.TotalBookings = appts.Count;
                user.TotalSpent = appts.Sum(x => x.PaidAmount);
                user.AverageSpend = appts.Count(x => x.PaidAmount > 0) == 0 ? 0 : Math.Round(user.TotalSpent / appts.Count(x => x.PaidAmount > 0), 2);
                var mostBooked = appts.GroupBy(x => x.ServiceId).OrderByDescending(g => g.Count()).Select(g => S.Service(g.Key)).FirstOrDefault();
                user.MostBookedService = mostBooked;
                user.FavoriteServiceName = mostBooked?.ServiceName;
                user.HasPurchasedPackages = S.Packages.Any(x => x.UserId == user.UserId);
                user.HasForms = forms.Count > 0;
                user.NumberOfForms = forms.Count;
                user.NumberOfCompletedForms = forms.Count(x => x.Status == FormExtAnswerStatus.Submitted);
                ret.Users = new List<BIUser> { user };
                ret.UsersCount = 1;
            });

            Methods["GetService"] = c => Authed<BIServiceReturn>(c, (acc, ret) =>
            {
                var svc = S.Service(c.Read<GetServiceRequest>().ServiceId);
                if (svc == null)
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This service no longer exists.");
                else
                {
                    svc.Employees = StaffFor(svc, null, null).Select(S.Employee).ToList();
                    svc.ConsultationEmployees = svc.InAppConsultationOption.Option == "N" ? null : svc.Employees;
                    ret.Services = new List<BIService> { svc };
                }
            });

            Methods["GetClass"] = c => Authed<BIClassReturn>(c, (acc, ret) =>
            {
                var req = c.Read<GetClassRequest>();
                var cls = S.Classes.FirstOrDefault(x => x.ClassId == req.ClassId);
                if (cls == null)
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This class no longer exists.");
                    return;
                }
                Func<BIClassSchedule, bool> which = x => req.ClassScheduleMasterId > 0 ? x.ClassScheduleMasterId == req.ClassScheduleMasterId
                    : (req.ClassDate == null || x.StartTime.Date == req.ClassDate.Value.Date)
                      && (req.StartTime == null || x.StartTime.TimeOfDay == req.StartTime)
                      && (req.LocationId == null || x.LocationId == req.LocationId)
                      && (req.EmployeeId == null || x.StaffId == req.EmployeeId);
                ret.Classes = new List<BIClass> { acc.IsStaff ? WithSchedules(cls, which) : ClassFor(acc, cls, which) };
            });

            Methods["GetClassesLocations"] = c => Authed<BIClassLocationReturn>(c, (acc, ret) =>
                ret.Locations = S.Locations.Where(l => S.Classes.Any(x => x.Schedules.Any(y => y.LocationId == l.LocationId))).ToList());

            Methods["CancelClassAdmin"] = ChangeClass((sched, req) => sched.IsCancelled = true);

            Methods["CompleteClassAdmin"] = ChangeClass((sched, req) =>
            {
                sched.IsComplete = true;
                foreach (var p in sched.Participants)
                {
                    var sent = req.Participants?.FirstOrDefault(x => x.CustomerId == p.CustomerId);
                    if (sent != null)
                    {
                        p.IsLate = sent.IsLate;
                        p.IsNoShow = sent.IsNoShow;
                        p.IsPaid = sent.IsPaid;
                        p.Balance = sent.IsPaid ? 0 : p.Balance;
                    }
                }
            });

            Methods["GetCompanyForms"] = c => Authed<BIFormExtListReturn>(c, (acc, ret) =>
                ret.Items = S.Forms.Where(x => x.Status == FormExtStatus.PUBLISHED).ToList());

            Methods["GetCustomerForms"] = c => Authed<BIFormExtListReturn>(c, (acc, ret) =>
            {
                var req = c.Read<GetFormsRequest>();
                ret.Items = FormsOf(req.CustomerId, req.AppointmentId);
            });

            Methods["AddCustomerForm"] = c => Authed<BIFormExtListReturn>(c, (acc, ret) =>
            {
                var req = c.Read<AddCustomerFormRequest>();
                foreach (var formId in req.FormIds ?? new List<long>())
                {
                    var template = S.Forms.FirstOrDefault(x => x.FormId == formId);
                    if (template == null)
                        continue;
                    S.CustomerForms.Add(new CustomerForm
                    {
                        CustomerId = req.CustomerId,
                        AppointmentId = req.AppointmentId,
                        Form = new BIFormExt
                        {
                            FormId = formId,
                            TrackingId = S.CustomerForms.Max(x => x.Form.TrackingId) + 1,
                            FormDescription = template.FormDescription,
                            Status = FormExtAnswerStatus.Created,
                            LastReminderOn = DateTime.Now,
                        },
                    });
                }
                ret.Items = FormsOf(req.CustomerId, req.AppointmentId);
            });

            Methods["ResendFormReminder"] = c => Authed<SvcReturn>(c, (acc, ret) =>
            {
                var form = S.CustomerForms.FirstOrDefault(x => x.Form.TrackingId == c.Read<SendFormRemindersRequest>().TrackingId);
                if (form == null)
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This form is no longer assigned.");
                else
                {
                    form.Form.LastReminderOn = DateTime.Now;
                    ret.Message = "A reminder was sent to " + S.Account(form.CustomerId).User.Email + ".";
                }
            });

            Methods["GetInAppConsultation"] = c => Authed<BIServiceConsultationReturn>(c, (acc, ret) =>
            {
                var consult = S.Consultations.FirstOrDefault(x => x.ServiceConsultationId == c.Read<GetInAppConsultationRequest>().ConsultationId && (acc.IsStaff || x.Customer.UserId == acc.User.UserId));
                if (consult == null)
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This consultation no longer exists.");
                else
                    ret.Consultations = new List<BIServiceConsultation> { consult };
            });

            Methods["GetMyPackage"] = c => Authed<BIPackageReturn>(c, (acc, ret) =>
            {
                // The request names the package alone; a client who holds it more than once gets her latest purchase of it.
                var package = S.Packages.Where(x => x.PackageId == c.Read<GetPackageRequest>().PackageId && (acc.IsStaff || x.UserId == acc.User.UserId))
                    .OrderByDescending(x => x.PackagePurchaseId).FirstOrDefault();
                if (package == null)
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This package no longer exists.");
                else
                {
                    S.Fill(package);
                    ret.Packages = new List<BIPackage> { package };
                }
            });
        }
    }
}
