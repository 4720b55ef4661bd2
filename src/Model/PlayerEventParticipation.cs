/*
 * Tracks a player's progress in one event: points earned, the last points total shown and the last
 * tier claimed, each saved as soon as it changes. A static store keeps these records in memory,
 * keyed by event reference, after Load reads the table. Get hands out a fresh, unsaved record for
 * an event that has none, and Write saves a record and marks it Updated. Replace and RemoveAll
 * rewrite the table in bulk.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using RaltaRa.LitJson;

namespace Model
{
    [SQLiteTableName("player_event_participations")]
    public class PlayerEventParticipation : RemoteData
    {
        public PlayerEventParticipation() { }

        public PlayerEventParticipation(string eventReference, int pointsEarned = 0, int lastPointsSeen = 0, int lastTierClaimed = 0)
        {
            EventReference = eventReference;
            PointsEarned = pointsEarned;
            LastPointsSeen = lastPointsSeen;
            LastTierClaimed = lastTierClaimed;
        }

        [SQLiteColumnName("event_reference")]
        [JsonAlias("event_reference")]
        public string EventReference { get; private set; }

        [JsonAlias("points_earned")]
        [SQLiteColumnName("points_earned")]
        public int PointsEarned { get; private set; }

        [JsonAlias("last_points_seen")]
        [SQLiteColumnName("last_points_seen")]
        public int LastPointsSeen { get; private set; }

        [JsonAlias("last_tier_claimed")]
        [SQLiteColumnName("last_tier_claimed")]
        public int LastTierClaimed { get; private set; }

        public void AddPointsEarned(int points)
        {
            // Adds to the running total, whereas the two setters below overwrite their values.
            PointsEarned += points;
            PlayerEventParticipationStore.Write(this);
        }

        public void SetLastPointsSeen(int points)
        {
            LastPointsSeen = points;
            PlayerEventParticipationStore.Write(this);
        }

        public void SetLastTierClaimed(int tier)
        {
            LastTierClaimed = tier;
            PlayerEventParticipationStore.Write(this);
        }
    }
}

public static class PlayerEventParticipationStore
{
    /// <summary>
    /// Created only by Load and RemoveAll, so Get, Add and AllParticipations need one of those to
    /// have run first.
    /// </summary>
    private static Dictionary<string, Model.PlayerEventParticipation> participationByEvent;

    public static List<Model.PlayerEventParticipation> AllParticipations
    {
        get
        {
            // Returns a copy, so callers cannot add or remove store entries through it.
            return new List<Model.PlayerEventParticipation>(participationByEvent.Values);
        }
    }

    private static bool loaded = false;

    public static void Unload()
    {
        // Clears only the flag; the dictionary stays until the next Load rebuilds it.
        loaded = false;
    }

    public static void Load(bool force = false)
    {
        if (loaded && !force)
            return;
        Database.Load();

        participationByEvent = new Dictionary<string, Model.PlayerEventParticipation>();

        using (SqliteDataReader reader = Database.ReadTable<Model.PlayerEventParticipation>())
        {
            while (reader.Read())
            {
                Model.PlayerEventParticipation p = Database.ReadRow<Model.PlayerEventParticipation>(reader);
                // If two rows share an event reference, the later row read replaces the earlier
                // one.
                participationByEvent[p.EventReference] = p;
            }
        }

        loaded = true;
    }

    public static void RemoveAll()
    {
        participationByEvent = new Dictionary<string, Model.PlayerEventParticipation>();
        Database.DeleteAll<Model.PlayerEventParticipation>();
    }

    public static void Replace(IEnumerable<Model.PlayerEventParticipation> newParticipations)
    {
        Database.StartTransaction();

        // Works on the table only; the in-memory dictionary keeps its entries until Load runs with
        // force or after Unload.
        Database.DeleteAll<Model.PlayerEventParticipation>();

        if (newParticipations != null)
        {
            foreach (Model.PlayerEventParticipation event_participation in newParticipations)
                Database.Save(event_participation);
        }

        Database.CommitTransaction();
    }

    public static Model.PlayerEventParticipation Get(string eventReference)
    {
        if (!participationByEvent.ContainsKey(eventReference))
            participationByEvent[eventReference] = new Model.PlayerEventParticipation(eventReference);

        return participationByEvent[eventReference];
    }

    public static void Add(Model.PlayerEventParticipation participation)
    {
        if (participationByEvent.ContainsKey(participation.EventReference))
            throw new System.ArgumentException("There is already a PlayerEventParticipation model for that event!");

        participationByEvent[participation.EventReference] = participation;

        Write(participation);
    }

    public static void Write(Model.PlayerEventParticipation participation)
    {
        participation.SetGuid();
        // Every write flags the record Updated, whether it is new or existing.
        participation.Status = Model.SyncStatus.Updated;
        Database.Save(participation);
    }
}
