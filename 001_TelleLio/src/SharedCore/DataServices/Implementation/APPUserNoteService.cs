/*
 * Data service for APPUserNote rows with nothing beyond Data; build it through NewService, which
 * runs Init so the shared connection and tables are set up before use.
 */
using SharedCore.Domain;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class APPUserNoteService : Data<APPUserNote>
    {
        public APPUserNoteService(){}

        public static async Task<APPUserNoteService> NewService()
        {
            var service = new APPUserNoteService();
            await service.Init();
            return service;
        }

    }
}
