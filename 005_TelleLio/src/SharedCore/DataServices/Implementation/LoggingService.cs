using System.Threading.Tasks;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class LoggingService : Data<LogItem>
    {
        public LoggingService() : base()
        {
        }

        public static async Task<LoggingService> NewService()
        {
            LoggingService service = new LoggingService();
            await service.Init();
            return service;
        }
    }
}
