/*
 * Syncs the local APPActivityHistory table with a batch of BIActivityHistory items and reads it
 * back ordered by date. NewService awaits Init before returning, so its repository passes the
 * initialization guard.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.AuthServices;
using SharedCore.Helper;

namespace SharedCore.DataServices.Implementation
{
    public class APPActivityHistoryService : Data<APPActivityHistory>
    {
        public APPActivityHistoryService() : base()
        {

        }

        public static async Task<APPActivityHistoryService> NewService()
        {
            APPActivityHistoryService service = new APPActivityHistoryService();

            await service.Init();

            return service;
        }

        public async Task UpdateUserActivityHistory(List<BIActivityHistory> pItems)
        {
            try
            {
                var added = new List<APPActivityHistory>();

                // Uninitialized: nothing is upserted, GetAll returns null, Except on null throws,
                // and the catch only prints it, so nothing is deleted.
                if (Initialized)
                {
                    foreach (var historyItem in pItems)
                    {
                        var appSvc = new APPActivityHistory(historyItem);
                        await InsertOrReplace(appSvc);
                        added.Add(appSvc);
                    }
                }

                // Read after the upserts, so the batch's rows are present. Example: stored ids 1,
                // 2, 3 and a batch of 2, 3, 4 gives 4 inserted, 2 and 3 updated, and 1 deleted.
                var dbview = await GetAll();
                var notification = dbview;
                // Except uses APPActivityHistory equality (by ActivityHistoryId), so only rows
                // missing from this batch land in deleteList.
                var deleteList = notification.Except(added).ToList();
                await DeleteAll(deleteList);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The stored history, newest first; an empty pType gives every reference type.
        /// </summary>
        public async Task<List<APPActivityHistory>> GetUserActivityHistory(LocalAuth pAuth, string pType)
        {
            // A null pType is handled the same as an empty one.
            if (string.IsNullOrEmpty(pType))
            {
                return await Get<System.DateTime>(null, x => x.Date, false);
            }
            return await Get<System.DateTime>(x => x.ReferenceType == pType, x => x.Date, false);
        }
    }
}
