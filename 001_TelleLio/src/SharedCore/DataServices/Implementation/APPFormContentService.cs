/*
 * Gives access to stored form content rows. Create it through NewService, which awaits Init before
 * returning the service.
 */
using System;
using System.Threading.Tasks;
using SharedCore.Domain;
using TelleLio.Models.API_Request;

namespace SharedCore.DataServices.Implementation
{
    public class APPFormContentService : Data<APPFormContent>
    {
        public APPFormContentService()
        {

        }

        public static async Task<APPFormContentService> NewService()
        {
            APPFormContentService service = new APPFormContentService();
            await service.Init();

            return service;
        }
    }
}
