/*
 * Resolves the player's participation record for a tournament and picks its score bucket. The
 * bucket comes from TournamentStore.GetBucket using an average score. That score is taken from the
 * tournament's own stats, or else from all non-special stages that have stats. When no past record
 * exists, a new local record is built from the last unlocked stage and a bucket chosen the same
 * way.
 */
using System.Linq;
using Model;

public static class TournamentHelper {
    public static PlayerTournamentParticipation GetCurrentParticipation(Tournament tournament) {
        return tournament.Active ? PlayerTournamentParticipationStore.Get(tournament) : null;
    }

    public static PlayerTournamentParticipation GetPastParticipationOrCreateFake(Tournament tournament, int userLevel) {
        bool hasStarted = tournament.StartDate < SystemTime.Now;

        PlayerTournamentParticipation participation;

        // A tournament that is inactive but already started is read at its current iteration. An
        // active or not-yet-started one falls back to the previous iteration.
        if (!tournament.Active && hasStarted) {
            participation = PlayerTournamentParticipationStore.Get(tournament.Reference, tournament.Iteration);
        } else {
            participation = PlayerTournamentParticipationStore.Get(tournament.Reference, tournament.PreviousIteration);
        }

        if (participation == null) {
            Stage lastUnlockedStage = StageStore.LastUnlockedStage(userLevel);
            var bucket = FindBucket(tournament.Reference);
            // This record is constructed here, not fetched from the store, and uses the default
            // bucket number with the previous iteration.
            participation = new PlayerTournamentParticipation(tournament.Reference, bucket.Reference, Tournament.DEFAULT_BUCKET_NUMBER, lastUnlockedStage.Reference, tournament.PreviousIteration);
        }
        return participation;
    }

    public static void AttemptBucketAssign(Tournament tournament, int userLevel) {
        if (!tournament.Active) {
            return;
        }

        // Only active tournaments without a current participation send a bucket request.
        if (GetCurrentParticipation(tournament) != null) {
            return;
        }

        var bucket = FindBucket(tournament.Reference);
        PlayerTournamentParticipationStore.RequestBucketNumber(tournament.Reference, tournament.Iteration, bucket.Reference);
    }

    public static float GetAverageScoreForBucketing(string tournamentReference) {
        if (StageStatsStore.Exists(tournamentReference)) {
            return StageStatsStore.Get(tournamentReference).AverageScore;
        }

        var stagesWithStats = StageStore.AllNonSpecial().ToList().Filter(stage => {
            return StageStatsStore.Exists(stage.Reference);
        });
        float totalScore = 0;

        foreach (Stage stage in stagesWithStats) {
            totalScore += stage.Stats.AverageScore;
        }

        // Example: two stages averaging 100 and 300 give 200.
        return totalScore / stagesWithStats.Count;
    }

    private static TournamentBucket FindBucket(string tournamentReference) {
        // The cast truncates, so an average of 199.8 looks up the bucket for 199.
        int average = (int)GetAverageScoreForBucketing(tournamentReference);
        return TournamentStore.GetBucket(tournamentReference, average);
    }
}
