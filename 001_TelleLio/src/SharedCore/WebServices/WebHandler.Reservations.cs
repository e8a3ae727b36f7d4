/*
 * Wraps booking-service calls for appointments, quotes, in-app consultations, classes, waiting
 * lists and packages as async methods on the partial WebHandler. Each method copies the company,
 * app, user name, password and device language from the LocalAuth into a request object,
 * serialises it with the shared mMicrosoftDateFormatSettings, and sends it through
 * mWebService.MakeRequest under an endpoint name. The reply text is deserialised into the method's
 * result type inside a try block. If parsing fails, the error is logged through MasterLogger and
 * the freshly constructed empty result is returned instead. Exceptions thrown while serialising or
 * sending are not caught here and reach the caller. The methods keep no state of their own between
 * calls, so they can be called in any order.
 */
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels;
using TelleLio.Models.RequestModels.Impl;
using BookIt.ViewModel.ResponseModel.CheckCustomerExistsModels;
using BookIt.ViewModel.ResponseModel.GetCustomersByName;
using BookIt.ViewModel.ResponseModel.GetMarketingInfoModels;
using BookIt.ViewModel.ResponseModel.GetProfileInformationModels;
using BookIt.ViewModel.ResponseModel.LoginModels;
using BookIt.ViewModel.ResponseModel.LoginValidateModels;
using BookIt.ViewModel.ResponseModel.PasswordResetModels;
using BookIt.ViewModel.ResponseModel.RegisterModels;
using BookIt.ViewModel.ResponseModel.RegisterModels.RegisterPost;
using BookIt.ViewModel.ResponseModel.UpdateProfileInformation;
using Newtonsoft.Json;
using Plugin.Connectivity;
using SharedCore.AuthServices;
using SharedCore.Helper;
using SharedCore.Helpers;
using System;
using System.Threading.Tasks;

namespace SharedCore.WebServices
{
    public partial class WebHandler
    {
        #region "Appointments/Reservation/Class Reservation/Package Sales"

        /// <summary>
        /// Builds its own UpdateAppointmentStatusRequest, so the caller supplies only the
        /// appointment id. The credentials are read from pAuth, and the language from the device,
        /// at the moment of the call.
        /// </summary>
        public async Task<BIAppointmentReturn> ReopenCancelledAppointment(LocalAuth pAuth, long pAppointmentId)
        {
            // Starting from a new result rather than null means a reply that fails to parse still
            // gives the caller an object to inspect, though its fields hold only constructor
            // defaults.
            BIAppointmentReturn ret = new BIAppointmentReturn();
            var request = new UpdateAppointmentStatusRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                AppointmentId = pAppointmentId
            };
            // Serialisation and the network call sit before the try block, so a failure in either
            // propagates to the caller instead of being logged and swallowed.
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            // The endpoint string is the only thing that selects the server operation. pAuth and
            // the trailing flag are passed the same way by every method here.
            var response = await mWebService.MakeRequest<BIAppointmentReturn>("ReopenCancelledAppointment", content, pAuth, true);

            try
            {
                // A reply that is the JSON literal null makes Json.NET return null here, replacing
                // the default object, so callers should still null-check the result.
                ret = JsonConvert.DeserializeObject<BIAppointmentReturn>(response);
            }
            catch (Exception ex)
            {
                // Only deserialisation errors reach this handler. The log carries an operation
                // label and the exception, and ret keeps its default value.
                MasterLogger.LogMsg("ReopenCancelledAppointment Failed", ex);
            }
            return ret;

        }

        /// <summary>
        /// Unlike the id-based calls, this takes a caller-built QuoteRequest and writes the
        /// credentials and language into it. The caller's object is therefore changed, and any
        /// values it held in those fields are overwritten.
        /// </summary>
        public async Task<BIQuoteReturn> ReserveQuote(LocalAuth pAuth, QuoteRequest pRequest)
        {
            BIQuoteReturn ret = new BIQuoteReturn();
            // These five assignments must come before serialisation. Otherwise the body would
            // reach the server with whatever the caller left in those fields.
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var content = JsonConvert.SerializeObject(pRequest, mMicrosoftDateFormatSettings);
            // ReserveQuote, ReleaseQuote, ReleaseQuoteItem and ExtendQuote share the QuoteRequest
            // body and the BIQuoteReturn reply and differ only in this endpoint name. Picking the
            // wrong method sends the same body to a different server operation.
            var response = await mWebService.MakeRequest<BIQuoteReturn>("ReserveQuote", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIQuoteReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ReserveQuote Failed", ex);

            }
            return ret;
        }

