/*
 * Caches each stored pack's reference and version from the Pack table so presence and version
 * checks need no query; full Pack rows are fetched only through Get.
 */
using System.Collections.Generic;

using Model;

public static class PackStore
{
    static Dictionary<string, int> packsInfo;
    static bool loaded;

    public static Dictionary<string, int> PacksInfo { get { return packsInfo; } }

    public static List<string> AllPackReferences { get { return new List<string>(packsInfo.Keys); } } 

    public static void Unload()
    {
        loaded = false;
    }

    public static void Load(bool force = false)
    {
        if (loaded && !force)
            return;

        Database.Load();
        packsInfo = new Dictionary<string, int>();
        using (Mono.Data.Sqlite.SqliteDataReader reader = Database.ReadTable<Pack>())
        {
            while (reader.Read())
            {
                Pack pack = Database.ReadRow<Pack>(reader);
                // A repeated pack reference in the table makes Add throw.
                packsInfo.Add(pack.Reference, pack.Version);
            }
        }
        loaded = true;
    }

    public static bool HasPack(string packReference)
    {
        return packsInfo != null && packsInfo.ContainsKey(packReference);
    }

    /// <summary>
    /// Checks the cache first so unknown references skip the query; returns the first matching row,
    /// or null when none is found.
    /// </summary>
    public static Pack Get(string packReference)
    {
        if (!HasPack(packReference))
            return null;

        List<Pack> packs = Database.Where<Pack>("reference", packReference);
        return packs.IsEmpty() ? null : packs[0];
    }

    /// <summary>
    /// Updates only the cached version; nothing is written to the database here.
    /// </summary>
    public static void AddOrUpdatePackInfo(Pack pack)
    {
        packsInfo[pack.Reference] = pack.Version;  
    }

    public static List<string> MissingPackReferences(List<string> packReferences)
    {
        return packReferences.Filter(reference => !packsInfo.ContainsKey(reference));
    }

    /// <summary>
    /// True when the pack is absent or its cached version is lower: with version 3 cached, a
    /// request for 4 gives true and a request for 3 gives false.
    /// </summary>
    public static bool MissingPackOrOutOfDate(string reference, int version)
    {
        return !packsInfo.ContainsKey(reference) || packsInfo[reference] < version;
    }
}
