/*
 * Data service for APPUserAllergy rows; NewService awaits Init first, since on an uninitialized
 * instance calls such as Insert or GetById log an error and return a default.
 */
using SharedCore.Domain;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class APPUserAllergyService : Data<APPUserAllergy>
    {
        public APPUserAllergyService(){}

        public static async Task<APPUserAllergyService> NewService()
        {
            var service = new APPUserAllergyService();
            await service.Init();
            return service;
        }

    }
}
