using System.Collections.Generic;
using System.Threading.Tasks;
using SharedCore.Domain;
using TelleLio.Models.Models;

namespace SharedCore.DataServices.Implementation
{
    /// <summary>
    /// The payment-method store under the name and calls DataHelper's card download uses.
    /// </summary>
    public class APPPaymentMethodsService : APPPaymentMethodService
    {
        public static new async Task<APPPaymentMethodsService> NewService()
        {
            APPPaymentMethodsService service = new APPPaymentMethodsService();
            await service.Init();
            return service;
        }

        public Task UpdatePaymentMethods(List<BIUserPayment> pItems, long pUserId)
        {
            return UpdateUserPaymentMethods(pItems, pUserId);
        }

        public Task<List<APPPaymentMethod>> GetMethodsForUser(long pUserId)
        {
            return Get<string>(x => x.UserId == pUserId, null, true);
        }
    }
}
