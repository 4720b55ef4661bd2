/*
 * Tests the device database through the game's static Database and Transaction, and the stores
 * that read it. Each test that touches the database first loads it and deletes every row of the
 * table it uses, so rows left by an earlier test cannot change a count or a lookup. Item builds
 * the PlayerItem rows those tests save. The level test instead reloads the item, level, user data
 * and player item stores before it builds a User, because User reads its level and currency
 * through them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Model;
using Xunit;

namespace Game.Tests
{
    /// <summary>The device database through the game's stores and row classes, and the player's level rule.</summary>
    public class LocalDataTests
    {
        /// <summary>
        /// Builds a row whose sync status is set after construction, so a test can give each row
        /// its own status.
        /// </summary>
        static PlayerItem Item(string reference, int quantity, SyncStatus status)
        {
            var item = new PlayerItem(reference, quantity);
            item.Status = status;
            return item;
        }

        [Fact]
        public void RowsRoundTripWithInheritedPrivateFields()
        {
            Database.Load();
            Database.DeleteAll<PlayerItem>();
            var saved = Item("soft_currency", 40, SyncStatus.Updated);
            Database.Save(saved);

            PlayerItem read;
            using (var reader = Database.ReadTable<PlayerItem>())
            {
                // Reading the row back through the table reader shows that the status and Guid set
                // on the object survive saving, not only the reference and quantity.
                Assert.True(reader.Read());
                read = Database.ReadRow<PlayerItem>(reader);
                // A second failed Read proves the save wrote exactly one row.
                Assert.False(reader.Read());
            }

            Assert.Equal("soft_currency", read.ItemReference);
            Assert.Equal(40, read.Quantity);
            Assert.Equal(SyncStatus.Updated, read.Status);
            Assert.Equal(saved.Guid, read.Guid);
        }

        [Fact]
        public void WhereWhereNotAndWhereInSelectTheirRows()
        {
            Database.Load();
            Database.DeleteAll<PlayerItem>();
            Database.SaveAll(new System.Collections.Generic.List<PlayerItem> {
                Item("a", 1, SyncStatus.Synced), Item("b", 2, SyncStatus.New), Item("c", 3, SyncStatus.Updated) });

            // With quantities 1, 2 and 3, equality on 2 selects only b, while ">" with 1 selects b
            // and c.
            Assert.Equal(new[] { "b" }, Database.Where<PlayerItem>("quantity", 2).Select(i => i.ItemReference));
            // Rows are sorted before comparing because the query's order is not part of what is
            // checked.
            Assert.Equal(new[] { "b", "c" }, Database.Where<PlayerItem>("quantity", 1, ">").Select(i => i.ItemReference).OrderBy(r => r));
            Assert.Equal(new[] { "b", "c" }, Database.WhereNot<PlayerItem>("sync_status", SyncStatus.Synced).Select(i => i.ItemReference).OrderBy(r => r));
            // "x" matches no row, so only a and c come back.
            Assert.Equal(new[] { "a", "c" }, Database.WhereIn<PlayerItem>("reference", new[] { "a", "c", "x" }).Select(i => i.ItemReference).OrderBy(r => r));

            // This moves b and c to Synced; a already was, so no row is left unsynced.
            Database.UpdateAll<PlayerItem>("reference", new object[] { "b", "c" }, "sync_status", SyncStatus.Synced);
            Assert.Empty(Database.WhereNot<PlayerItem>("sync_status", SyncStatus.Synced));
        }

        [Fact]
        public void AnAbortedTransactionLeavesNoRow()
        {
            Database.Load();
            Database.DeleteAll<PlayerItem>();

            using (var transaction = new Transaction())
            {
                Database.Save(Item("kept_out", 9, SyncStatus.New));
                // The row saved inside this transaction must be gone once the transaction is
                // aborted and disposed.
                transaction.Abort();
            }
            using (var transaction = new Transaction())
            {
                Database.Save(Item("kept", 1, SyncStatus.New));
                transaction.Commit();
            }

            // Only the row from the committed transaction remains.
            Assert.Equal(new[] { "kept" }, Database.All<PlayerItem>().Select(i => i.ItemReference));
        }

        [Fact]
        public void GrantingXpRaisesTheLevelAndGrantsItsRewardsUpToTheLastLevel()
        {
            ItemStore.Load(true);
            LevelDataStore.Load(true);
            UserDataStore.Load(true);
            PlayerItemStore.Load(true);
            var user = new User();
            int level = user.Level;
            long soft = user.SoftCurrency;

            // One XP short of the next level keeps the level; the single XP granted next crosses
            // it, adding that new level's soft currency reward.
            user.GrantXp(user.XpRemainingToLevel - 1);
            Assert.Equal(level, user.Level);

            user.GrantXp(1);
            Assert.Equal(level + 1, user.Level);
            Assert.Equal(soft + LevelDataStore.GetSoftCurrencyRewardForLevel(level + 1), user.SoftCurrency);

            // Granting exactly what the cumulative XP lacks of level + 3's threshold lands on
            // level + 3.
            user.GrantXp(LevelDataStore.XpForLevel(level + 3) - user.CumulativeXp);
            Assert.Equal(level + 3, user.Level);

            // An oversized grant stops at the last level, and a new User built after reloading the
            // user data reads the same level.
            user.GrantXp(1000000000);
            Assert.Equal(LevelDataStore.MaxLevel, user.Level);
            UserDataStore.Load(true);
            Assert.Equal(LevelDataStore.MaxLevel, new User().Level);
        }

        /// <summary>
        /// A collectible row above the level cap (the server lowered max_collectible_level) stays in the
        /// file: the store loads the others, and the sync's refresh of the rows it uploaded passes over it.
        /// </summary>
        [Fact]
        public void CollectibleRowAboveTheLevelCapIsPassedOverByLoadAndSync()
        {
            Database.Load();
            Database.DeleteAll<PlayerCollectible>();
            PlayerCollectibleStore.Load(true);
            // This row's level is one past the store's cap.
            var aboveCap = new PlayerCollectible("history", PlayerCollectibleStore.MaxLevel + 1, 1);
            Database.Save(new PlayerCollectible("history", 1, 2));
            Database.Save(aboveCap);

            PlayerCollectibleStore.Load(true);
            Assert.Equal(2, PlayerCollectibleStore.Get("history", 1).Quantity);
            // The test has no assertion after this call: it passes only if refreshing with the
            // above-cap row does not throw.
            PlayerCollectibleStore.Refresh(new List<PlayerCollectible> { aboveCap });
        }

        /// <summary>
        /// Times stored while the device ran in another language (the currency pot's last claim, the
        /// review prompt's answer) are read again in the new one: the pot counts as full and the prompt's
        /// wait as over, instead of the Lobby's stores and the final results stopping.
        /// </summary>
        [Fact]
        public void TimesStoredUnderTheDevicesFormerLanguageStillRead()
        {
            // The current culture is saved here and restored in finally, so later tests run under
            // the culture they started with.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                UserDataStore.Load(true);
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var evening = new DateTime(2026, 12, 14, 17, 0, 0);
                // Both times are written while the culture is German, so they are stored in its
                // format.
                UserDataStore.Set("last_currency_claim", evening.ToString());
                ReviewPromptManager.PromptResponse(false, true, evening);

                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                CurrencyPotStore.Load(true);
                // Read under en-US, the stored claim comes back as MinValue rather than stopping
                // the load.
                Assert.Equal(DateTime.MinValue, CurrencyPotStore.LastCurrencyClaim);
                Assert.False(ReviewPromptManager.ShouldIgnoreTriggers());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
