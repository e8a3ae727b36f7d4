using System.Threading.Tasks;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    /// <summary>
    /// Local store of the post drafts written on the device.
    /// </summary>
    public class BIUploadDraftService : Data<BIUploadDraft>
    {
        public static async Task<BIUploadDraftService> NewService()
        {
            var service = new BIUploadDraftService();
            await service.Init();
            return service;
        }
    }
}
