/*
 * Keeps the local store of one company's packages in step with a list of BIPackage items.
 * NewService creates the service and awaits Init before returning it. UpdateCompanyPackages does
 * nothing unless Initialized is set, so instances should come from NewService. Each incoming
 * package is converted and saved with InsertOrReplace, and then that company's stored rows that
 * are not among the saved ones are deleted.
 */
using System;
using System.Collections.Generic;
using TelleLio.Models.Models;
using SharedCore.Domain;
using System.Threading.Tasks;
using System.Linq;

namespace SharedCore.DataServices.Implementation
    {
    public class APPPackageService : Data<APPPackage>
        {
        

        public APPPackageService()
            {

            } //end constructor 


        public static async Task<APPPackageService> NewService ()
            {
            APPPackageService Service = new APPPackageService ();
            await Service.Init ();
            return Service; 
            }



        public async Task UpdateCompanyPackages(List<BIPackage> pItems, long pCompanyId)
            {
            try
                {
                List<APPPackage> UpdatedPackages = new List<APPPackage>();

                if (Initialized)
                    {
                    APPCompanyLocationService ClService = await APPCompanyLocationService.NewService();
                    foreach (BIPackage package in pItems)
                        {
                        APPPackage AppPackage = new APPPackage(package);
                        // ItemSummary is flattened into one comma-joined string, so a summary of A
                        // and B is stored as "A,B".
                        AppPackage.ItemSummaryStr = String.Join(",", package.ItemSummary.ToArray());
                        await InsertOrReplace(AppPackage);
                        UpdatedPackages.Add(AppPackage);
                        } //end foreach 

                    List<APPPackage> PackagesToRemove;
                    List<APPPackage> ExistingPackages = await Get(x => x.CompanyId == pCompanyId, x => x.PackageId, true) ;
                    // Rows stored for the company but not matched by Except to a package saved
                    // above are the ones deleted.
                    PackagesToRemove = ExistingPackages.Except(UpdatedPackages).ToList();
                    await DeleteAll(PackagesToRemove);
                    UpdatedPackages = null;

                    } //end Initialized
                }
            catch(Exception ex)
                {
                // Failures are only written to the console and the task still completes normally,
                // so a caller cannot tell a partial update from a full one.
                System.Console.WriteLine(ex.StackTrace);
                }
            
            }
        }
    }
