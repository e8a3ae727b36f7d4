/*
 * Keeps a per-user, file-based cache in the app's personal folder. Callers pass a base name and a
 * user id, and every public method stores the data under "base_userId", wrapped with the user id
 * and a retrieval timestamp. Saves serialise to JSON and overwrite the file; loads deserialise it
 * and reject data from another user or an empty payload. On top of this, a set of merge methods
 * read a cached list, upsert incoming items by key, and write the list back. These merges cover
 * appointments, blocks, consultations, users, locations and services. Two date maps record per-key
 * local and server update times, and ShouldUpdateArea compares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using SharedCore.AuthServices;

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
        /// <summary>
        /// Writes the text to pFilename inside the Personal special folder, replacing any existing
        /// file, since StreamWriter opens it for overwrite. WriteLine appends a newline after the
        /// payload. Returns true only when the write completes; any exception is printed to the
        /// console and gives false.
        /// </summary>
        public static bool SaveSerializedToFile(string pFilename, string pSerializedObj)
        {
            bool lResult = false;

            try
            {

                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string filename = Path.Combine(path, pFilename);

                using (var streamWriter = new StreamWriter(filename))
                {
                    streamWriter.WriteLine(pSerializedObj);
                }

                lResult = true;

            }
            catch (Exception e)
            {

                Console.WriteLine(e.Message);

            }

            return lResult;
        }

        /// <summary>
        /// Builds the path the same way as SaveSerializedToFile, so the two always address the same
        /// file. File.Delete does not throw when the file is absent, so a missing file still
        /// returns true; other failures are printed and return false.
        /// </summary>
        private static bool DeleteCachedFile(string pFilename)
        {
            bool lResult = false;

            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string filename = Path.Combine(path, pFilename);
                File.Delete(filename);

                lResult = true;

            }
            catch (Exception e)
            {

                Console.WriteLine(e.Message);

            }

            return lResult;
        }

        /// <summary>
        /// Returns false without writing when pData is null or pUserId is zero or negative. An
        /// empty list is still written, but GetCachedListData treats an empty list as no cache.
        /// </summary>
        public static bool SaveCachedListData<T>(List<T> pData, string pFileName, long pUserId)
        {
            // The user id suffix keeps each user's cache separate, e.g. "cached_blocks" with user
            // 42 becomes "cached_blocks_42". Every read and write in this class builds the name
            // the same way.
            pFileName = pFileName + "_" + pUserId.ToString();

            if(pData != null && pUserId > 0)
            {
                try
                {
                    // LastRetrieved is the local time of this save, not of the server fetch.
                    var lData = new CachedListData<T>() { LastRetrieved = DateTime.Now, UserId = pUserId, Data = pData };
                    var lSerializedObj = JsonConvert.SerializeObject(lData);

                    return SaveSerializedToFile(pFileName, lSerializedObj);
                }
                catch (Exception e)
                {

                    Console.WriteLine(e.Message);

                }
            }

            return false;
        }

        /// <summary>
        /// Returns null when nothing comes back from GetSerializedFromFile, when deserialisation
        /// fails, or when the stored UserId differs from pUserId. It also returns null when Data is
        /// null, empty, or starts with a null element. Callers in this class treat null as an empty
        /// list.
        /// </summary>
        public static CachedListData<T> GetCachedListData<T>(string pFileName, long pUserId)
        {
            pFileName = pFileName + "_" + pUserId.ToString();

            CachedListData<T> lReturn = null;

            try
            {
                var lFromFile = GetSerializedFromFile(pFileName);

                if (!string.IsNullOrEmpty(lFromFile))
                {
                    var lFile = JsonConvert.DeserializeObject<CachedListData<T>>(lFromFile);

                    // The UserId check rejects a file whose contents belong to a different user
                    // even though the name matched.
                    if (lFile != null && lFile.UserId == pUserId && lFile.Data != null && lFile.Data.Count > 0 && lFile.Data[0] != null)
                    {
                        lReturn = lFile;
                    }
                }
            }
            catch (Exception e)
            {

                Console.WriteLine(e.Message);

            }

            return lReturn;
        }

        /// <summary>
        /// Same guard as SaveCachedListData (null data or non-positive user id skips the write),
        /// but the success flag from SaveSerializedToFile is discarded.
        /// </summary>
        public static void SaveCachedData<T>(T pData, string pFileName, long pUserId)
        {
            pFileName = pFileName + "_" + pUserId.ToString();

            if (pData != null && pUserId > 0)
            {
                try
                {
                    var lData = new CachedData<T>() { LastRetrieved = DateTime.Now, UserId = pUserId, Data = pData };
                    var lSerializedObj = JsonConvert.SerializeObject(lData);

                    SaveSerializedToFile(pFileName, lSerializedObj);
                }
                catch (Exception e)
                {

                    Console.WriteLine(e.Message);

                }
            }
        }

        /// <summary>
        /// Does nothing for a non-positive user id. The result of DeleteCachedFile is ignored, so
        /// callers cannot tell whether the file was removed.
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
                catch (Exception e)
                {

                    Console.WriteLine(e.Message);

                }
            }
        }

        /// <summary>
        /// Unlike GetCachedListData, any non-null Data is accepted; there is no emptiness check on
        /// the payload.
        /// </summary>
        public static CachedData<T> GetCachedData<T>(string pFileName, long pUserId)
        {
            pFileName = pFileName + "_" + pUserId.ToString();

            CachedData<T> lReturn = null;

            try
            {
                var lFromFile = GetSerializedFromFile(pFileName);

                if (!string.IsNullOrEmpty(lFromFile))
                {
                    var lFile = JsonConvert.DeserializeObject<CachedData<T>>(lFromFile);

                    if (lFile != null && lFile.UserId == pUserId && lFile.Data != null && lFile.Data != null)
                    {
                        lReturn = lFile;
                    }
                }
            }
            catch (Exception e)
            {

                Console.WriteLine(e.Message);

            }

            return lReturn;
        }

        /// <summary>
        /// Stamps pKey with the current local time in the local-update map for the signed-in user.
        /// </summary>
        public static void SyncLastLocalUpdate(long pKey, LocalAuth pAuth)
        {
            DataHelper.SyncLastLocalUpdateWithDate(pKey, DateTime.Now, pAuth.UserId);
        }

        /// <summary>
        /// Read-modify-write of the "last_local_updates.txt" map. If the cached map cannot be
        /// loaded, a fresh map holding only this key is saved. Any entries in the old, unreadable
        /// file are then lost. Exceptions go to AccountHandler.LogError rather than the console.
        /// </summary>
        public static void SyncLastLocalUpdateWithDate(long pKey, DateTime pDate, long pUserId)
        {
            try
            {
                var lLastLocaleUpdate = DataHelper.GetCachedData<BILastUpdate>("last_local_updates.txt", pUserId);

                if (lLastLocaleUpdate != null)
                {
                    var lData = lLastLocaleUpdate.Data;
                    lData.AddUpdateFor(pKey, pDate);

                    DataHelper.SaveCachedData<BILastUpdate>(lData, "last_local_updates.txt", pUserId);
                }
                else
                {
                    var lData = new BILastUpdate();
                    lData.AddUpdateFor(pKey, pDate);

                    DataHelper.SaveCachedData<BILastUpdate>(lData, "last_local_updates.txt", pUserId);
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Defaults to true, so the area is refreshed whenever either map is missing, unreadable,
        /// or the local entry equals DateTime.MinValue. Otherwise it returns true only when the
        /// local time is strictly earlier than the server's. Example: local 10:00 and server 11:00
        /// gives true; local 11:00 and server 10:00, or both 11:00, gives false.
        /// </summary>
        public static bool ShouldUpdateArea(long pKey, LocalAuth pAuth)
        {
            bool lReturn = true;

            try
            {
                var lLastLocaleUpdate = DataHelper.GetCachedData<BILastUpdate>("last_local_updates.txt", pAuth.UserId);
                // "last_updates.txt" holds the server-side times, written elsewhere. Both maps are
                // keyed by the same pKey values.
                var lLastUpdate = DataHelper.GetCachedData<BILastUpdate>("last_updates.txt", pAuth.UserId);

                if (lLastLocaleUpdate != null && lLastUpdate != null)
                {
                    var lInternalData = lLastLocaleUpdate.Data.GetUpdateFor(pKey);
                    var lExternalData = lLastUpdate.Data.GetUpdateFor(pKey);

                    if (!lInternalData.Equals(DateTime.MinValue))
                    {

                        if (lInternalData < lExternalData)
                        {
                            lReturn = true;
                        }
                        else
                        {
                            lReturn = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return lReturn;
        }

        /// <summary>
        /// Returns null only when the local map cannot be loaded or an exception is logged.
        /// Otherwise it returns whatever GetUpdateFor gives for pKey.
        /// </summary>
        public static DateTime? GetLastLocalUpdateDate(long pKey, LocalAuth pAuth)
        {
            DateTime? lReturn = null;

            try
            {
                var lLastLocaleUpdate = DataHelper.GetCachedData<BILastUpdate>("last_local_updates.txt", pAuth.UserId);

                if (lLastLocaleUpdate != null)
                {
                    var lSelDate = lLastLocaleUpdate.Data.GetUpdateFor(pKey);

                    lReturn = lSelDate;
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return lReturn;
        }     

		/// <summary>
		/// Merges one fetched batch into six cached lists in a fixed order: appointments, blocks,
		/// consultations, customers, employees, locations, services. All of it runs in one try
		/// block, so an exception stops the remaining lists. Lists already saved by then keep their
		/// new contents.
		/// </summary>
		public static void CacheAppointmentReturnDeltas(BICachedAppointmentReturn ret, LocalAuth pAuth)
		{
            try
            {				
				DataHelper.CacheAppointmentDeltas(ret.Appointments.ToList(), pAuth);

				//Blocks
				var lCachedBlocks = DataHelper.GetCachedListData<BIAvailabilityBlock>("cached_blocks", pAuth.UserId);
				// A null cache result (absent, unreadable or empty file) starts from an empty
				// list, so the merge still writes the incoming items.
				var lBlocks = lCachedBlocks != null ? lCachedBlocks.Data : new List<BIAvailabilityBlock>();

				foreach (var item in ret.BlockedAvailabilities)
				{
					// Upsert by key: an existing entry is replaced wholesale, otherwise the item
					// is appended. If the batch repeats a key, the later item overwrites the
					// earlier one, so the list keeps one entry per key.
					int lIndex = lBlocks.FindIndex(x => x.BlockId == item.BlockId);

					if (lIndex >= 0)
					{
						lBlocks[lIndex] = item;
					}
					else
					{
						lBlocks.Add(item);
					}
				}

				// Filtering after the merge means an incoming block with Deactivated set replaces
				// and thereby removes the cached copy.
				lBlocks = lBlocks.Where(x => x.Deactivated == false).ToList();

				DataHelper.SaveCachedListData<BIAvailabilityBlock>(lBlocks, "cached_blocks", pAuth.UserId);
				
				//Consultations
				var lCachedConsultations = DataHelper.GetCachedListData<BICachedAppointmentConsultation>("cached_consultations", pAuth.UserId);
				var lConsultations = lCachedConsultations != null ? lCachedConsultations.Data : new List<BICachedAppointmentConsultation>();

				// Consultations are upserted by ServiceConsultationId with no status filter, so
				// none are dropped here.
				foreach (var item in ret.InAppConsultations)
				{
					int lIndex = lConsultations.FindIndex(x => x.ServiceConsultationId == item.ServiceConsultationId);

					if (lIndex >= 0)
					{
						lConsultations[lIndex] = item;
					}
					else
					{
						lConsultations.Add(item);
					}
				}

				DataHelper.SaveCachedListData<BICachedAppointmentConsultation>(lConsultations, "cached_consultations", pAuth.UserId);

				//Users
				var lCustomers = new List<BICachedAppointmentUser>();
				var lCachedCustomers = DataHelper.GetCachedListData<BICachedAppointmentUser>("cached_appt_customers", pAuth.UserId);
				var lCustomersList = lCachedCustomers != null ? lCachedCustomers.Data : new List<BICachedAppointmentUser>();

				// CacheBIAppointment adds one customer per appointment, so the same customer can
				// arrive many times. This upsert by Id collapses them to a single entry.
				foreach (var item in ret.Customers)
				{
					int lIndex = lCustomersList.FindIndex(x => x.Id == item.Id);

					if (lIndex >= 0)
					{
						lCustomersList[lIndex] = item;
					}
					else
					{
						lCustomersList.Add(item);
					}
				}

				DataHelper.SaveCachedListData<BICachedAppointmentUser>(lCustomersList, "cached_appt_customers", pAuth.UserId);

				var lEmployees = new List<BICachedAppointmentUser>();
				var lCachedEmployees = DataHelper.GetCachedListData<BICachedAppointmentUser>("cached_appt_employees", pAuth.UserId);
				var lEmployeesList = lCachedEmployees != null ? lCachedEmployees.Data : new List<BICachedAppointmentUser>();

				// Employees go to a separate file from customers even though both use
				// BICachedAppointmentUser and match on Id.
				foreach (var item in ret.Employees)
				{
					int lIndex = lEmployeesList.FindIndex(x => x.Id == item.Id);

					if (lIndex >= 0)
					{
						lEmployeesList[lIndex] = item;
					}
					else
					{
						lEmployeesList.Add(item);
					}
				}

				DataHelper.SaveCachedListData<BICachedAppointmentUser>(lEmployeesList, "cached_appt_employees", pAuth.UserId);

				//Locations
				var lLocations = new List<BICachedAppointmentLocation>();
				var lCachedLocations = DataHelper.GetCachedListData<BICachedAppointmentLocation>("cached_appt_locations", pAuth.UserId);
				var lLocationsList = lCachedLocations != null ? lCachedLocations.Data : new List<BICachedAppointmentLocation>();

				foreach (var item in ret.Locations)
				{
					int lIndex = lLocationsList.FindIndex(x => x.LocationId == item.LocationId);

					if (lIndex >= 0)
					{
						lLocationsList[lIndex] = item;
					}
					else
					{
						lLocationsList.Add(item);
					}
				}

				DataHelper.SaveCachedListData<BICachedAppointmentLocation>(lLocationsList, "cached_appt_locations", pAuth.UserId);

				//Services
				var lServices = new List<BICachedAppointmentService>();
				var lCachedServices = DataHelper.GetCachedListData<BICachedAppointmentService>("cached_appt_services", pAuth.UserId);
				var lServicesList = lCachedServices != null ? lCachedServices.Data : new List<BICachedAppointmentService>();

				foreach (var item in ret.Services)
				{
					int lIndex = lServicesList.FindIndex(x => x.ServiceId == item.ServiceId);

					if (lIndex >= 0)
					{
						lServicesList[lIndex] = item;
					}
					else
					{
						lServicesList.Add(item);
					}
				}

				DataHelper.SaveCachedListData<BICachedAppointmentService>(lServicesList, "cached_appt_services", pAuth.UserId);
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
		}

		/// <summary>
		/// Upserts appointments into "cached_appointments" for the user, then drops every entry
		/// whose StatusId is 5 before saving. An incoming appointment with that status therefore
		/// removes the cached one.
		/// </summary>
		public static void CacheAppointmentDeltas(List<BICachedAppointment> appointments, LocalAuth pAuth)
		{
            try
            {
                var lCached = DataHelper.GetCachedListData<BICachedAppointment>("cached_appointments", pAuth.UserId);
                var lAppts = lCached != null ? lCached.Data : new List<BICachedAppointment>();

                foreach (var appt in appointments)
                {
					// Non-class appointments are matched by AppointmentId alone.
					if (appt.IsClassAppointment == false)
					{
						var lIndex = lAppts.FindIndex(x => x.AppointmentId == appt.AppointmentId);

						if (lIndex >= 0)
						{
							lAppts[lIndex] = appt;
						}
						else
						{
							lAppts.Add(appt);
						}
					}
					else
					{
						// Class appointments are matched on service, calendar day, start time,
						// employee and location instead of AppointmentId. A new item for the same
						// session replaces the cached one. Only the date part of AppointmentDate
						// is compared, so time-of-day differences in that field do not matter. The
						// search also covers non-class cached entries with the same fields.
						var lIndex = lAppts.FindIndex(x => x.ServiceId == appt.ServiceId &&
													   x.AppointmentDate.Date == appt.AppointmentDate.Date &&
													   x.StartTime == appt.StartTime &&
													   x.EmployeeId == appt.EmployeeId &&
													   x.LocationId == appt.LocationId);

						if (lIndex >= 0)
						{
							lAppts[lIndex] = appt;
						}
						else
						{
							lAppts.Add(appt);
						}
					}
                }

                lAppts = lAppts.Where(x => x.StatusId != 5).ToList();

                DataHelper.SaveCachedListData<BICachedAppointment>(lAppts, "cached_appointments", pAuth.UserId);
            }
            catch (Exception ex)
            {
				AccountHandler.LogError(ex);
            }
		}

		/// <summary>
		/// Same upsert by BlockId as the block step in CacheAppointmentReturnDeltas, but without
		/// the Deactivated filter. Deactivated blocks merged here stay in the cache.
		/// </summary>
		public static void CacheBlockedSlotDeltas(List<BIAvailabilityBlock> blocks, LocalAuth pAuth)
		{
			try
			{
				var lCached = DataHelper.GetCachedListData<BIAvailabilityBlock>("cached_blocks", pAuth.UserId);
				var lBlocks = lCached != null ? lCached.Data : new List<BIAvailabilityBlock>();

				foreach (var item in blocks)
				{
					int lIndex = lBlocks.FindIndex(x => x.BlockId == item.BlockId);

					if (lIndex >= 0)
					{
						lBlocks[lIndex] = item;
					}
					else
					{
						lBlocks.Add(item);
					}
				}

				DataHelper.SaveCachedListData<BIAvailabilityBlock>(lBlocks, "cached_blocks", pAuth.UserId);
			}
			catch (Exception ex)
			{
				AccountHandler.LogError(ex);
			}
		}


        /// <summary>
        /// Splits each flat appointment into an appointment record plus one customer, employee,
        /// service and location record each. Related records are added for every item, so the lists
        /// contain duplicates. The result is merged into the cache and then returned as built,
        /// before any merging or deduplication.
        /// </summary>
        public static BICachedAppointmentReturn CacheBIAppointment(List<BIAppointment> pItems, LocalAuth pAuth)
        {
            var lAppts = new List<BICachedAppointment>();
            var lCustomers = new List<BICachedAppointmentUser>();
            var lEmployees = new List<BICachedAppointmentUser>();
            var lServices = new List<BICachedAppointmentService>();
            var lLocations = new List<BICachedAppointmentLocation>();

            foreach (var item in pItems)
            {
                // A non-null MobileAddress is stored flattened through ToBlockString; a null one
                // becomes an empty string rather than null.
                var lAppt = new BICachedAppointment()
                {
                    AppointmentId = item.AppointmentId,
                    AppointmentDate = item.AppointmentDate,
                    ArrivalReceived = item.ArrivalReceived,
                    ArrivalReceivedOn = item.ArrivalReceivedOn,
                    CancellationReceived = item.CancellationReceived,
                    CancellationReceivedOn = item.CancellationReceivedOn,
                    ConfirmationReceived = item.ConfirmationReceived,
                    ConfirmationReceivedOn = item.ConfirmationReceivedOn,
                    ReminderSent = item.ReminderSent,
                    ReminderSentOn = item.ReminderSentOn,
                    CheckedIn = item.CheckedIn,
                    CheckedInOn = item.CheckedInOn,
                    CancelledBy = item.CancelledBy,
                    CancelledOn = item.CancelledOn,
                    CompanyId = item.CompanyId,
                    CustomerId = item.CustomerId,
                    EmployeeId = item.EmployeeId,
                    LocationId = item.LocationId,
                    StartTime = item.StartTime,
                    EndTime = item.EndTime,
                    StatusId = item.StatusId,
                    Paid = item.Paid,
                    Price = item.Price,
                    Balance = item.Balance,
                    IsMobile = item.IsMobile,
                    MobileAddress = item.MobileAddress != null ? item.MobileAddress.ToBlockString() : "",
                    IsClassAppointment = item.IsClassAppointment,

                    MaxParticipants = item.MaxParticipants,
                    NumberOfParticipants = item.NumberOfParticipants,

                    ServiceId = item.ServiceId

                };

                lAppts.Add(lAppt);

                // A null CustomerLastChangedOn is stored as DateTime.MinValue, since the cached
                // user holds a non-nullable date. The employee below does the same.
                var lCustomer = new BICachedAppointmentUser()
                {
                    Id = item.CustomerId,
                    FirstName = item.CustomerFirstName,
                    LastName = item.CustomerLastName,
                    LastChangedOn = item.CustomerLastChangedOn != null ? item.CustomerLastChangedOn.GetValueOrDefault() : DateTime.MinValue,
                    HasPhoto = item.CustomerHasPhoto
                };

                lCustomers.Add(lCustomer);

                var lEmployee = new BICachedAppointmentUser()
                {
                    Id = item.EmployeeId,
                    FirstName = item.EmployeeFirstName,
                    LastName = item.EmployeeLastName,
                    LastChangedOn = item.EmployeeLastChangedOn != null ? item.EmployeeLastChangedOn.GetValueOrDefault() : DateTime.MinValue,
                    HasPhoto = item.EmployeeHasPhoto
                };

                lEmployees.Add(lEmployee);

                var lService = new BICachedAppointmentService()
                {
                    ServiceId = item.ServiceId,
                    ServiceName = item.ServiceName,
                    Colour = item.Colour
                };

                lServices.Add(lService);

                var lLocation = new BICachedAppointmentLocation()
                {
                    LocationId = item.LocationId,
                    LocationName = item.LocationName
                };

                lLocations.Add(lLocation);

            }

            var lReturn = new BICachedAppointmentReturn()
            {
                Appointments = lAppts,
                Customers = lCustomers,
                Employees = lEmployees,
                Services = lServices,
                Locations = lLocations
            };

			// Merging happens before returning, so the cache already holds these items when the
			// caller receives them.
			DataHelper.CacheAppointmentReturnDeltas(lReturn, pAuth);

            return lReturn;
        }

		/// <summary>
		/// Builds consultation records and their related users, services and locations, then merges
		/// them through CacheAppointmentReturnDeltas and returns the unmerged lists. Related
		/// records are added only when present, unlike CacheBIAppointment.
		/// </summary>
		public static BICachedAppointmentReturn CacheBIServiceConsultation(List<BIServiceConsultation> pItems, LocalAuth pAuth)
        {
            var lAppts = new List<BICachedAppointmentConsultation>();
            var lCustomers = new List<BICachedAppointmentUser>();
            var lEmployees = new List<BICachedAppointmentUser>();
            var lServices = new List<BICachedAppointmentService>();
            var lLocations = new List<BICachedAppointmentLocation>();

            foreach (var item in pItems)
            {
                // Missing related objects are stored as id 0 rather than null, e.g. a consultation
                // with no SelectedEmployee gets SelectedEmployeeId 0.
                var lAppt = new BICachedAppointmentConsultation()
                {
                    ServiceConsultationId = item.ServiceConsultationId,
                    CreatedOn = item.CreatedOn,
                    StatusId = item.Status,
                    SuggestedServiceId = item.SuggestedService != null ? item.SuggestedService.ServiceId : 0,
                    ServiceId = item.Service != null ? item.Service.ServiceId : 0,
                    LocationId = item.Location != null ? item.Location.LocationId : 0,
                    CompanyId = item.CompanyId,
					CustomerId = item.Customer != null ? item.Customer.UserId : 0,
					SelectedEmployeeId =  item.SelectedEmployee != null ? item.SelectedEmployee.EmployeeId : 0,
                    UnreadChatCount = item.UnreadChatCount
                };

                lAppts.Add(lAppt);

                //Users
                if (item.Customer != null)
                {
                    var lCustomer = new BICachedAppointmentUser()
                    {
                        Id = item.Customer.UserId,
                        FirstName = item.Customer.FirstName,
                        LastName = item.Customer.LastName,
                        LastChangedOn = item.Customer.LastUpdate,
                        HasPhoto = item.Customer.HasProfilePhoto
                    };

                    lCustomers.Add(lCustomer);
                }

                if (item.SelectedEmployee != null)
                {
                    var lEmployee = new BICachedAppointmentUser()
                    {
                        Id = item.SelectedEmployee.EmployeeId,
                        FirstName = item.SelectedEmployee.FirstName,
                        LastName = item.SelectedEmployee.LastName,
                        LastChangedOn = item.SelectedEmployee.LastUpdate,
                        HasPhoto = item.SelectedEmployee.HasProfilePhoto
                    };

                    lEmployees.Add(lEmployee);
                }

                //Services
                if (item.Service != null)
                {
                    // Both the service and the suggested service go into the same services list,
                    // so one consultation can add two service records. If they share a ServiceId,
                    // the later upsert wins.
                    var lService = new BICachedAppointmentService()
                    {
                        ServiceId = item.Service.ServiceId,
                        ServiceName = item.Service.ServiceName,
                        Colour = item.Service.Colour
                    };

                    lServices.Add(lService);
                }

                if (item.SuggestedService != null)
                {
                    var lService = new BICachedAppointmentService()
                    {
                        ServiceId = item.SuggestedService.ServiceId,
                        ServiceName = item.SuggestedService.ServiceName,
                        Colour = item.SuggestedService.Colour
                    };

                    lServices.Add(lService);
                }

                //Locations
                if (item.Location != null)
                {
                    var lLocation = new BICachedAppointmentLocation()
                    {
                        LocationId = item.Location.LocationId,
                        LocationName = item.Location.LocationName
                    };

                    lLocations.Add(lLocation);

                }
            }

            var lReturn = new BICachedAppointmentReturn()
            {
				InAppConsultations = lAppts,
                Customers = lCustomers,
                Employees = lEmployees,
                Services = lServices,
                Locations = lLocations
            };

            DataHelper.CacheAppointmentReturnDeltas(lReturn, pAuth);

            return lReturn;
        }

		/// <summary>
		/// Removes every block with pBlockId and saves the result even when nothing matched. An
		/// emptied list is written, and the next GetCachedListData reads it back as null.
		/// </summary>
		public static void RemoveBlockedSlotFromCache(long pBlockId, LocalAuth pAuth)
		{
			try
			{
				var lCached = DataHelper.GetCachedListData<BIAvailabilityBlock>("cached_blocks", pAuth.UserId);
				var lBlocks = lCached != null ? lCached.Data : new List<BIAvailabilityBlock>();

				if (lBlocks.Count > 0)
				{
					lBlocks = lBlocks.Where(x => x.BlockId != pBlockId).ToList();
				}

				DataHelper.SaveCachedListData<BIAvailabilityBlock>(lBlocks, "cached_blocks", pAuth.UserId);
			}
			catch (Exception ex)
			{
				AccountHandler.LogError(ex);
			}
		}

		/// <summary>
		/// Records that history for pDate has been fetched, adding it only if absent. Contains uses
		/// exact DateTime equality, so two dates in the same month with different days or times are
		/// both kept.
		/// </summary>
		public static void TrackMonthDownloaded(DateTime pDate, LocalAuth pAuth)
		{
			try
			{
				var lCached = DataHelper.GetCachedListData<DateTime>("cached_history_months", pAuth.UserId);
				var lMonths = lCached != null ? lCached.Data : new List<DateTime>();

				if (lMonths.Contains(pDate) == false)
				{
					lMonths.Add(pDate);
				}

				DataHelper.SaveCachedListData<DateTime>(lMonths, "cached_history_months", pAuth.UserId);
			}
			catch (Exception ex)
			{
				AccountHandler.LogError(ex);
			}
		}
    }
}
