/*
 * Mirrors a user's payment cards from BIUserPayment items into local APPPaymentMethod rows and
 * reports which card is the default. NewService awaits Init, and each public method acts only when
 * Initialized is true; otherwise it does nothing or returns null. UpdateUserPaymentMethods saves
 * every incoming card and then deletes that user's stored cards that are not in the saved list.
 * SetPaymentMethodAsDefault rewrites the IsDefault flag on all of a user's cards.
 * TryGetDefaultCard reads the flagged card and falls back to one of the user's other cards.
 */
using System;
using System.Collections.Generic;
using TelleLio.Models.Models;
using SharedCore.Domain;
using System.Threading.Tasks;
using System.Linq;
using SharedCore.AuthServices;

namespace SharedCore.DataServices.Implementation
    {
    public class APPPaymentMethodService : Data<APPPaymentMethod>
        {
        
        public APPPaymentMethodService()
            {

            } //end constructor 


        public static async Task<APPPaymentMethodService> NewService ()
            {
            APPPaymentMethodService Service = new APPPaymentMethodService ();
            await Service.Init ();
            return Service; 
            }



        public async Task UpdateUserPaymentMethods(List<BIUserPayment> pItems, long pUserId)
            {
            try
                {
                List<APPPaymentMethod> UpdatedCards = new List<APPPaymentMethod>();

                if (Initialized)
                    {
                    foreach (BIUserPayment card in pItems)
                        {
                        // The lookup is by CardId alone, not by user; when a card is found, its
                        // row is rewritten with the server's values in card.
                        APPPaymentMethod ExistingCard = await Get(x => x.CardId == card.CardId);
                        // Both branches build a fresh row from the server values and pUserId, so
                        // the existing row only decides which branch runs, not what gets stored.
                        if (ExistingCard == null)
                            {
                            APPPaymentMethod NewCard = new APPPaymentMethod(card, pUserId); ;
                            await InsertOrReplace(NewCard);
                            UpdatedCards.Add (NewCard);
                            NewCard = null;
                            }
                        else
                            {
                            ExistingCard = new APPPaymentMethod(card, pUserId);
                            await InsertOrReplace(ExistingCard);
                            UpdatedCards.Add(ExistingCard);
                            } //end if 

                        ExistingCard = null; 
                        } //end foreach 

                    List<APPPaymentMethod> CardsToRemove;
                    // The removal candidates are all stored rows for this user, and any that
                    // Except does not match to a card saved above is deleted.
                    List<APPPaymentMethod> ExistingCards = await Get(x => x.UserId == pUserId, x => x.UserId, true);
                    CardsToRemove  = ExistingCards.Except(UpdatedCards).ToList();
                    await DeleteAll (CardsToRemove);
                    UpdatedCards = null; 

                    } //end Initialized
                }
            catch(Exception ex)
                {
                // Errors are only printed, so a failure partway through leaves the cards saved so
                // far in place and, if it happens before DeleteAll, the old cards undeleted.
                System.Console.WriteLine(ex.StackTrace);
                }
            }



        public async Task SetPaymentMethodAsDefault (string pCardId, LocalAuth pAuth)
            {
            try
                {
                if (Initialized)
                    { 
                    List<APPPaymentMethod> OtherCards = (await GetAll()).Where(x => x.UserId == pAuth.UserId).ToList();
                    foreach (APPPaymentMethod card in OtherCards)
                        {
                        // Only cards whose CardId equals pCardId are set to default; every other
                        // card of the user is cleared. For example, cards A and B with pCardId B
                        // give A false and B true. An unknown pCardId leaves none set.
                        card.IsDefault = (card.CardId == pCardId );
                        await InsertOrReplace(card);
                        }
                    } //end if 
                }
            catch(Exception ex)
                {
                AccountHandler.LogError(ex);
                }
            
            } //end method


        public async Task<APPPaymentMethod> TryGetDefaultCard(LocalAuth pAuth)
            {
            APPPaymentMethod PaymentMethod = null;

            try
                {
                if (Initialized)
                    {
                    PaymentMethod = await Get(x => x.IsDefault == true && x.UserId == pAuth.UserId);
                    // With no flagged card, the first of the user's cards in GetAll order is used.
                    // Null is returned when the user has no cards, when the service is not
                    // initialized, or after a logged error.
                    if (PaymentMethod == null)
                        {
                        List<APPPaymentMethod> allCards = await GetAll();
                        List<APPPaymentMethod> filteredCards = allCards.Where(x => x.UserId == pAuth.UserId).ToList();
                        if (filteredCards.Count > 0)
                            PaymentMethod = filteredCards.First();
                        } //end if 

                    } //end if 
                }
            catch(Exception ex)
                {
                AccountHandler.LogError(ex);
                }

            return PaymentMethod; 
            }
        }
}
