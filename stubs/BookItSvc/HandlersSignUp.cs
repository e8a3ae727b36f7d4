// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: signing up and getting back in
// (countries, register, account recovery by code) and a client's accounts at other businesses (add, link, their profile).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;

namespace BookItSvc
{
    public partial class Handlers
    {
        IEnumerable<Account> AccountsOf(long pCompanyId) =>
            pCompanyId == S.CompanyId ? S.Accounts : S.OtherAccounts.Where(x => x.User.CompanyId == pCompanyId);

        JObject OtherCompany(long? pCompanyId) => S.OtherCompanies.FirstOrDefault(x => (long)x["Company"]["CompanyId"] == pCompanyId);

        bool CompanyExists(long pCompanyId) => pCompanyId == S.CompanyId || OtherCompany(pCompanyId) != null;

        static string Digits(string pText) => new string((pText ?? "").Where(char.IsDigit).ToArray());

        static bool SameEmail(Account pAcc, string pEmail) => string.Equals(pAcc.User.Email, pEmail, StringComparison.OrdinalIgnoreCase);

        static bool SamePhone(Account pAcc, string pPhone) => Digits(pPhone).Length > 0 && Digits(pAcc.User.PhoneNumber) == Digits(pPhone);

        /// <summary>Adds a new client account at the business, with the next free user id.</summary>
        Account NewClient(long pCompanyId, BIUser pUser, string pPassword, bool pActivated)
        {
            var acc = new Account { User = pUser, Password = pPassword, Activated = pActivated, ActivationCode = S.NewAccountActivationCode };
            pUser.UserId = S.Accounts.Concat(S.OtherAccounts).Max(x => x.User.UserId) + 1;
            pUser.CompanyId = pCompanyId;
            pUser.RoleId = Roles.CustomerUser;
            pUser.Active = pActivated;
            pUser.LastUpdate = DateTime.Now;
            (pCompanyId == S.CompanyId ? S.Accounts : S.OtherAccounts).Add(acc);
            return acc;
        }

        /// <summary>The account a recovery request names by e-mail or phone.</summary>
        Account RecoveryAccount(RecoverAccountCodeRequest pReq) => AccountsOf(pReq.CompanyId).FirstOrDefault(x =>
            pReq.RecoverAccountMethod == "Email" ? SameEmail(x, pReq.Email) : SamePhone(x, pReq.Phone));

        SvcReturn SendRecoveryCode(Call c, string pTo)
        {
            var acc = RecoveryAccount(c.Read<RecoverAccountCodeRequest>());
            if (acc == null)
                return Fail(new SvcReturn(), ReturnCodes.NotFound.ToString(), "No account was found for that " + pTo + ".");
            acc.RecoveryCode = S.RecoveryCode;
            return new SvcReturn { Success = true, Status = ReturnCodes.Success.ToString(), Message = "A code was sent to your " + pTo + "." };
        }

        void AddSignUp()
        {
            Methods["GetCountries"] = c => new BICountryReturn { Success = true, Status = ReturnCodes.Success.ToString(), Countries = S.Countries };

            Methods["Register"] = c =>
            {
                var req = c.Req;
                var companyId = (long)req["CompanyId"];
                var email = (string)req["Email"];
                var phone = (string)req["Phone"];
                var ret = new SvcReturn();
                if (!CompanyExists(companyId))
                    return Fail(ret, ReturnCodes.NotFound.ToString(), "This business does not exist.");
                var existing = AccountsOf(companyId).FirstOrDefault(x => SameEmail(x, email) || SamePhone(x, phone));
                if (existing != null)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "An account already exists for these details.");
                    ret.SubStatus = ReturnCodes.AccountAlreadyExists.ToString();
                    ret.AdditionalData = SameEmail(existing, email) ? "Email" : "PhoneNumber";
                    return ret;
                }
                var user = new BIUser
                {
                    UserName = (string)req["UserName"],
                    FirstName = (string)req["FirstName"],
                    LastName = (string)req["LastName"],
                    Email = email,
                    CountryCode = (string)req["CountryCode"],
                    PhoneNumber = phone,
                };
                NewClient(companyId, user, (string)req["Password"], false);
                return new SvcReturn { Success = true, Status = ReturnCodes.Success.ToString(), Message = "An activation code was sent to " + email + "." };
            };

