using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The bundled reference data, the stores that read it, and console changes that outlive a reload.</summary>
    public class ContentTests
    {
        static string WithVersion(string refData, int version)
        {
            JsonObject data = JsonNode.Parse(refData).AsObject();
            data["reference_data_version"] = version;
            return data.ToJsonString();
        }

        /// <summary>
        /// A saved copy (as the server's update leaves it) is kept while its version is not older than
        /// the bundled one; once the recorded version is older, the bundled data replaces it.
        /// </summary>
        [Fact]
        public void ReferenceDataKeepsTheNewerOfTheBundledAndTheSavedData()
        {
            string bundled = Resources.Load<TextAsset>("data/refData").text;
            try
            {
                ReferenceDataStore.Delete();
                ReferenceDataStore.Load(true);
                int bundledVersion = ReferenceDataStore.RefData.ReferenceDataVersion;

                ReferenceDataStore.SaveNewData(WithVersion(bundled, bundledVersion + 1));
                ReferenceDataStore.Load(true);
                ReferenceDataStore.Load(true);
                Assert.Equal(bundledVersion + 1, ReferenceDataStore.RefData.ReferenceDataVersion);
                Assert.Equal(bundledVersion + 1, ReferenceDataStore.Version);

                ReferenceDataStore.SaveNewData(WithVersion(bundled, bundledVersion - 1));
                ReferenceDataStore.Load(true);
                Assert.Equal(bundledVersion - 1, ReferenceDataStore.Version);
                ReferenceDataStore.Load(true);
                Assert.Equal(bundledVersion, ReferenceDataStore.RefData.ReferenceDataVersion);
            }
            finally
            {
                ReferenceDataStore.Delete();
                ReferenceDataStore.Load(true);
            }
        }

        /// <summary>An item the content lacks has no player item; one it has starts at zero.</summary>
        [Fact]
        public void PlayerItemsExistOnlyForItemsInTheContent()
        {
            PlayerItemStore.Load(true);

            Assert.Null(ItemStore.Get("no_such_item"));
            Assert.Null(PlayerItemStore.Get("no_such_item"));
            Assert.Equal("hard_currency", PlayerItemStore.Get("hard_currency").Item.Reference);
        }

        /// <summary>The event stage's fact, once recorded as seen (as closing its modal does), is not offered again.</summary>
        [Fact]
        public void EventStageFactOnceSeenIsNotOfferedAgain()
        {
            StageStore.Load(true);
            PlayerAchievementStore.Load(true);
            Model.Stage eventStage = StageStore.Get("evt_001");

            PlayerAchievementStore.Add(Model.AchievementType.StageFactSeen(eventStage), true);
            Assert.False(Utilities.AchievementHelper.EligibleForStageFactSeen(eventStage));
        }

        /// <summary>Console grants and spends are written at once: a reload of the store reads them back.</summary>
        [Fact]
        public void ConsoleItemChangesOutliveAReloadOfTheStore()
        {
            ConsoleCommands.Awaken();
            PlayerItemStore.Load(true);
            long before = PlayerItemStore.Get("soft_currency").Quantity;

            Opencoding.CommandHandlerSystem.CommandHandlers.Execute("ItemGrant soft_currency 100");
            Opencoding.CommandHandlerSystem.CommandHandlers.Execute("ItemConsume soft_currency 30");
            PlayerItemStore.Load(true);

            string shown = null;
            Application.LogCallback capture = (condition, stackTrace, type) => shown = condition;
            Application.logMessageReceived += capture;
            try
            {
                Opencoding.CommandHandlerSystem.CommandHandlers.Execute("ItemCheckQuantity soft_currency");
            }
            finally
            {
                Application.logMessageReceived -= capture;
            }
            Assert.Equal("soft_currency: " + (before + 70), shown);
        }
    }
}
