using UnityEngine;
using Utilities;

namespace Model
{
    /// <summary>
    /// One participant of a match: the local player or an AI opponent. Holds the name and avatar
    /// shown for it, its score and rank (each with the value before the last change, for the
    /// animations), and for AI players the behaviour that plays their turns.
    /// </summary>
    public class GamePlayer
    {
        /// <summary>
        /// Hands out a distinct number to every player made in the process, so views can key their
        /// players by it.
        /// </summary>
        private static int nextPlayerNumber = 1;

        private int queuedWinnings;

        public GamePlayer(string moniker, Texture2D avatar, bool ai)
        {
            Moniker = moniker;
            AvatarTexture = avatar;
            AI = ai;
            PlayerNumber = nextPlayerNumber++;
            LastTurnInfo = TurnInfo.None;

            // The local player shows the title the user has equipped; AI players get theirs from
            // GenerateLevelAndTitle or SetTitle.
            EquippedTitle = ai ? string.Empty : TitleHelper.GetActive();
        }

        public string Moniker { get; private set; }

        public Texture2D AvatarTexture { get; private set; }

        public bool AI { get; private set; }

        /// <summary>
        /// The local human player, the one the device's user controls.
        /// </summary>
        public bool IsActivePlayer { get { return !AI; } }

        public int PlayerNumber { get; private set; }

        public int Level { get; private set; }

        public string EquippedTitle { get; private set; }

        /// <summary>
        /// Score with every applied change.
        /// </summary>
        public int Winnings { get; private set; }

        /// <summary>
        /// Winnings plus the AI winnings queued but not applied yet.
        /// </summary>
        public int TotalWinnings { get { return Winnings + queuedWinnings; } }

        /// <summary>
        /// Winnings before the last change, so a view can animate from the old value to the new.
        /// </summary>
        public int PreviousWinnings { get; private set; }

        public bool BeatBestScore { get; set; }

        public int Rank { get; private set; }

        public int PreviousRank { get; private set; }

        public IRobot Behaviour { get; set; }

        /// <summary>
        /// What the player did on its last turn; never null, reset to an empty turn after use.
        /// </summary>
        public TurnInfo LastTurnInfo { get; set; }

        /// <summary>
        /// Gives an AI opponent a level between the stage's level requirement and the user's level
        /// (either order), and a title that such a level could hold.
        /// </summary>
        public void GenerateLevelAndTitle(int stageLevelRequirement, int userLevel)
        {
            int min = Mathf.Max(1, Mathf.Min(stageLevelRequirement, userLevel));
            int max = Mathf.Max(min, Mathf.Max(stageLevelRequirement, userLevel));
            Level = Gilbert.GetRand().Next(min, max + 1);
            EquippedTitle = TitleHelper.GetTitleForAi(Level);
        }

        public void SetTitle(string title)
        {
            EquippedTitle = title ?? string.Empty;
        }

        public void UpdateNameAndAvatar(string name, Texture2D avatar)
        {
            Moniker = name;
            AvatarTexture = avatar;
        }

        public void AddToWinnings(int diff)
        {
            PreviousWinnings = Winnings;
            Winnings += diff;
        }

        /// <summary>
        /// AI moves are queued so that every AI in a turn sees the others' scores from before it.
        /// </summary>
        public void QueueWinnings(int amount)
        {
            queuedWinnings += amount;
        }

        public void ApplyQueuedWinnings()
        {
            PreviousWinnings = Winnings;
            Winnings += queuedWinnings;
            queuedWinnings = 0;
        }

        public void ResetWinnings()
        {
            Winnings = 0;
            PreviousWinnings = 0;
            queuedWinnings = 0;
        }

        public void ResetPreviousWinnings()
        {
            PreviousWinnings = Winnings;
        }

        /// <summary>
        /// The rank held until now becomes PreviousRank.
        /// </summary>
        public void SetRank(int rank)
        {
            PreviousRank = Rank;
            Rank = rank;
        }

        public void SetStartingRank(int rank)
        {
            Rank = rank;
            PreviousRank = rank;
        }

        public void ResetLastTurnInfo()
        {
            LastTurnInfo = TurnInfo.None;
        }

        /// <summary>
        /// One turn of a player: the score change before any doubling and which specials it used.
        /// </summary>
        public class TurnInfo
        {
            /// <summary>
            /// A turn in which nothing happened.
            /// </summary>
            public static readonly TurnInfo None = new TurnInfo(0, false, false, false);

            public TurnInfo(int scoreChangeBeforeMultipliers, bool usedDailyDouble, bool usedPointDoubler, bool passed)
            {
                ScoreChangeBeforeMultipliers = scoreChangeBeforeMultipliers;
                UsedDailyDouble = usedDailyDouble;
                UsedPointDoubler = usedPointDoubler;
                Passed = passed;
            }

            public int ScoreChangeBeforeMultipliers { get; private set; }

            public bool UsedDailyDouble { get; private set; }

            public bool UsedPointDoubler { get; private set; }

            public bool Passed { get; private set; }
        }
    }
}