        /// <summary>
        /// Same flow as ReserveQuote. The caller's QuoteRequest is mutated in place before sending,
        /// so one instance reused for reserve and then release carries freshly stamped credentials
        /// each time.
        /// </summary>
        public async Task<BIQuoteReturn> ReleaseQuote(LocalAuth pAuth, QuoteRequest pRequest)
        {
            BIQuoteReturn ret = new BIQuoteReturn();
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var content = JsonConvert.SerializeObject(pRequest, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIQuoteReturn>("ReleaseQuote", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIQuoteReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ReleaseQuote Failed", ex);

            }
            return ret;
        }

        /// <summary>
        /// Works on a single item of a quote. Which item is meant depends entirely on fields the
        /// caller has already set on pRequest, since none of them are filled in here.
        /// </summary>
        public async Task<BIQuoteReturn> ReleaseQuoteItem(LocalAuth pAuth, QuoteRequest pRequest)
        {
            BIQuoteReturn ret = new BIQuoteReturn();
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var content = JsonConvert.SerializeObject(pRequest, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIQuoteReturn>("ReleaseQuoteItem", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIQuoteReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ReleaseQuote Failed", ex);

            }
            return ret;
        }

        /// <summary>
        /// Posts the caller's QuoteRequest to ExtendQuote after stamping credentials. If the reply
        /// cannot be parsed, it returns an empty BIQuoteReturn rather than throwing.
        /// </summary>
        public async Task<BIQuoteReturn> ExtendQuote(LocalAuth pAuth, QuoteRequest pRequest)
        {
            BIQuoteReturn ret = new BIQuoteReturn();
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var content = JsonConvert.SerializeObject(pRequest, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIQuoteReturn>("ExtendQuote", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIQuoteReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("ExtendQuote Failed", ex);

            }
            return ret;
        }
        #endregion

        #region "Reservation Plus - In App Consultations"
        /// <summary>
        /// Pages through one client's consultation history. pPage defaults to null and is passed
        /// through unchanged, while pRecords defaults to 5. A call with only the client id
        /// therefore asks for five records with no page set.
        /// </summary>
        public async Task<BIServiceConsultationReturn> GetInAppConsultationHistoryByClient(LocalAuth pAuth, long pClientId, int? pPage = null, int pRecords = 5)
        {
            BIServiceConsultationReturn ret = new BIServiceConsultationReturn();

            var request = new GetInAppConsultationsRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                CustomerId = pClientId,

                Page = pPage,
                Records = pRecords
            };
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIServiceConsultationReturn>("GetInAppConsultationHistoryByClient", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceConsultationReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetInAppConsultationHistoryByClient Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Fetches one consultation by id. It builds exactly the same GetInAppConsultationRequest
        /// as GetInAppConsultPhotos, and only the endpoint name separates the two calls.
        /// </summary>
        public async Task<BIServiceConsultationReturn> GetInAppConsultation(LocalAuth pAuth, long pConsultationId)
        {
            BIServiceConsultationReturn ret = new BIServiceConsultationReturn();

            var request = new GetInAppConsultationRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                ConsultationId = pConsultationId
            };
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIServiceConsultationReturn>("GetInAppConsultation", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceConsultationReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetInAppConsultation Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Sends the consultation id plus credentials to the photos endpoint and reads the reply as
        /// the same BIServiceConsultationReturn used by the other consultation calls.
        /// </summary>
        public async Task<BIServiceConsultationReturn> GetInAppConsultPhotos(LocalAuth pAuth, long pConsultationId)
        {
            BIServiceConsultationReturn ret = new BIServiceConsultationReturn();

            var request = new GetInAppConsultationRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                ConsultationId = pConsultationId
            };
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIServiceConsultationReturn>("GetInAppConsultPhotos", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceConsultationReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetInAppConsultPhotos Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Stamps credentials onto the caller's SubmitInAppConsultationRequest and posts it. All
        /// consultation content comes from the caller; only the five credential and language fields
        /// are written here.
        /// </summary>
        public async Task<BIServiceConsultationReturn> SubmitInAppConsultation(LocalAuth pAuth, SubmitInAppConsultationRequest pRequest)
        {
            BIServiceConsultationReturn ret = new BIServiceConsultationReturn();

            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var content = JsonConvert.SerializeObject(pRequest, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIServiceConsultationReturn>("SubmitInAppConsultation", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceConsultationReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("SubmitInAppConsultation Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Takes the same request type as SubmitInAppConsultation and differs only by endpoint, so
        /// one object can be passed to both. Its credential fields are rewritten on each call.
        /// </summary>
        public async Task<BIServiceConsultationReturn> UpdateInAppConsultation(LocalAuth pAuth, SubmitInAppConsultationRequest pRequest)
        {
            BIServiceConsultationReturn ret = new BIServiceConsultationReturn();

            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var content = JsonConvert.SerializeObject(pRequest, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIServiceConsultationReturn>("UpdateInAppConsultation", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIServiceConsultationReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("UpdateInAppConsultation Failed", ex);
            }
            return ret;
        }
        #endregion

        #region "Class Reservation"

        /// <summary>
        /// Needs nothing beyond pAuth, since the request holds only credentials and language.
        /// </summary>
        public async Task<BIClassLocationReturn> GetClassesLocations(LocalAuth pAuth)
        {
            BIClassLocationReturn ret = new BIClassLocationReturn();

            var request = new GetClassesLocationsRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage()
            };
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIClassLocationReturn>("GetClassesLocations", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassLocationReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetClassesLocations Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Lists classes at one location over a span of days. pStartDate may be null and is sent as
        /// is, and pNumberOfDays defaults to 7. For example, GetClasses(auth, 3) asks location 3
        /// for seven days with no start date set.
        /// </summary>
        public async Task<BIClassReturn> GetClasses(LocalAuth pAuth, long pLocationId, DateTime? pStartDate = null, long pNumberOfDays = 7)
        {
            BIClassReturn ret = new BIClassReturn();

            var request = new GetClassesRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                LocationId = pLocationId,
                StartDate = pStartDate,
                NumberOfDays = pNumberOfDays
            };
            // The shared settings control how StartDate is written, so every call in this file
            // encodes dates the same way.
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIClassReturn>("GetClasses", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetClasses Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Because the other overload takes two plain longs after pAuth, a call such as
        /// GetClass(auth, 10, 20) binds there and sends 20 as ClassScheduleMasterId, not as a
        /// location. To filter by location alone, name the argument, as in GetClass(auth, 10,
        /// pLocationId: 20).
        /// </summary>
        public async Task<BIClassReturn> GetClass(LocalAuth pAuth, long pClassId, long? pLocationId = null, long? pEmployeeId = null, DateTime? pClassDate = null, TimeSpan? pStartTime = null)
        {
            BIClassReturn ret = new BIClassReturn();

            var request = new GetClassRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                ClassId = pClassId,
            };

            // Each optional filter is copied only when supplied. A null argument leaves that
            // property at the value GetClassRequest gives it on construction.
            if (pEmployeeId.HasValue)
            {
                request.EmployeeId = pEmployeeId.Value;
            }

            if (pLocationId.HasValue)
            {
                request.LocationId = pLocationId.Value;
            }
            if (pClassDate.HasValue)
            {
                request.ClassDate = pClassDate.Value;
            }
            // pStartTime is a TimeSpan carried separately from pClassDate. Nothing here combines
            // the two, so each must be supplied on its own.
            if (pStartTime.HasValue)
            {
                request.StartTime = pStartTime.Value;
            }

            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIClassReturn>("GetClass", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetClass Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Identifies the class occurrence by schedule master id instead of location, staff and
        /// date. Class id comes first, so GetClass(auth, 10, 20) sends ClassId 10 and
        /// ClassScheduleMasterId 20.
        /// </summary>
        public async Task<BIClassReturn> GetClass(LocalAuth pAuth, long pClassId, long pClassScheduleMasterId)
        {
            BIClassReturn ret = new BIClassReturn();

            var request = new GetClassRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                ClassId = pClassId,
                ClassScheduleMasterId = pClassScheduleMasterId
            };

            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            // Both GetClass overloads post to the same endpoint; the only difference between them
            // is which fields the body carries.
            var response = await mWebService.MakeRequest<BIClassReturn>("GetClass", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetClass Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Adds the signed-in user to a class waiting list. CustomerId is always taken from
        /// pAuth.UserId, so this call cannot put another customer on the list. The occurrence is
        /// named by class, staff, location and start time, with pStaffId sent as EmployeeId and
        /// pStartTime as ClassDateTime.
        /// </summary>
        public async Task<BIClassReturn> JoinWaitingList(LocalAuth pAuth, long pClassId, long pStaffId, long pLocationId, DateTime pStartTime)
        {
            BIClassReturn ret = new BIClassReturn();

            var request = new ClassWaitingListRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),

                CustomerId = pAuth.UserId,

                ClassId = pClassId,
                EmployeeId = pStaffId,
                LocationId = pLocationId,
                ClassDateTime = pStartTime
            };
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIClassReturn>("JoinWaitingList", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("LeaveWaitingList Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Names the occurrence by schedule master id instead. The parameter order is schedule
        /// master id then class id, the reverse of the matching GetClass overload. Both are long,
        /// so swapped arguments still compile and send each id in the other's field.
        /// </summary>
        public async Task<BIClassReturn> JoinWaitingList(LocalAuth pAuth, long pClassScheduleMasterId, long pClassId)
        {
            BIClassReturn ret = new BIClassReturn();

            var request = new ClassWaitingListRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                CustomerId = pAuth.UserId,
                ClassId = pClassId,
                ClassScheduleMasterId = pClassScheduleMasterId
            };
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIClassReturn>("JoinWaitingList", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("LeaveWaitingList Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Removes a waiting-list entry. Besides the same occurrence fields as JoinWaitingList, it
        /// sends pWaitinglistId as WaitListId, and CustomerId again comes from pAuth.UserId.
        /// </summary>
        public async Task<BIClassReturn> LeaveWaitingList(LocalAuth pAuth, long pWaitinglistId, long pClassId, long pStaffId, long pLocationId, DateTime pStartTime)
        {
            BIClassReturn ret = new BIClassReturn();

            var request = new ClassWaitingListRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                CustomerId = pAuth.UserId,
                ClassId = pClassId,
                WaitListId = pWaitinglistId,
                EmployeeId = pStaffId,
                LocationId = pLocationId,
                ClassDateTime = pStartTime
            };
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIClassReturn>("LeaveWaitingList", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("LeaveWaitingList Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// The three ids are, in order, waiting list, schedule master and class. For example,
        /// LeaveWaitingList(auth, 7, 42, 10) sends WaitListId 7, ClassScheduleMasterId 42 and
        /// ClassId 10.
        /// </summary>
        public async Task<BIClassReturn> LeaveWaitingList(LocalAuth pAuth, long pWaitinglistId, long pClassScheduleMasterId, long pClassId)
        {
            BIClassReturn ret = new BIClassReturn();

            var request = new ClassWaitingListRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                CustomerId = pAuth.UserId,
                ClassId = pClassId,
                WaitListId = pWaitinglistId,
                ClassScheduleMasterId = pClassScheduleMasterId
            };
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIClassReturn>("LeaveWaitingList", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("LeaveWaitingList Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Stamps the signed-in credentials and language onto the caller's ClassUpdateRequest, then
        /// posts it. Whatever identifies the class must already be set by the caller.
        /// </summary>
        public async Task<BIClassReturn> CompleteClassAdmin(LocalAuth pAuth, ClassUpdateRequest pRequest)
        {
            BIClassReturn ret = new BIClassReturn();
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var content = JsonConvert.SerializeObject(pRequest, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIClassReturn>("CompleteClassAdmin", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("CompleteClassAdmin Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Mirrors CompleteClassAdmin with the same request and reply types and a different
        /// endpoint. The two are interchangeable at compile time, so the method chosen alone
        /// decides which operation runs.
        /// </summary>
        public async Task<BIClassReturn> CancelClassAdmin(LocalAuth pAuth, ClassUpdateRequest pRequest)
        {
            BIClassReturn ret = new BIClassReturn();
            pRequest.CompanyId = pAuth.CompanyId;
            pRequest.AppId = pAuth.AppId;
            pRequest.UserName = pAuth.UserName;
            pRequest.Password = pAuth.Password;
            pRequest.Lang = LanguageHelper.GetDeviceLanguage();

            var content = JsonConvert.SerializeObject(pRequest, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIClassReturn>("CancelClassAdmin", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIClassReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("CancelClassAdmin Failed", ex);
            }
            return ret;
        }
        #endregion

        #region "Packages"
        /// <summary>
        /// Fetches the package list with a credentials-only request. If the reply cannot be parsed,
        /// the returned BIPackageReturn is an empty new instance.
        /// </summary>
        public async Task<BIPackageReturn> GetPackages(LocalAuth pAuth)
        {
            BIPackageReturn ret = new BIPackageReturn();

            var request = new GetPackagesRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage()
            };
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIPackageReturn>("GetPackages", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetPackages Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Fetches one package by id. It shares BIPackageReturn with GetPackages, so single-package
        /// and list results arrive in the same reply type.
        /// </summary>
        public async Task<BIPackageReturn> GetPackage(LocalAuth pAuth, long pPackageId)
        {
            BIPackageReturn ret = new BIPackageReturn();

            var request = new GetPackageRequest
            {
                CompanyId = pAuth.CompanyId,
                AppId = pAuth.AppId,
                UserName = pAuth.UserName,
                Password = pAuth.Password,
                Lang = LanguageHelper.GetDeviceLanguage(),
                PackageId = pPackageId
            };
            var content = JsonConvert.SerializeObject(request, mMicrosoftDateFormatSettings);
            var response = await mWebService.MakeRequest<BIPackageReturn>("GetPackage", content, pAuth, true);

            try
            {
                ret = JsonConvert.DeserializeObject<BIPackageReturn>(response);
            }
            catch (Exception ex)
            {
                MasterLogger.LogMsg("GetPackage Failed", ex);
            }
            return ret;
        }
        #endregion
    }
}
