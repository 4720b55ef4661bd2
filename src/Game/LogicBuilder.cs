/*
 * Assembles a Logic by setting its public dependencies through chained calls, each returning the
 * same builder. Build returns the one instance created in the constructor, so setters called after
 * Build still change that object. Nothing is validated here, PowerUpBonus is not set, and
 * Initialize must still be called on the result.
 */
using Model;
using System.Collections.Generic;

namespace Game
{
    public class LogicBuilder
    {
        private Logic logic;

        public LogicBuilder()
        {
            logic = new Logic();
        }

        public LogicBuilder Players(List<GamePlayer> players)
        {
            logic.Players = players;
            return this;
        }

        public LogicBuilder User(User user)
        {
            logic.User = user;
            return this;
        }

        public LogicBuilder AIStrategy(IAIStrategy ai)
        {
            logic.AI = ai;
            return this;
        }
        public LogicBuilder CategoryFetcher(IGameCategoryFetcher fetcher)
        {
            logic.CategoryFetcher = fetcher;
            return this;
        }
        public LogicBuilder PowerUps(List<PowerUp> powerups)
        {
            logic.PowerUps = powerups;
            return this;
        }
        public LogicBuilder JeopardyQuestionValues(int[] questionValues)
        {
            logic.JeopardyQuestionValues = questionValues;
            return this;
        }
        public LogicBuilder DoubleJeopardyQuestionValues(int[] questionValues)
        {
            logic.DoubleJeopardyQuestionValues = questionValues;
            return this;
        }
        public LogicBuilder PlayerSorter(IGamePlayerSorter sorter)
        {
            logic.PlayerSorter = sorter;
            return this;
        }

        public Logic Build()
        {
            return logic;
        }
    }
}
