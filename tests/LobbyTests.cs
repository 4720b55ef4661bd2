using System.Linq;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The Lobby as the scene lays it out: its queue of prompts on arrival and the profile's sign-in
    /// buttons.
    /// </summary>
    public class LobbyTests : SceneTest
    {
        /// <summary>A new guest who played the first show, in the Lobby.</summary>
        private static void EnterLobby()
        {
            StartSplash().TryGuestLogin();
            WaitForWelcome();
            CommandHandlers.Execute("AchievementComplete game_first_show_finished");
            StartSplash();
            EnterFrom("Lobby");
        }

        private static long Coins()
        {
            return PlayerItemStore.Get("soft_currency").Quantity;
        }

        private static bool Shows(string translationKey)
        {
            return Object.FindObjectsOfType<Text>().Any(t => t.isActiveAndEnabled && t.text == TranslationStore.GetTranslation(translationKey));
        }

        /// <summary>
        /// A stage left half way (the app closed once its entry fee was charged) is paid back on the next
        /// visit to the Lobby, which tells so in its refund modal.
        /// </summary>
        [Fact]
        public void InterruptedGameIsRefundedWithItsModalOnTheNextLobbyVisit()
        {
            EnterLobby();
            long coins = Coins();
            // Once the Lobby's opening (the fade, then its deferred start) is over.
            RunFrames(300);
            Tap("enterStageListButton");
            Tap("journeyPlayButtonGold");
            RunUntil(() => Coins() < coins, "the entry fee");

            StartSplash();
            EnterFrom("Lobby");
            RunUntil(() => Shows("refund.title"), "the refund modal");
            Assert.Equal(coins, Coins());
        }

        /// <summary>
        /// Facebook linked from the Lobby's profile: the server holds the link, the success modal shows
        /// and the profile's Facebook button turns to signing out.
        /// </summary>
        [Fact]
        public void FacebookLinkedFromTheLobbyProfileShowsItsSuccessModal()
        {
            EnterLobby();
            Tap("userProfileButton");
            View.FacebookSignInButton facebookButton = Object.FindObjectOfType<View.SettingsView>().gameObject.GetComponentsInChildren<View.FacebookSignInButton>().Single();
            Tap("button", facebookButton.transform);

            RunUntil(() => Shows("settings_auth.sign_in_success.title"), "the success modal");
            Assert.True(AuthenticationStore.AuthenticatedWithFacebook);
            Assert.Equal(Valrovan.Instance.User.Id, server.UserIdForCredential("facebook", AuthenticationStore.GetFacebookId()));
            Assert.Contains(facebookButton.gameObject.GetComponentsInChildren<Text>(), t => t.text == TranslationStore.GetTranslation("settings_auth.sign_out"));
        }
    }
}
