// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: sign-in, account and company.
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
        readonly Store S;
        public readonly Dictionary<string, Func<Call, object>> Methods = new Dictionary<string, Func<Call, object>>(StringComparer.OrdinalIgnoreCase);

        class Credentials
        {
            public long CompanyId;
            public string UserName;
            public string Password;
        }

        public Handlers(Store pStore)
        {
            S = pStore;
            AddAccount();
            AddAppointments();
            AddClients();
            AddCustomer();
            AddSignUp();
            AddChat();
            AddMedia();
            AddAppointmentDetail();
            AddBooking();
            AddPurchases();
            AddForms();
            AddVehicles();
        }

        static T Fail<T>(T pRet, string pStatus, string pMessage) where T : GenericSvcReturn<T>
        {
            pRet.Success = false;
            pRet.Status = pStatus;
            pRet.Message = pMessage;
            return pRet;
        }

        T Ok<T>(T pRet, Account pAcc) where T : GenericSvcReturn<T>
        {
            pRet.Success = true;
            pRet.Status = ReturnCodes.Success.ToString();
            pRet.UserId = pAcc.User.UserId;
            pRet.RoleId = pAcc.User.RoleId;
            pRet.Position = pAcc.Position;
            pRet.FirstName = pAcc.User.FirstName;
            pRet.LastName = pAcc.User.LastName;
            pRet.LoyaltyLevel = pAcc.User.LoyaltyLevel;
            pRet.LoyaltyPoints = pAcc.User.LoyaltyPoints;
            pRet.ReferralCode = pAcc.User.ReferralCode;
            pRet.CanChat = pAcc.CanChat;
            pRet.CanPush = pAcc.CanPush;
            pRet.CurrencySymbol = S.CurrencySymbol;
            pRet.IsStripeEnabled = (bool?)S.Company["StripeSupported"] ?? false;
            pRet.IsPayPalEnabled = (bool?)S.Company["PayPalSupported"] ?? false;
            return pRet;
        }

        /// <summary>Runs pBody for a request whose CompanyId, UserName and Password (hash) match an activated user.</summary>
        T Authed<T>(Call c, Action<Account, T> pBody) where T : GenericSvcReturn<T>, new()
        {
            var cred = c.Read<Credentials>();
            var acc = S.FindUser(cred.CompanyId, cred.UserName);
            if (acc == null || !acc.Activated || (acc.Password != cred.Password && !acc.Links.Any(x => x.Password == cred.Password)))
                return Fail(new T(), ReturnCodes.Unauthorized.ToString(), "Your user name or password no longer matches.");
            var ret = Ok(new T(), acc);
            pBody(acc, ret);
            return ret;
        }

        void AddAccount()
        {
            Methods["CheckVersion"] = c =>
            {
                var ret = new BICheckVersionReturn
                {
                    Success = true,
                    Status = ReturnCodes.Success.ToString(),
                    AppLinks = new List<BIAppLink> { new BIAppLink { LinkTypeId = (int)AppLinkTypes.Android, AppLink = S.StoreLink } },
                };
                if (Version.TryParse(S.MinAppVersion, out var min) && Version.TryParse(c.Header("AppVersion"), out var app) && app < min)
                {
                    Fail(ret, ReturnCodes.OutOfDate.ToString(), "A newer version of the app is available. Please update to continue.");
                    ret.SubStatus = ReturnCodes.OutOfDate.ToString();
                }
                return ret;
            };

            Methods["Login"] = c =>
            {
                var ret = new SvcReturn();
                var cred = c.Read<Credentials>();
                var acc = S.FindUser(cred.CompanyId, cred.UserName);
                if (acc == null || acc.Password != cred.Password)
                    return Fail(ret, ReturnCodes.Unauthorized.ToString(), "The business id, user name or password is incorrect.");
                if (!acc.Activated)
                    return Fail(ret, ReturnCodes.NotActivated.ToString(), "This account is not activated yet.");
                acc.Token = Guid.NewGuid().ToString("N");
                acc.Device = (string)c.Req["DeviceId"];
                c.Http.Response.Headers["Token"] = acc.Token;
                Ok(ret, acc).Token = acc.Token;
                return ret;
            };

            Methods["ForgotPwd"] = c =>
            {
                var req = c.Read<ForgotPwdRequest>();
                var acc = S.FindUser(req.CompanyId, req.UserName);
                if (acc == null)
                    return Fail(new SvcReturn(), ReturnCodes.NotFound.ToString(), "No account was found for that user name.");
                return new SvcReturn { Success = true, Status = ReturnCodes.Success.ToString(), Message = "A password reset link was sent to " + acc.User.Email + "." };
            };

            Methods["Activate"] = c =>
            {
                var req = c.Read<ActivateRequest>();
                var acc = S.FindUser(req.CompanyId, req.UserName);
                if (acc == null || acc.Password != req.Password)
                    return Fail(new SvcReturn(), ReturnCodes.Unauthorized.ToString(), "The business id, user name or password is incorrect.");
                if (!acc.Activated && req.Token != acc.ActivationCode)
                    return Fail(new SvcReturn(), ReturnCodes.Failure.ToString(), "The activation code is not valid.");
                acc.Activated = true;
                acc.User.Active = true;
                return Ok(new SvcReturn(), acc);
            };

            Methods["ResendActivation"] = c =>
            {
                var cred = c.Read<Credentials>();
                var acc = S.FindUser(cred.CompanyId, cred.UserName);
                if (acc == null || acc.Password != cred.Password)
                    return Fail(new SvcReturn(), ReturnCodes.Unauthorized.ToString(), "The business id, user name or password is incorrect.");
                return new SvcReturn { Success = true, Status = ReturnCodes.Success.ToString(), Message = "A new activation code was sent to " + acc.User.Email + "." };
            };

            Methods["Logout"] = c => Authed<SvcReturn>(c, (acc, ret) =>
            {
                acc.Token = null;
                acc.Device = null;
            });

            Methods["UpdateDeviceId"] = c => Authed<SvcReturn>(c, (acc, ret) => acc.Device = c.Header("Device"));

            Methods["GetCompanyProfile"] = c => Authed<BICompanyReturn>(c, (acc, ret) =>
            {
                ret.Company = S.Company.ToObject<BICompany>();
                ret.Company.Locations = S.Locations;
                ret.Theme = S.Theme;
                ret.Staff = S.Accounts.Where(x => x.IsStaff && x.Activated).Select(S.Employee).ToList();
                ret.Clients = acc.IsStaff ? S.Accounts.Where(x => !x.IsStaff).Select(x => x.User).ToList() : null;
            });

            Methods["GetMyProfile"] = c => Authed<BIUserReturn>(c, (acc, ret) =>
            {
                ret.Users = new List<BIUser> { acc.User };
                ret.UsersCount = 1;
                ret.Token = acc.Token;
            });

            Methods["GetLoyaltyTiers"] = c => Authed<BILoyaltyTierReturn>(c, (acc, ret) =>
            {
                ret.Tiers = S.LoyaltyTiers;
                ret.ReferralPoints = S.ReferralPoints;
                ret.Services = S.Services.Select(x => new BIServicePoints { ServiceId = x.ServiceId, ServiceName = x.ServiceName, ServicePoints = x.LoyaltyPointsRewarded }).ToList();
            });
        }
    }
}
