/*
 * Orders players by winnings, highest first, for ranking in Logic; ties between the active player
 * and an AI are broken by playerWinsWhenTied. Sort works on a copy, so the caller's list keeps its
 * order.
 */
using System.Collections.Generic;
using Model;

namespace Game
{
    public class PlayerSorter : IGamePlayerSorter
    {
        private bool playerWinsWhenTied;
        private GamePlayer currentPlayer;

        public PlayerSorter(bool playerWinsWhenTied)
        {
            this.playerWinsWhenTied = playerWinsWhenTied;
        }

        public List<GamePlayer> Sort(List<GamePlayer> players)
        {
            List<GamePlayer> sortedPlayers = new List<GamePlayer>(players);
            sortedPlayers.Sort(SortPlayersByWinnings);
            return sortedPlayers;
        }

        private int SortPlayersByWinnings(GamePlayer p1, GamePlayer p2)
        {
            // Negated so that larger winnings sort first.
            int compared = -p1.TotalWinnings.CompareTo(p2.TotalWinnings);

            if (compared == 0 && p1.IsActivePlayer && p2.AI)
            {
                return playerWinsWhenTied ? -1 : 1;
            }
            if (compared == 0 && p1.AI && p2.IsActivePlayer)
            {
                return playerWinsWhenTied ? 1 : -1;
            }

            // Other ties, such as two AIs, compare as equal, and List.Sort does not keep their
            // relative order.
            return compared;
        }
    }
}
