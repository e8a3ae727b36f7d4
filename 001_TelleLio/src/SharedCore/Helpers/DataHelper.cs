/*
 * Stores per-user data as JSON text files in the local application-data folder and merges incoming
 * appointment-related records into those caches. Every file name gets "_" plus the user id
 * appended, and each stored wrapper also carries the user id and a save time, which the readers
 * check before returning data. The Cache* methods share one pattern: read the cached list, replace
 * entries whose key matches an incoming item, append the rest, then write the whole list back.
 * CacheBIAppointment and CacheBIServiceConsultation flatten server objects into cached records and
 * pass them through CacheAppointmentReturnDeltas. Two BILastUpdate files let ShouldUpdateArea
 * compare local and server change times per key. Failures are logged and swallowed, so callers see
 * null, false or an unchanged cache instead of an exception.
 */
using TelleLio.Models.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharedCore.AuthServices;

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
        /// <summary>
        /// Writes the text to pFilename in the local application-data folder, creating or
        /// overwriting the file; WriteLine adds a trailing newline. Returns true only when the
        /// write completes, and false after printing the exception message.
        /// </summary>
        public static bool SaveSerializedToFile(string pFilename, string pSerializedObj)
        {
            bool returnvalue = false;

            try
            {
                string docpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string filepath = Path.Combine(docpath, pFilename);
                using (StreamWriter swr = new StreamWriter(filepath))
                {
                    swr.WriteLine(pSerializedObj);
                }

                returnvalue = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return returnvalue;
        }

        /// <summary>
        /// Deletes a file from the same folder SaveSerializedToFile writes to. File.Delete does not
        /// throw for an absent file, so a missing cache still reports true.
        /// </summary>
        private static bool DeleteCachedFile(string pFilename)
        {
            bool returnvalue = false;

            try
            {
                string docpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string filepath = Path.Combine(docpath, pFilename);
                File.Delete(filepath);
                returnvalue = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return returnvalue;
        }

        /// <summary>
        /// Wraps the list with the user id and the current local time and saves it as JSON. For
        /// example, "cached_blocks" for user 42 is written as "cached_blocks_42". Returns false for
        /// a null list, a user id of zero or below, or a failed write. An empty list is still
        /// written, but GetCachedListData will not return it.
        /// </summary>
        public static bool SaveCachedListData<T>(List<T> pData, string pFileName, long pUserId)
        {
            pFileName = pFileName + "_" + pUserId.ToString();

            if (pData != null && pUserId > 0)
            {
                try
                {
                    CachedListData<T> lobj = new CachedListData<T>();
                    lobj.LastRetrieved = DateTime.Now;
                    lobj.UserId = pUserId;
                    lobj.Data = pData;

                    string serialized = JsonConvert.SerializeObject(lobj);

                    return SaveSerializedToFile(pFileName, serialized);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the per-user file through GetSerializedFromFile and deserializes it. The result is
        /// returned only if the stored user id matches and the list has at least one item with a
        /// non-null first element. Otherwise, and on any read or parse error, it returns null.
        /// Callers treat null as "start from an empty list".
        /// </summary>
        public static CachedListData<T> GetCachedListData<T>(string pFileName, long pUserId)
        {
            pFileName = pFileName + "_" + pUserId.ToString();
            CachedListData<T> returnValue = null;
            try
            {
                string serialized = GetSerializedFromFile(pFileName);
                if (!string.IsNullOrEmpty(serialized))
                {
                    CachedListData<T> lobj = JsonConvert.DeserializeObject<CachedListData<T>>(serialized);
                    if (lobj != null && lobj.UserId == pUserId && lobj.Data != null && lobj.Data.Count > 0 && lobj.Data[0] != null)
                    {
                        returnValue = lobj;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return returnValue;
        }

        /// <summary>
        /// Single-object counterpart of SaveCachedListData with the same name suffix and guards.
        /// The save result is discarded, so a failed write shows only on the console.
        /// </summary>
        public static void SaveCachedData<T>(T pData, string pFileName, long pUserId)
        {
            pFileName = pFileName + "_" + pUserId.ToString();

            if (pData != null && pUserId > 0)
            {
                try
                {
                    CachedData<T> lobj = new CachedData<T>();
                    lobj.LastRetrieved = DateTime.Now;
                    lobj.UserId = pUserId;
                    lobj.Data = pData;

                    string serialized = JsonConvert.SerializeObject(lobj);

                    SaveSerializedToFile(pFileName, serialized);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Uses the same "_" plus id suffix as the savers, so it removes exactly the file they
        /// wrote for this key. It does nothing when pUserId is zero or negative.
        /// </summary>
        public static void DeleteCachedData(string pFileName, long pUserId)
        {
            pFileName = pFileName + "_" + pUserId.ToString();

            if (pUserId > 0)
            {
                try
                {
                    DeleteCachedFile(pFileName);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Unlike GetCachedListData, it only requires Data to be non-null and the stored user id to
        /// match; there is no emptiness test. Returns null on empty text, mismatched ids, or read
        /// and parse errors.
        /// </summary>
        public static CachedData<T> GetCachedData<T>(string pFileName, long pUserId)
        {
            pFileName = pFileName + "_" + pUserId.ToString();
            CachedData<T> returnValue = null;
            try
            {
                string serialized = GetSerializedFromFile(pFileName);
                if (!string.IsNullOrEmpty(serialized))
                {
                    CachedData<T> lobj = JsonConvert.DeserializeObject<CachedData<T>>(serialized);
                    if (lobj != null && lobj.UserId == pUserId && lobj.Data != null && lobj.Data != null)
                    {
                        returnValue = lobj;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return returnValue;
        }

        public static void SyncLastLocalUpdate(long pKey, LocalAuth pAuth)
        {
            SyncLastLocalUpdateWithDate(pKey, DateTime.Now, pAuth.UserId);
        }

        /// <summary>
        /// Read-modify-write of the user's "last_local_updates.txt" BILastUpdate. If the cache
        /// exists, pDate is recorded against pKey through AddUpdateFor and the whole object is
        /// saved back. Otherwise a new object holding only that entry is saved.
        /// </summary>
        public static void SyncLastLocalUpdateWithDate(long pKey, DateTime pDate, long pUserId)
        {
            try
            {
                //get the last local update
                var lastLocalUpdate = GetCachedData<BILastUpdate>("last_local_updates.txt", pUserId);
                // GetCachedData returns null for a missing, unreadable or other-user file, so any
                // of those cases starts a fresh BILastUpdate.
                if (lastLocalUpdate != null)
                {
                    //update it
                    var lsd = lastLocalUpdate.Data;
                    lsd.AddUpdateFor(pKey, pDate);
                    //save it
                    SaveCachedData(lsd, "last_local_updates.txt", pUserId);
                }
                else
                {
                    //create it
                    BILastUpdate lsu = new BILastUpdate();
                    lsu.AddUpdateFor(pKey, pDate);

                    //save it
                    SaveCachedData(lsu, "last_local_updates.txt", pUserId);
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Compares the local log written by SyncLastLocalUpdateWithDate with "last_updates.txt"
        /// for pKey. It returns false only when both files exist, the local time is not
        /// DateTime.MinValue, and the local time is at or after the other file's time. For example,
        /// local 10:05 against 10:00 gives false, while local 10:00 against 10:05 gives true.
        /// </summary>
        public static bool ShouldUpdateArea(long pKey, LocalAuth pAuth)
        {
            // Defaults to true in these cases: a missing or unreadable file, a local entry equal
            // to DateTime.MinValue, or an exception.
            bool returnVal = true;
            try
            {
                //get the last local update
                var lastLocalUpdate = GetCachedData<BILastUpdate>("last_local_updates.txt", pAuth.UserId);

                //get the last update
                var lastUpdate = GetCachedData<BILastUpdate>("last_updates.txt", pAuth.UserId);

                if (lastLocalUpdate != null && lastUpdate != null)
                {
                    var lastUpdateFor = lastLocalUpdate.Data.GetUpdateFor(pKey);
                    var currentUpdate = lastUpdate.Data.GetUpdateFor(pKey);

                    if (!lastUpdateFor.Equals(DateTime.MinValue))
                    {
                        //if local < last
                        if (lastUpdateFor < currentUpdate)
                        {
                            returnVal = true;
                        }
                        else
                        {
                            returnVal = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return returnVal;
        }

        /// <summary>
        /// Returns null when the user's local update file is missing or unreadable, or when an
        /// exception occurs.
        /// </summary>
        public static DateTime? GetLastLocalUpdateDate(long pKey, LocalAuth pAuth)
        {
            DateTime? returnVal = null;
            try
            {
                //get the last local update
                var lastLocalUpdate = GetCachedData<BILastUpdate>("last_local_updates.txt", pAuth.UserId);

                if (lastLocalUpdate != null)
                {
                    var lastUpdateFor = lastLocalUpdate.Data.GetUpdateFor(pKey);

                    // The value is wrapped without a DateTime.MinValue test, so the result is
                    // non-null whenever the file exists.
                    returnVal = new DateTime?(lastUpdateFor);
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return returnVal;
        }

        /// <summary>
        /// Merges each part of the return into its own per-user file in a fixed order:
        /// appointments, blocks, consultations, customers, employees, locations, services. Each
        /// part loads the cached list (or starts empty on null), replaces entries with a matching
        /// key, appends the rest, and saves. All parts share one try block, so an exception logs
        /// the error and skips every later part. Parts already saved stay written.
        /// </summary>
        public static void CacheAppointmentReturnDeltas(BICachedAppointmentReturn ret, LocalAuth pAuth)
        {
            try
            {
                //1. appointments
                CacheAppointmentDeltas(ret.Appointments.ToList(), pAuth);

                //2. blocked slots
                var cachedBlocks = GetCachedListData<BIAvailabilityBlock>("cached_blocks", pAuth.UserId);
                // A new list covers both a missing file and an empty stored list, since both read
                // back as null.
                List<BIAvailabilityBlock> blocks = new List<BIAvailabilityBlock>();
                if (cachedBlocks != null)
                {
                    blocks = cachedBlocks.Data;
                }

                foreach (var item in ret.BlockedAvailabilities)
                {
                    // Incoming blocks are matched against the list as it grows. If two incoming
                    // blocks share a BlockId, only the later one remains.
                    int idx = blocks.FindIndex(x => x.BlockId == item.BlockId);
                    if (idx >= 0)
                    {
                        blocks[idx] = item;
                    }
                    else
                    {
                        blocks.Add(item);
                    }
                }

                //now remove any blocks that are deactivated
                blocks = blocks.Where(x => x.Deactivated == false).ToList();

                // The filter runs after the merge, so an update that deactivates a cached block
                // removes it from the file.
                SaveCachedListData(blocks, "cached_blocks", pAuth.UserId);
                //END second

                //3. consultations
                var cachedConsults = GetCachedListData<BICachedAppointmentConsultation>("cached_consultations", pAuth.UserId);
                List<BICachedAppointmentConsultation> consults = new List<BICachedAppointmentConsultation>();

                if (cachedConsults != null)
                {
                    consults = cachedConsults.Data;
                }

                // Keyed on ServiceConsultationId. Unlike blocks, consultations are kept whatever
                // their state.
                foreach (var item in ret.InAppConsultations)
                {
                    int idx = consults.FindIndex(x => x.ServiceConsultationId == item.ServiceConsultationId);
                    if (idx >= 0)
                    {
                        consults[idx] = item;
                    }
                    else
                    {
                        consults.Add(item);
                    }
                }

                SaveCachedListData(consults, "cached_consultations", pAuth.UserId);
                //END thirds

                //4. appt customers
                List<BICachedAppointmentUser> customers = new List<BICachedAppointmentUser>();

                var cachedCustomers = GetCachedListData<BICachedAppointmentUser>("cached_appt_customers", pAuth.UserId);
                if (cachedCustomers != null)
                {
                    customers = cachedCustomers.Data;
                }

                // CacheBIAppointment adds one customer per appointment. A customer with three
                // appointments arrives three times: the first copy is appended, and the next two
                // replace it.
                foreach (var item in ret.Customers)
                {
                    int idx = customers.FindIndex(x => x.Id == item.Id);
                    if (idx >= 0)
                    {
                        customers[idx] = item;
                    }
                    else
                    {
                        customers.Add(item);
                    }
                }

                SaveCachedListData(customers, "cached_appt_customers", pAuth.UserId);
                //END forths

                //5. appt employees
                List<BICachedAppointmentUser> employees = new List<BICachedAppointmentUser>();

                var cachedEmployees = GetCachedListData<BICachedAppointmentUser>("cached_appt_employees", pAuth.UserId);
                if (cachedEmployees != null)
                {
                    employees = cachedEmployees.Data;
                }

                // Employees use a separate file from customers, so a customer and an employee with
                // the same Id do not overwrite each other.
                foreach (var item in ret.Employees)
                {
                    int idx = employees.FindIndex(x => x.Id == item.Id);
                    if (idx >= 0)
                    {
                        employees[idx] = item;
                    }
                    else
                    {
                        employees.Add(item);
                    }
                }

                SaveCachedListData(employees, "cached_appt_employees", pAuth.UserId);
                //END fifths

                //6. locations
                List<BICachedAppointmentLocation> locations = new List<BICachedAppointmentLocation>();

                var cachedLocs = GetCachedListData<BICachedAppointmentLocation>("cached_appt_locations", pAuth.UserId);
                if (cachedLocs != null)
                {
                    locations = cachedLocs.Data;
                }

                foreach (var item in ret.Locations)
                {
                    int idx = locations.FindIndex(x => x.LocationId == item.LocationId);
                    if (idx >= 0)
                    {
                        locations[idx] = item;
                    }
                    else
                    {
                        locations.Add(item);
                    }
                }

                SaveCachedListData(locations, "cached_appt_locations", pAuth.UserId);
                //END sixths

                //7.Services
                List<BICachedAppointmentService> services = new List<BICachedAppointmentService>();

                var cachedServices = GetCachedListData<BICachedAppointmentService>("cached_appt_services", pAuth.UserId);
                if(cachedServices != null)
                {
                    services = cachedServices.Data;
                }

                // For consultations, both the chosen and the suggested service arrive here.
                foreach(var item in ret.Services)
                {
                    int idx = services.FindIndex(x => x.ServiceId == item.ServiceId);
                    if(idx >= 0)
                    {
                        services[idx] = item;
                    }
                    else
                    {
                        services.Add(item);
                    }
                }

                SaveCachedListData(services, "cached_appt_services", pAuth.UserId);
                //END 7.Services
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Regular appointments are matched by AppointmentId. A class appointment instead replaces
        /// any cached one with the same service, calendar date, start time, employee and location,
        /// even if its AppointmentId differs.
        /// </summary>
        public static void CacheAppointmentDeltas(List<BICachedAppointment> appointments, LocalAuth pAuth)
        {
            try
            {
                var cachedBIData = GetCachedListData<BICachedAppointment>("cached_appointments", pAuth.UserId);

                // A null read starts from an empty list, so the save rebuilds the file from the
                // incoming appointments alone.
                List<BICachedAppointment> arr = new List<BICachedAppointment>();
                if (cachedBIData != null)
                {
                    arr = cachedBIData.Data;
                }

                foreach (var appt in appointments)
                {
                    //check if its a class appt or a service appt. If it's a class appt we need to set it differently.
                    if (!appt.IsClassAppointment)
                    {
                        int idx = arr.FindIndex(x => x.AppointmentId == appt.AppointmentId);
                        if (idx >= 0)
                        {
                            arr[idx] = appt;
                        }
                        else
                        {
                            arr.Add(appt);
                        }
                    }
                    else
                    {
                        //class appts
                        int idx = arr.FindIndex(x =>
                        {
                            // Only the Date part of AppointmentDate is compared; the times must
                            // match through StartTime.
                            if (x.ServiceId == appt.ServiceId)
                            {
                                if (x.AppointmentDate.Date == appt.AppointmentDate.Date && x.StartTime == appt.StartTime
                                    && x.EmployeeId == appt.EmployeeId && x.LocationId == appt.LocationId)
                                {
                                    return true;
                                }
                            }

                            return false;
                        });
                        if (idx >= 0)
                        {
                            arr[idx] = appt;
                        }
                        else
                        {
                            arr.Add(appt);
                        }
                    }
                }

                // This runs on the merged list, so an incoming appointment with StatusId 5 also
                // removes the cached copy it just replaced.
                arr = arr.Where(x => x.StatusId != 5).ToList();

                SaveCachedListData(arr, "cached_appointments", pAuth.UserId);
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Same BlockId upsert as in CacheAppointmentReturnDeltas, but without dropping deactivated
        /// blocks.
        /// </summary>
        public static void CacheBlockedSlotDeltas(List<BIAvailabilityBlock> blocks, LocalAuth pAuth)
        {
            try
            {
                var cached = GetCachedListData<BIAvailabilityBlock>("cached_blocks", pAuth.UserId);
                
                List<BIAvailabilityBlock> cacheData = new List<BIAvailabilityBlock>();

                if (cached != null)
                {
                    cacheData = cached.Data;
                }

                foreach (var item in blocks)
                {
                    int idx = cacheData.FindIndex(x => x.BlockId == item.BlockId);
                    if (idx >= 0)
                    {
                        cacheData[idx] = item;
                    }
                    else
                    {
                        cacheData.Add(item);
                    }
                }

                SaveCachedListData(cacheData, "cached_blocks", pAuth.UserId);
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }


        //pItems passed may or may not contain the same object.
        public static BICachedAppointmentReturn CacheBIAppointment(List<BIAppointment> pItems, LocalAuth pAuth)
        {
            //A. ARRAYS
            List<BICachedAppointment> cachedAppts = new List<BICachedAppointment>();
            List<BICachedAppointmentUser> customers = new List<BICachedAppointmentUser>();
            List<BICachedAppointmentUser> employees = new List<BICachedAppointmentUser>();
            List<BICachedAppointmentService> services = new List<BICachedAppointmentService>();
            List<BICachedAppointmentLocation> locations = new List<BICachedAppointmentLocation>();

            // Each appointment yields five records: the appointment plus a customer, an employee,
            // a service and a location copied from its fields. Nothing is deduplicated here.
            // Repeats collapse in the key-based merge, and the lists that were cached are also the
            // ones returned.
            foreach (var appt in pItems)
            {
                // MobileAddress is stored as the ToBlockString text, or as an empty string when
                // there is no address.
                BICachedAppointment cAppt = new BICachedAppointment()
                {
                    AppointmentId = appt.AppointmentId,
                    AppointmentDate = appt.AppointmentDate,
                    ArrivalReceived = appt.ArrivalReceived,
                    ArrivalReceivedOn = appt.ArrivalReceivedOn,
                    CancellationReceived = appt.CancellationReceived,
                    CancellationReceivedOn = appt.CancellationReceivedOn,
                    ConfirmationReceived = appt.ConfirmationReceived,
                    ConfirmationReceivedOn = appt.ConfirmationReceivedOn,
                    ReminderSent = appt.ReminderSent,
                    ReminderSentOn = appt.ReminderSentOn,
                    CheckedIn = appt.CheckedIn,
                    CheckedInOn = appt.CheckedInOn,
                    CancelledBy = appt.CancelledBy,
                    CancelledOn = appt.CancelledOn,
                    CompanyId = appt.CompanyId,
                    CustomerId = appt.CustomerId,
                    EmployeeId = appt.EmployeeId,
                    LocationId = appt.LocationId,
                    StartTime = appt.StartTime,
                    EndTime = appt.EndTime,
                    StatusId = appt.StatusId,
                    Paid = appt.Paid,
                    Price = appt.Price,
                    Balance = appt.Balance,
                    IsMobile = appt.IsMobile,
                    MobileAddress = appt.MobileAddress != null ? appt.MobileAddress.ToBlockString() : "",
                    IsClassAppointment = appt.IsClassAppointment,
                    MaxParticipants = appt.MaxParticipants,
                    NumberOfParticipants = appt.NumberOfParticipants,
                    ServiceId = appt.ServiceId
                };
                cachedAppts.Add(cAppt);

                // A null CustomerLastChangedOn is stored as DateTime.MinValue, and the employee
                // record below does the same.
                BICachedAppointmentUser cUser = new BICachedAppointmentUser()
                {
                    Id = appt.CustomerId,
                    FirstName = appt.CustomerFirstName,
                    LastName = appt.CustomerLastName,
                    LastChangedOn = appt.CustomerLastChangedOn ?? DateTime.MinValue,
                    HasPhoto = appt.CustomerHasPhoto
                };
                customers.Add(cUser);

                BICachedAppointmentUser eUser = new BICachedAppointmentUser()
                {
                    Id = appt.EmployeeId,
                    FirstName = appt.EmployeeFirstName,
                    LastName = appt.EmployeeLastName,
                    LastChangedOn = appt.EmployeeLastChangedOn ?? DateTime.MinValue,
                    HasPhoto = appt.EmployeeHasPhoto
                };
                employees.Add(eUser);
                

                BICachedAppointmentService s = new BICachedAppointmentService()
                {
                    ServiceId = appt.ServiceId,
                    ServiceName = appt.ServiceName,
                    Colour = appt.Colour
                };
                services.Add(s);

                BICachedAppointmentLocation l = new BICachedAppointmentLocation()
                {
                    LocationId = appt.LocationId,
                    LocationName = appt.LocationName,
                };
                locations.Add(l);
            }
            //END ARRAYS
            //END A

            BICachedAppointmentReturn ret = new BICachedAppointmentReturn()
            {
                Appointments = cachedAppts,
                Customers = customers,
                Employees = employees,
                Services = services,
                Locations = locations
            };

            // CacheAppointmentReturnDeltas logs its own errors, so ret is returned even if caching
            // failed.
            CacheAppointmentReturnDeltas(ret, pAuth);

            return ret;
        }

        /// <summary>
        /// Builds the same kind of return as CacheBIAppointment, filling InAppConsultations instead
        /// of Appointments. A missing service, suggested service, location, customer or employee
        /// leaves its id at 0 and adds no side record.
        /// </summary>
        public static BICachedAppointmentReturn CacheBIServiceConsultation(List<BIServiceConsultation> pItems, LocalAuth pAuth)
        {
            List<BICachedAppointmentConsultation> consults = new List<BICachedAppointmentConsultation>();
            List<BICachedAppointmentUser> customers = new List<BICachedAppointmentUser>();
            List<BICachedAppointmentUser> employees = new List<BICachedAppointmentUser>();
            List<BICachedAppointmentService> services = new List<BICachedAppointmentService>();
            List<BICachedAppointmentLocation> locations = new List<BICachedAppointmentLocation>();

            foreach (var item in pItems)
            {
                BICachedAppointmentConsultation consult = new BICachedAppointmentConsultation
                {
                    ServiceConsultationId = item.ServiceConsultationId,
                    CreatedOn = item.CreatedOn,
                    StatusId = item.Status,
                    SuggestedServiceId = item.SuggestedService != null ? item.SuggestedService.ServiceId : 0,
                    ServiceId = item.Service != null ? item.Service.ServiceId : 0,
                    LocationId = item.Location != null ? item.Location.LocationId : 0,
                    CompanyId = item.CompanyId,
                    CustomerId = item.Customer != null ? item.Customer.UserId : 0,
                    SelectedEmployeeId = item.SelectedEmployee != null ? item.SelectedEmployee.EmployeeId : 0,
                    UnreadChatCount = item.UnreadChatCount
                };
                consults.Add(consult);

                if (item.Customer != null)
                {
                    BICachedAppointmentUser cUser = new BICachedAppointmentUser()
                    {
                        Id = item.Customer.UserId,
                        FirstName = item.Customer.FirstName,
                        LastName = item.Customer.LastName,
                        LastChangedOn = item.Customer.LastUpdate,
                        HasPhoto = item.Customer.HasProfilePhoto
                    };
                    customers.Add(cUser);
                }

                if (item.SelectedEmployee != null)
                {
                    BICachedAppointmentUser eUser = new BICachedAppointmentUser()
                    {
                        Id = item.SelectedEmployee.EmployeeId,
                        FirstName = item.SelectedEmployee.FirstName,
                        LastName = item.SelectedEmployee.LastName,
                        LastChangedOn = item.SelectedEmployee.LastUpdate,
                        HasPhoto = item.SelectedEmployee.HasProfilePhoto
                    };
                    employees.Add(eUser);
                }

                if(item.Service != null)
                {
                    BICachedAppointmentService s = new BICachedAppointmentService
                    {
                        ServiceId = item.Service.ServiceId,
                        ServiceName = item.Service.ServiceName,
                        Colour = item.Service.Colour
                    };
                    services.Add(s);
                }

                // The suggested service becomes its own service record. If it shares an id with
                // the chosen service, the merge keeps only one.
                if (item.SuggestedService != null)
                {
                    BICachedAppointmentService s = new BICachedAppointmentService
                    {
                        ServiceId = item.SuggestedService.ServiceId,
                        ServiceName = item.SuggestedService.ServiceName,
                        Colour = item.SuggestedService.Colour
                    };
                    services.Add(s);
                }

                if (item.Location != null)
                {
                    BICachedAppointmentLocation l = new BICachedAppointmentLocation()
                    {
                        LocationId = item.Location.LocationId,
                        LocationName = item.Location.LocationName,
                    };
                    locations.Add(l);
                }
            }

            BICachedAppointmentReturn ret = new BICachedAppointmentReturn()
            {
                InAppConsultations = consults,
                Customers = customers,
                Employees = employees,
                Services = services,
                Locations = locations
            };

            CacheAppointmentReturnDeltas(ret, pAuth);

            return ret;
        }

        public static void RemoveBlockedSlotFromCache(long pBlockId, LocalAuth pAuth)
        {
            try
            {
                var cached = GetCachedListData<BIAvailabilityBlock>("cached_blocks", pAuth.UserId);
                List<BIAvailabilityBlock> cacheData = new List<BIAvailabilityBlock>();

                if (cached != null)
                {
                    cacheData = cached.Data;
                }

                // An empty list, whether never read or emptied by the removal, is still written.
                // That file then reads back as null, just like having no cache.
                if(cacheData.Count > 0)
                {
                    cacheData = cacheData.Where(x => x.BlockId != pBlockId).ToList();
                }
                

                SaveCachedListData(cacheData, "cached_blocks", pAuth.UserId);
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Adds pDate to the user's "cached_history_months" list unless an equal value is already
        /// present, then saves the list.
        /// </summary>
        public static void TrackMonthDownloaded(DateTime pDate, LocalAuth pAuth)
        {
            try
            {
                var history = GetCachedListData<DateTime>("cached_history_months", pAuth.UserId);
                List<DateTime> months = new List<DateTime>();

                if (history != null)
                {
                    months = history.Data;
                }

                // Contains uses full DateTime equality. Values in the same month with a different
                // day or time of day are stored as separate entries, so a month is recorded once
                // only if each caller passes the same normalized value.
                if(!months.Contains(pDate))
                {
                    months.Add(pDate);
                }

                SaveCachedListData<DateTime>(months, "cached_history_months", pAuth.UserId);

            }
            catch(Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }
    }
}
