/*
 * Keeps the local activity-history table in step with a list of BIActivityHistory items.
 * NewService builds the service and awaits Init so the base Data calls run instead of being
 * refused. UpdateUserActivityHistory then converts and upserts each item, reloads every stored row
 * and deletes the rows that Except does not match to an item just written, using the type's own
 * equality.
 */
using Newtonsoft.Json;
using TelleLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class APPActivityHistoryService : Data<APPActivityHistory>
    {
        public APPActivityHistoryService() { }

        public static async Task<APPActivityHistoryService> NewService()
        {
            var service = new APPActivityHistoryService();
            await service.Init();
            return service;
        }


        public async Task UpdateUserActivityHistory(List<TelleLio.Models.Models.BIActivityHistory> pItems)
        {
            try
            {
                
                var added = new List<SharedCore.Domain.APPActivityHistory>();

                // When the service is not initialized, nothing is added and the deletion step
                // below is skipped.
                if (Initialized == true)
                {
                    foreach (var item in pItems)
                    {

                        var appSvc = new SharedCore.Domain.APPActivityHistory(item); ;

                        // InsertOrReplace tries Update first and inserts only when no row was
                        // updated.
                        await InsertOrReplace(appSvc);

                        added.Add(appSvc);
                    }
                }

                if (Initialized != true)
                    return;

                var existing = await GetAll();

                // With an empty pItems, added stays empty, so Except returns every stored row and
                // DeleteAll removes them all; any exception, including one from a null pItems, is
                // caught below and only its stack trace is printed.
                var ids = existing.Except(added).ToList();

                await DeleteAll(ids);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

       

    }
}
