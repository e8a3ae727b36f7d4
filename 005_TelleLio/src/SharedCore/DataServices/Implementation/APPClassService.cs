/*
 * Keeps one company's stored class schedules in step with an incoming list of BIClass items. Each
 * item becomes an APPClassSchedule and is inserted or replaced. Stored schedules for that company
 * that are not among the saved ones are then deleted. Instances come from NewService, which awaits
 * Init before returning.
 */
using TelleLio.Models.Models;
using SharedCore.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class APPClassService : Data<APPClassSchedule>
    {
        public APPClassService() : base() { }
        public static async Task<APPClassService> NewService()
        {
            // New up an instance
            var service = new APPClassService();

            // Initialize
            await service.Init();

            // Return new instance
            return service;
        }

        /// <summary>
        /// Failures anywhere in the body are caught and their stack trace is written to the
        /// console, so callers see no exception from this method.
        /// </summary>
        public async Task UpdateCompanyClasses(List<BIClass> pClasses, long pCompanyId)
        {
            try
            {
                // Create list of current APPClassSchedules
                // to get rid of old data after
                List<APPClassSchedule> currentAPPClassSchedule = new List<APPClassSchedule>();
                if (Initialized)
                {
                    // Create the company location service
                    APPCompanyLocationService appCompanyLocationService = await APPCompanyLocationService.NewService();
                    
                    // Go through each class
                    foreach (var class1 in pClasses)
                    {
                        APPClassSchedule toBeSaved = new APPClassSchedule(class1);
                        await InsertOrReplace(
                            toBeSaved);
                        currentAPPClassSchedule.Add(toBeSaved);
                    }
                }
                // This lookup and the delete below sit outside the Initialized check, so they run
                // in either case. Except keeps the stored schedules that are not matched, by
                // APPClassSchedule's own equality, in the list built above.
                var curClass = await Get(x => x.CompanyId == pCompanyId, x => x.ClassId, true);
                List<APPClassSchedule> unnecessaryClassSchedules = (curClass).Except(currentAPPClassSchedule).ToList();
                await DeleteAll(unnecessaryClassSchedules);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }
    }
}
