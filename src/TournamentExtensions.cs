using UnityEngine;
using Model;

public static class TournamentExtensions {
    public static Translateable Name(this Tournament tournament) {
        return new Translateable("tournament." + tournament.Reference);
    }

    /// <summary>
    /// The prefab of the tournament's banner in the lobby ticker.
    /// </summary>
    public static GameObject Banner(this Tournament tournament) {
        return Resources.Load<GameObject>(Gilbert.PathCombine("Prefabs", "Tournaments", tournament.Reference, "event_banner"));
    }

    /// <summary>
    /// The iteration tells apart runs of the same tournament: iteration 12 of "weekly_tournament"
    /// gives "tournament_weekly_tournament_12".
    /// </summary>
    public static string LoggingReference(this Tournament tournament, int iteration) {
        return "tournament_" + tournament.Reference + "_" + iteration;
    }

    public static string LoggingReference(this Tournament tournament) {
        return tournament.LoggingReference(tournament.Iteration);
    }
}
