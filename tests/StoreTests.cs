using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GameServerStandIn;
using Opencoding.CommandHandlerSystem;
using RaltaRa;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The Lobby's store, as the player uses it: a listing's buy button, the confirmation modal, and the
    /// claim modal that hands over what was bought. Billing is unpaid unless the test approves it.
    /// </summary>
    public class StoreTests : SceneTest
    {
        public StoreTests()
        {
            StandardPurchasingModule.ApprovePurchasesForTests = false;
        }

        public new void Dispose()
        {
            StandardPurchasingModule.ApprovePurchasesForTests = false;
            base.Dispose();
        }

        private static long Quantity(string item)
        {
            return PlayerItemStore.Get(item).Quantity;
        }

        /// <summary>A new guest who finished the tutorial, in the Lobby with the store filled.</summary>
        private void EnterLobby()
        {
            StartSplash().TryGuestLogin();
            EnterFrom("Game");
            CommandHandlers.Execute("AchievementCompleteTut");
            StartSplash();
            EnterFrom("Lobby");
            RunUntil(() => Object.FindObjectsOfType<View.Purchase>().Any(), "the store's listings");
        }

        /// <summary>Presses the buy button of the listing that shows this purchase, then confirms.</summary>
        private static void Buy(string purchaseReference)
        {
            string name = PurchaseStore.Get(purchaseReference).Name;
            View.Purchase listing = Object.FindObjectsOfType<View.Purchase>().Single(p => p.GetComponentsInChildren<Text>().Any(t => t.gameObject.name == "name" && t.text == name));
            Tap("buyButton", listing.transform);
            Tap("submitButton", Object.FindObjectOfType<NewPurchaseConfirmationModal>().transform);
        }

        /// <summary>
        /// Gems buy coins: the gems go at once, the coins when the claim modal's button is pressed; the
        /// modal then closes and both amounts are in the local database.
        /// </summary>
        [Fact]
        public void HardCurrencyPurchaseSpendsGemsAndClaimGrantsCoins()
        {
            EnterLobby();
            Model.Purchase purchase = PurchaseStore.Get("soft_currency_small");
            long gems = Quantity("hard_currency");
            long coins = Quantity("soft_currency");

            Buy("soft_currency_small");
            Assert.Equal(gems - purchase.Cost, Quantity("hard_currency"));
            Assert.Equal(coins, Quantity("soft_currency"));

            NewItemClaimModal claimModal = Object.FindObjectOfType<NewItemClaimModal>();
            Tap("button", claimModal.transform);
            RunUntil(() => !claimModal.gameObject.activeInHierarchy, "the claim modal to close");
            PlayerItemStore.Load(true);
            Assert.Equal(gems - purchase.Cost, Quantity("hard_currency"));
            Assert.Equal(coins + purchase.PurchaseOutputs.Single().Quantity, Quantity("soft_currency"));
        }

        /// <summary>
        /// Gems for real money: the unpaid store declines, the game shows its failure notice and grants
        /// nothing. Once the test approves the payment and the server accepts it, the receipt is
        /// validated and the gems arrive through the server's iap_complete_multi_output command.
        /// </summary>
        [Fact]
        public void RealMoneyPurchaseIsDeclinedUntilApprovedThenItemsArriveThroughTheCommand()
        {
            EnterLobby();
            int userId = server.UserIds.Single();
            Model.Purchase purchase = PurchaseStore.Get("hard_currency_small");
            long gems = Quantity("hard_currency");

            Buy("hard_currency_small");
            RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.isActiveAndEnabled && t.text == TranslationStore.GetTranslation("purchase_failed.title")), "the failure notice");
            RunFrames(30);
            Assert.Equal(gems, Quantity("hard_currency"));
            Assert.DoesNotContain(server.EventsFrom(userId), e => e.Name == "ValidatePayment");

            StandardPurchasingModule.ApprovePurchasesForTests = true;
            // The server prices receipts from the same reference data the game ships with.
            server.SetReferenceData(Resources.Load<TextAsset>("data/refData").text);
            server.AcceptPayments();
            Buy("hard_currency_small");
            NewItemClaimModal claimModal = null;
            RunUntil(() => (claimModal = Object.FindObjectOfType<NewItemClaimModal>()) != null && claimModal.gameObject.activeInHierarchy, "the claim modal");
            Assert.Contains(server.EventsFrom(userId), e => e.Name == "ValidatePayment");
            Tap("button", claimModal.transform);
            RunUntil(() => !claimModal.gameObject.activeInHierarchy, "the claim modal to close");
            Assert.Equal(gems + purchase.PurchaseOutputs.Single().Quantity, Quantity("hard_currency"));
        }
    }
}
