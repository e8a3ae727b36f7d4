/*
 * Replaces a company's locally stored class schedules with a list received from the API. It builds
 * an APPClassSchedule from each BIClass, writes it through the inherited Data<APPClassSchedule>
 * store, then deletes the company's stored schedules that are not in the written set. Exceptions
 * are caught and only their stack trace is written to the console, so callers never see a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelleLio.Models.Models;
using SharedCore.Domain;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class APPClassService : Data<APPClassSchedule>
    {
        #region Constructors

        public APPClassService() { }

        #endregion

        #region Service Factories

        /// <summary>
        /// Instantiate and creates a new @APPClassService
        /// </summary>
        public static async Task<APPClassService> NewService()
        {
            var service = new APPClassService();
            // Init is awaited before the service is returned, because UpdateCompanyClasses checks
            // Initialized and silently does nothing without it.
            await service.Init();
            return service;
        }

        #endregion

        #region

        /// <summary>
        /// Takes Current Company Classes From API And Updates Local Database
        /// </summary>
        /// <returns>
        /// A Task to be awaited containing nothing or null 
        /// </returns>
        public async Task UpdateCompanyClasses(List<BIClass> pClasses, long pCompanyId)
        {
            try
            {
                // Holds every schedule written in this call so the later Except can tell which
                // stored rows are no longer in the API list.
                List<APPClassSchedule> saved = new List<APPClassSchedule>();
                if (Initialized)
                {
                    var locService = await APPCompanyLocationService.NewService();
                    foreach (var c in pClasses)
                    {
                        APPClassSchedule toBeSaved = new APPClassSchedule(c);
                        await InsertOrReplace(toBeSaved);
                        saved.Add(toBeSaved);
                    }
                    // Stored schedules for pCompanyId, minus those equal to a written one under
                    // APPClassSchedule's equality, are deleted. For example, if A and B are
                    // written and A, B and C are stored, C is deleted. An empty pClasses list
                    // deletes all of the company's schedules.
                    List<APPClassSchedule> toBeDeleted = (await Get(q => q.CompanyId == pCompanyId, q => q.ClassId, true)).Except(saved).ToList();
                    await DeleteAll(toBeDeleted);
                }
            }
            catch (Exception e)
            {
                // If a write throws partway through the loop, the earlier writes stay and the
                // deletion step is skipped.
                Console.WriteLine(e.StackTrace);
            }
        }

        #endregion
    }
}
