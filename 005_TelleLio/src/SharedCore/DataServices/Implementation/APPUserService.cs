using TelleLio.Models;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using SharedCore.AuthServices;
using SharedCore.Domain;
using SharedCore.Extensions;
using SharedCore.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
	/// <summary>
	/// Service used to handle all user objects
	/// </summary>
	public class APPUserService : Data<APPUser>
	{
		#region Public Methods

		public static async Task<APPUserService> NewService()
		{
			var service = new APPUserService();
			await service.Init();
			return service;
		}

		public async Task UpdateCompanyStaff(List<BIEmployee> pUsers, LocalAuth pAuth, bool pDeleteItemsNotInList = true)
		{
			try
			{
				// Without an initialized store the whole call does nothing and reports no error.
				if (Initialized)
				{
					var locationService = await APPCompanyLocationService.NewService();
					var addresService = await APPAddressService.NewService();
					var serviceService = await APPServiceService.NewService();

					List<APPUser> tUsers = new List<APPUser>();
					// Each user is saved on its own; one failure is logged and the rest still
					// sync, but a failed user is absent from tUsers and so may be deleted below.
					foreach (var item in pUsers)
					{
						try
						{
							//insert address
							var address = new APPAddress(item.Address);
							await addresService.InsertOrReplace(address);

							var tUser = new APPUser(item);
							tUser.Address = address;
							var empLocIds = item.EmployeeLocations.Select(x => x.LocationId).ToList();
							// Only locations already stored locally are linked; unknown location
							// ids are silently left out.
							var empLoc = await locationService.Get<APPCompanyLocation>(x => empLocIds.Contains(x.LocationId), null, true);
							tUser.EmployedLocations = empLoc;

							try
							{
								//try getting the existing user from local db, if exists,
								//set photo to user else use the photo from API.This is because Quickbloks may not be set up by api users
								var tmp = await GetWithChildren(item.EmployeeId);
								if (tmp != null)
								{
									tUser.Photo = tmp.Photo;
								}

							}
							catch (Exception) { }
							//insert all if not there, else update
							await InsertOrReplaceWithChildren(tUser);
							tUsers.Add(tUser);

							//empty all instances to be recreated
							tUser = null;
							address = null;
						}
						catch (Exception e)
						{
							AccountHandler.LogError(e);
						}
					}


					if (pDeleteItemsNotInList)
					{
						//delete items not in the list of users passed
						var modelUsers = await GetAll();
						// Except compares with APPUser's equality; if that is reference equality,
						// the freshly built tUsers never match stored rows and every stored user
						// becomes a deletion candidate, filtered only by the next line.
						var tDel = modelUsers.Except(tUsers).ToList();
						//make sure we are not deleting current user
						tDel = tDel.Where(x => x.UserId != pAuth.UserId && !(x.RoleId == Roles.CustomerUser)).ToList();
						await DeleteAll(tDel);
					}

					//mmake sure to allow garbage collection
					locationService = null;
					addresService = null;
					tUsers = null;
				}
			}
			catch (Exception e)
			{
				AccountHandler.LogError(e);
			}
		}

		/// <summary>
		/// All deltas comes in this method
		/// </summary>
		/// <param name="pUsers"></param>
		/// <param name="pAuth"></param>
		/// <returns></returns>
		public async Task UpdateCompanyClients(List<BIUser> pUsers, LocalAuth pAuth, bool pDeltas = true)
		{
			try
			{
				if (Initialized)
				{
					var addresService = await APPAddressService.NewService();
					var serviceService = await APPServiceService.NewService();
					List<APPUser> tUsers = new List<APPUser>();
					foreach (var item in pUsers)
					{
						try
						{
							APPAddress address = null;

							// Clients may arrive without an address; then none is saved and the
							// user's Address stays as the constructor left it.
							if (item.Address != null)
							{
								//insert address
								address = new APPAddress(item.Address);
								await addresService.InsertOrReplace(address);
							}


							//insert all if not there, else update
							var tUser = new APPUser(item);

							if (address != null)
							{
								tUser.Address = address;
							}

							if (item.MostBookedService != null)
							{
								var ser = await serviceService.Get(x => x.ServiceId == item.MostBookedService.ServiceId);
								var service = new APPService(item.MostBookedService);
								// The service is inserted only when missing, so an existing stored
								// service is not overwritten by the server copy.
								if (ser == null)
								{
									await serviceService.InsertOrReplaceWithChildren(service);
								}
								tUser.MostBookedService = service;
								tUser.MostBookedServiceId = service.ServiceId;
								service = null;
							}

							try
							{
								//try getting the existing user from local db, if exists,
								//set photo to user else use the photo from API.This is because Quickbloks may not be set up by api users
								var tmp = await GetWithChildren(item.UserId);
								if (tmp != null)
									tUser.Photo = tmp.Photo;

							}
							catch (Exception) { }

							await InsertOrReplaceWithChildren(tUser);
							tUsers.Add(tUser);

							//clean things up from memory
							address = null;
							tUser = null;
						}
						catch (Exception e)
						{
							AccountHandler.LogError(e);
						}

					}



					// Deletion runs only for a full list; a delta list holds just changed users,
					// so pruning against it would drop unchanged clients.
					if (!pDeltas)
					{
						//delete items not in the list of users passed
						var modelUsers = await GetAll();
						var tDel = modelUsers.Except(tUsers).ToList();
						//make sure we are not deleting current user
						tDel = tDel.Where(x => x.UserId != pAuth.UserId && x.RoleId == Roles.CustomerUser).ToList();
						await DeleteAll(tDel);
					}

					//mmake sure to allow garbage collection
					addresService = null;
					serviceService = null;
					tUsers = null;
				}
			}
			catch (Exception e)
			{
				AccountHandler.LogError(e);
			}
		}

		public async Task InsertOrUpdateUserData(APPUser pUser, bool pIsCurrentUser = false)
		{
			try
			{
				if (Initialized)
				{
					var serviceService = await APPServiceService.NewService();
					var addresService = await APPAddressService.NewService();
					var companyLocationService = await APPCompanyLocationService.NewService();

					try
					{
						//try gtting innformation from local stoarage
						var tmp = await GetWithChildren(pUser.UserId);
						if (tmp != null)
						{
							// Zero means no home location; a stored non-zero id wins only when the
							// incoming id is zero.
							if (tmp.HomeLocationId > 0 && pUser.HomeLocationId == 0)
							{
								//set current info to where official info is not provided
								pUser.HomeLocationId = tmp.HomeLocationId;
								pUser.HomeLocation = tmp.HomeLocation;
							}

							// A stored favourites list always replaces the incoming one, even when
							// the incoming list is set; only a null stored list lets incoming
							// favourites through.
							if (tmp.FavoriteServices != null)
							{
								//set current info to where official info is not provided
								pUser.FavoriteServices = tmp.FavoriteServices;
							}

							if (tmp.MostBookedServiceId > 0 && pUser.MostBookedService == null)
							{
								//set current info to where official info is not provided
								pUser.MostBookedServiceId = tmp.MostBookedServiceId;
								pUser.MostBookedService = tmp.MostBookedService;
							}
						}
					}
					catch (Exception e) { System.Console.WriteLine(e); }

					// With no home location at all, fall back to the company location with the
					// lowest LocationId (ordered ascending by LocationId), if the company has any.
					if (pUser.HomeLocationId == 0 && pUser.HomeLocation == null)
					{
						//try filling home location from current locations
						var tLoc = await companyLocationService.Get(x => x.CompanyId == pUser.CompanyId, x => x.LocationId, true);
						if (tLoc != null && tLoc.Count > 0)
						{
							pUser.HomeLocation = tLoc.First();
							pUser.HomeLocationId = tLoc.First().LocationId;
						}
					}
					else if (pUser.HomeLocation == null)
					{
						// The id is set but the object is not; load it with children when it
						// exists locally, else use the same lowest-id company fallback.
						var tLoc = await companyLocationService.Get(x => x.LocationId == pUser.HomeLocationId);
						if (tLoc != null)
						{
							//try getting the full location infor and insert that
							var tFull = await companyLocationService.GetWithChildren(pUser.HomeLocationId);
							if (tFull != null)
							{
								pUser.HomeLocation = tFull;
								pUser.HomeLocationId = tFull.LocationId;
							}
						}
						else
						{
							var tLoc2 = await companyLocationService.Get(x => x.CompanyId == pUser.CompanyId, x => x.LocationId, true);
							if (tLoc2 != null && tLoc2.Count > 0)
							{
								pUser.HomeLocation = tLoc2.First();
								pUser.HomeLocationId = tLoc2.First().LocationId;
							}
						}
					}

					//try fixing employee location if not set
					if (pUser.EmployedLocations != null && pUser.EmployedLocations.Count > 0)
					{
						var empLocIds = pUser.EmployedLocations.Select(x => x.LocationId).ToList();
						// Replaces the incoming locations with stored rows, so ids not present
						// locally are dropped from the user.
						var empLoc = await companyLocationService.Get<APPCompanyLocation>(x => empLocIds.Contains(x.LocationId), null, true);
						pUser.EmployedLocations = empLoc;
					}

					//fix most booked service
					if (pUser.MostBookedService != null)
					{
						var tSerice = await serviceService.Get(x => x.ServiceId == pUser.MostBookedService.ServiceId);
						var tCurrent = pUser.MostBookedService;
						if (tSerice == null)
						{
							//insert the service
							await serviceService.InsertOrReplaceWithChildren(tCurrent);
						}
					}

					if (pUser.Allergies != null)
					{
						var allergyService = await APPUserAllergyService.NewService();
						var currentAllergies = new List<APPUserAllergy>();
						//save allergies
						foreach (var item in pUser.Allergies)
						{
							// Forces ownership so the cleanup query below, which filters on
							// UserId, sees every saved allergy.
							item.UserId = pUser.UserId;
							await allergyService.InsertOrReplace(item);
							currentAllergies.Add(item);
						}

						//delete non existing
						var allergies = await allergyService.Get(x => x.UserId == pUser.UserId, x=>x.AllergyId, true);
						var tDel = allergies.Except(currentAllergies).ToList();
						await allergyService.DeleteAll(tDel);

						allergyService = null;
						currentAllergies = null;
					}

					if (pUser.Notes != null)
					{
						var notesService = await APPUserNoteService.NewService();
						var currentNotes = new List<APPUserNote>();
						foreach (var item in pUser.Notes)
						{
							await notesService.InsertOrReplace(item);
							currentNotes.Add(item);
						}

						// Same replace-all rule as allergies, but notes keep their own UserId; a
						// note carrying a different UserId is saved yet not counted here.
						var notes = await notesService.Get(x => x.UserId == pUser.UserId, x => x.NoteId, true);
						var tDel = notes.Except(currentNotes).ToList();
						await notesService.DeleteAll(tDel);

						notesService = null;
						currentNotes = null;

					}

					//insert user address
					var userAddress = pUser.Address;
					// Saved before the user so the user's address link points to a stored row.
					await addresService.InsertOrReplace(userAddress);

					//insert the updated user
					await InsertOrReplaceWithChildren(pUser);

					// Runs only after the user is stored, so the handler sees the merged record.
					if (pIsCurrentUser)
					{
						//handle a new current user
						AccountHandler.HandleCurrentUserUpdate(pUser);
					}

					//dispose services
					serviceService = null;
					addresService = null;
					companyLocationService = null;
				}
			}
			catch (Exception e)
			{
				System.Console.WriteLine(e.StackTrace);
			}
		}
		/// <summary>
		/// Stored users whose first or last name contains pKey, any case, by last name.
		/// </summary>
		public Task<List<APPUser>> GetSearchedUsers(string pKey)
		{
			var key = pKey.ToLower();
			return Get<string>(x => x.FirstName.ToLower().Contains(key) || x.LastName.ToLower().Contains(key), x => x.LastName, true);
		}

		#endregion Public Methods
	}
}
