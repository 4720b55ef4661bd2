using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using GameServerStandIn;
using Opencoding.CommandHandlerSystem;
using RaltaRa;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Sign-in, sync, server commands and analytics against a server stand-in of the test's own, and the
    /// splash's choice of the next scene.
    /// </summary>
    public class SignInAndLobbyTests : SceneTest
    {
        private void SignInAsGuest()
        {
            StartSplash().TryGuestLogin();
            WaitForWelcome();
            Assert.Equal(server.UserIds.Single(), Valrovan.Instance.User.Id);
        }

        /// <summary>
        /// A new guest gets an account and is sent to the Game scene (the first show); once the tutorial
        /// is done, the next start signs the same account in from the saved token and goes to the Lobby.
        /// </summary>
        [Fact]
        public void GuestSignsInGoesToGameThenSavedTokenSignsInAndGoesToLobby()
        {
            SignInAsGuest();
            int userId = server.UserIds[0];
            Assert.Equal(server.TokenFor(userId), PlayerPrefs.GetString("auth_token"));
            EnterFrom("Game");

            CommandHandlers.Execute("AchievementCompleteTut");
            int eventsBefore = server.EventsFrom(userId).Count;
            StartSplash();
            WaitForWelcome();
            Assert.True(server.EventsFrom(userId).Count > eventsBefore);
            EnterFrom("Lobby");

            Assert.Equal(new[] { userId }, server.UserIds);
            Assert.Equal(userId, Valrovan.Instance.User.Id);
        }

        /// <summary>
        /// Items uploaded by one device come back to a wiped one: the download replaces the local items.
        /// </summary>
        [Fact]
        public void RemoteDataUploadThenDownloadRestoresItems()
        {
            SignInAsGuest();
            int userId = server.UserIds[0];

            PlayerItemStore.Grant("soft_currency", 321);
            long quantity = PlayerItemStore.Get("soft_currency").Quantity;
            bool uploaded = false;
            RemoteDataStore.SyncData(() => uploaded = true);
            RunUntil(() => uploaded, "the upload");
            JsonObject row = server.StoredRows(userId, "player_items").Single(r => (string)r["item_reference"] == "soft_currency");
            Assert.Equal(quantity, (long)row["quantity"]);

            PlayerItemStore.Replace(new List<Model.PlayerItem>());
            PlayerPrefs.DeleteKey("last_sync");
            bool downloaded = false;
            RemoteDataStore.DownloadData(() => downloaded = true);
            RunUntil(() => downloaded, "the download");
            Assert.True(RemoteDataStore.ApplyDownloadData());
            PlayerItemStore.Load(true);
            Assert.Equal(quantity, PlayerItemStore.Get("soft_currency").Quantity);
        }

        /// <summary>A grant_item command queued on the server reaches the player's items through GetCommands.</summary>
        [Fact]
        public void GrantItemCommandFromGetCommandsReachesItems()
        {
            SignInAsGuest();
            int userId = server.UserIds[0];
            long before = PlayerItemStore.Get("hard_currency").Quantity;

            int commandId = server.QueueCommand(userId, "grant_item", "{\"reference\": \"hard_currency\", \"quantity\": 7}");
            CommandStore.GetCommands();
            RunUntil(() => PlayerItemStore.Get("hard_currency").Quantity == before + 7, "the granted gems");
            Assert.Equal(commandId, UserDataStore.GetInt("last_command_id"));
        }

        /// <summary>InvalidApiToken wipes the local data and token, keeps the old user id, and goes back to Splash.</summary>
        [Fact]
        public void InvalidApiTokenClearsLocalDataAndReturnsToSplash()
        {
            SignInAsGuest();
            int userId = server.UserIds[0];
            SceneManager.LoadScene("Loader");
            Engine.RunFrame();

            server.SendInvalidApiToken();
            CommandStore.GetCommands();
            RunUntil(() => SceneManager.GetActiveScene().name == "Splash", "the return to Splash");

            Assert.False(AuthenticationStore.CredentialTokenExists());
            Assert.Equal(userId.ToString(), PlayerPrefs.GetString("old_user_id"));
            UserDataStore.Load(true);
            Assert.NotEqual(userId.ToString(), UserDataStore.GetString("user_id", string.Empty));
        }

        /// <summary>
        /// Routing: an event type with its own converter wins over its category; a generic event keeps the
        /// caller's data, renames game_id to match_id and drops the routing keys.
        /// </summary>
        [Fact]
        public void ConverterRoutesByTypeThenCategoryAndKeepsOnlyTheData()
        {
            var install = new AnalogEvent().EventData("event_category", "ui").EventData("event_type", "application_install");
            Assert.IsType<ApplicationInstall>(AnalogEventConverter.Convert(install));

            var step = new AnalogEvent().EventData("event_category", "ui_ftue").EventData("event_type", "tutorial_step")
                .EventData("game_id", "g7").EventData("step", 2);
            var generic = Assert.IsType<GenericEvent>(AnalogEventConverter.Convert(step));
            Assert.Equal("ftue", generic.category_name);
            Assert.Equal("tutorial_step", generic.action_name);
            Assert.Equal(new[] { "match_id", "step" }, generic.event_info.data.Keys.OrderBy(k => k));
            Assert.Equal("g7", generic.event_info.data["match_id"]);

            Assert.Null(AnalogEventConverter.Convert(new AnalogEvent().EventData("event_category", "unmapped").EventData("event_type", "unmapped")));
        }

        /// <summary>A logger call is converted, queued and posted to the environment's Analog endpoint with its key.</summary>
        [Fact]
        public void DispatchedEventArrivesAtTheServer()
        {
            JeopardyLogger.StartShowButtonClicked();

            RunUntil(() => server.AnalyticsPosts.Any(p => Events(p).Any(IsStartShow)), "the posted event");
            AnalyticsPost post = server.AnalyticsPosts.First(p => Events(p).Any(IsStartShow));
            Assert.Equal(EnvironmentStore.ActiveEnvironment.AnalogApiKey, post.ApiKey);
            JsonNode sent = Events(post).First(IsStartShow);
            Assert.Equal("generic", (string)sent["event_type"]);
            Assert.NotNull(sent["event_id"]);
            Assert.Empty(sent["event_info"]["data"].AsObject());
        }

        private static IEnumerable<JsonNode> Events(AnalyticsPost post)
        {
            return post.Body["events"].AsArray();
        }

        private static bool IsStartShow(JsonNode e)
        {
            return (string)e["category_name"] == "ui" && (string)e["action_name"] == "start_show_button_click";
        }
    }
}
