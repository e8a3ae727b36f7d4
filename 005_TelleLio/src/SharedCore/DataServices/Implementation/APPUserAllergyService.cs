/*
 * A plain repository for APPUserAllergy rows; NewService returns an instance whose Init has
 * already created the tables.
 */
using System.Threading.Tasks;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class APPUserAllergyService : Data<APPUserAllergy>
    {
        public APPUserAllergyService() : base()
        {

        }

        public static async Task<APPUserAllergyService> NewService()
        {
            APPUserAllergyService service = new APPUserAllergyService();

            await service.Init();

            return service;
        }
    }
}