            Methods["RecoverAccountCodeByEmail"] = c => SendRecoveryCode(c, "e-mail");

            Methods["RecoverAccountCodeBySMS"] = c => SendRecoveryCode(c, "phone");

            Methods["VerifyRecoverAccountCode"] = c =>
            {
                var req = c.Read<VerifyRecoverAccountCodeRequest>();
                var acc = RecoveryAccount(req);
                if (acc == null || acc.RecoveryCode == 0 || acc.RecoveryCode != req.Token)
                    return Fail(new BIUserReturn(), ReturnCodes.Failure.ToString(), "This code is not valid.");
                return new BIUserReturn { Success = true, Status = ReturnCodes.Success.ToString(), Users = new List<BIUser> { acc.User }, UsersCount = 1 };
            };

            // A recovered account sets its new password with the verified code as the token, without signing in.
            var changePwd = Methods["ChangePwd"];
            Methods["ChangePwd"] = c =>
            {
                var acc = S.FindUser((long?)c.Req["CompanyId"] ?? 0, (string)c.Req["UserName"]);
                if (acc == null || acc.RecoveryCode == 0 || (string)c.Req["Token"] != acc.RecoveryCode.ToString())
                    return changePwd(c);
                acc.Password = (string)c.Req["NewPassword"];
                acc.RecoveryCode = 0;
                return new SvcReturn { Success = true, Status = ReturnCodes.Success.ToString() };
            };

            Methods["ValidateForGenericApp"] = c =>
            {
                var companyId = c.Value?.Type == JTokenType.Integer ? (long)c.Value : 0;
                var exists = CompanyExists(companyId);
                return new BICompanyGenericReturn { Success = true, Status = ReturnCodes.Success.ToString(), CanRegister = exists, CompanyId = exists ? companyId : 0 };
            };

            Methods["RegisterGeneric"] = c => Authed<SvcReturn>(c, (acc, ret) =>
            {
                var newCompanyId = (long)c.Req["NewCompanyId"];
                if (!CompanyExists(newCompanyId))
                {
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This business does not exist.");
                    return;
                }
                var existing = AccountsOf(newCompanyId).FirstOrDefault(x => SameEmail(x, acc.User.Email)
                    || string.Equals(x.User.UserName, acc.User.UserName, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "You already have an account at this business.");
                    ret.SubStatus = ReturnCodes.AccountAlreadyExists.ToString();
                    ret.FoundUserName = existing.User.UserName;
                    return;
                }
                var user = Json.Clone(acc.User);
                user.PaymentMethods = null;
                user.LoyaltyPoints = 0;
                NewClient(newCompanyId, user, acc.Password, true);
            });

            Methods["LinkAccounts"] = c => Authed<SvcReturn>(c, (acc, ret) =>
            {
                var req = c.Read<LinkAccountRequest>();
                var link = S.FindUser(req.LinkCompanyId, req.LinkUserName);
                if (link == null || !link.Activated || link.Password != req.LinkPassword)
                {
                    Fail(ret, ReturnCodes.Failure.ToString(), "The password for your account at this business is not correct.");
                    return;
                }
                acc.Links.Add(link);
                link.Links.Add(acc);
            });

            // Another business's profile: its own company entry and locations, the same theme.
            var companyProfile = Methods["GetCompanyProfile"];
            Methods["GetCompanyProfile"] = c =>
            {
                var other = OtherCompany((long?)c.Req["CompanyId"]);
                if (other == null)
                    return companyProfile(c);
                return Authed<BICompanyReturn>(c, (acc, ret) =>
                {
                    ret.Company = other["Company"].ToObject<BICompany>();
                    ret.Company.Locations = other["Locations"].ToObject<List<BICompanyLocation>>();
                    ret.Theme = S.Theme;
                    ret.Staff = new List<BIEmployee>();
                });
            };
        }
    }
}
