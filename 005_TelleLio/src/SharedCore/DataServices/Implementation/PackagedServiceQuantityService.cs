using System.Threading.Tasks;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class PackagedServiceQuantityService : Data<PackagedServiceQuantity>
    {
        public PackagedServiceQuantityService() : base()
        {
        }

        public static async Task<PackagedServiceQuantityService> NewService()
        {
            PackagedServiceQuantityService service = new PackagedServiceQuantityService();
            await service.Init();
            return service;
        }
    }
}
