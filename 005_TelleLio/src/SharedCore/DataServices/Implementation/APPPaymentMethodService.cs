/*
 * Stores a user's payment cards locally and answers which one is the default.
 * UpdateUserPaymentMethods mirrors an incoming card list for one user. SetPaymentMethodAsDefault
 * marks the card with a given id and clears the rest of that user's cards. TryGetDefaultCard
 * returns the marked card or falls back to any card of the user. Each operation checks Initialized
 * first, so instances should come from NewService, which awaits Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelleLio.Models.Models;
using SharedCore.AuthServices;
using SharedCore.DataServices;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class APPPaymentMethodService : Data<APPPaymentMethod>
    {
        public APPPaymentMethodService()
        {
        }

        public async static Task<APPPaymentMethodService> NewService()
        {
            var ret = new APPPaymentMethodService();
            await ret.Init();
            return ret;
        }

        public async Task UpdateUserPaymentMethods(List<BIUserPayment> pItems,long pUserId)
        {
            try
            {
                List<APPPaymentMethod> insertedCards = new List<APPPaymentMethod>();
                if (Initialized)
                {
                    foreach (var card in pItems)
                    {
                        // The lookup is by CardId alone, and a stored card found here is written
                        // back as it is, so fields of the incoming item are not applied to it.
                        var appCard = await Get(x => x.CardId == card.CardId);
                        if(appCard != null)
                        {
                            await InsertOrReplace(appCard);
                            insertedCards.Add(appCard);
                        }
                        else
                        {
                            // Cards not seen before are built from the incoming data and tied to
                            // pUserId.
                            var newAppCard = new APPPaymentMethod(card, pUserId);
                            await InsertOrReplace(newAppCard);
                            insertedCards.Add(newAppCard);
                        }
                    }
                }

                var cards = await Get((x) => x.UserId == pUserId, (x) => x.UserId, true);
                // Stored cards of the user missing from this pass are deleted; with Initialized
                // false the kept list is empty, so all of the user's cards go.
                var cardsToDelete = cards.Except(insertedCards).ToList();
                await DeleteAll(cardsToDelete);
                insertedCards = null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        public async Task SetPaymentMethodAsDefault(string pCardId, LocalAuth pAuth)
        {
            try
            {
                if (Initialized)
                {
                    // All rows are loaded and then filtered in memory by the user from pAuth.
                    var cardsFromDb = await GetAll();
                    var cards = cardsFromDb.Where(x => x.UserId == pAuth.UserId).ToList();

                    foreach (var item in cards)
                    {
                        // Each of the user's cards is rewritten, and only the one whose CardId
                        // equals pCardId becomes default, so an id that matches none leaves the
                        // user with no default card.
                        item.IsDefault = item.CardId == pCardId;
                        await InsertOrReplace(item);
                    }
                }
            }
            catch (Exception e)
            {
                AccountHandler.LogError(e);
            }
        }

        public async Task<APPPaymentMethod> TryGetDefaultCard(LocalAuth pAuth)
        {
            APPPaymentMethod ret = null;
            try
            {
                if (Initialized)
                {
                    // A card stored as default for this user is returned directly.
                    ret = await Get((x) => x.IsDefault == true && x.UserId == pAuth.UserId);
                    if (ret == null)
                    {
                        // Without a default, the first of the user's cards in GetAll order is
                        // returned; with no cards, no initialization or an error, the result stays
                        // null.
                        var cardsFromDb = await GetAll();
                        var cards = cardsFromDb.Where(x => x.UserId == pAuth.UserId).ToList();
                        if (cards.Count > 0)
                        {
                            ret = cards.First();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AccountHandler.LogError(e);
            }
            return ret;
        }
    }
}
