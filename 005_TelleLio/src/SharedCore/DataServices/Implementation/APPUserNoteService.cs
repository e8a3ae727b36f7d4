/*
 * Stores APPUserNote rows through the base repository; NewService builds an instance and awaits
 * Init so it is ready.
 */
using System.Threading.Tasks;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class APPUserNoteService : Data<APPUserNote>
    {
        public APPUserNoteService() : base()
        {

        }

        public static async Task<APPUserNoteService> NewService()
        {
            APPUserNoteService service = new APPUserNoteService();

            await service.Init();

            return service;
        }
    }
}
