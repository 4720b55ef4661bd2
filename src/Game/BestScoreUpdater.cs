/*
 * At game end, compares winnings with the stored best before updating it, so BeatBestScore
 * reflects the old record.
 */
namespace Game {
    public class BestScoreUpdater : DefaultModelSubscriber {

        public override void EndGame(Logic model) {
            var offlineBest = model.User.BestScore;
            model.CurrentPlayer.BeatBestScore = model.CurrentPlayer.Winnings > offlineBest;
            model.User.UpdateBestScore(model.CurrentPlayer.Winnings);
        }
    }
}
