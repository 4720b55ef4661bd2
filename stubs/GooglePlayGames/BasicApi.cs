// Stand-in for the Google Play Games plugin (not the real plugin): the GooglePlayGames.BasicApi,
// .Events, .Multiplayer, .Nearby, .Native.PInvoke and .OurUtils types that the game or the plugin
// files in src/GooglePlayGames name. Most are only named there, so they are left empty.
using System;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The status of a Play services call; Success is 0 and failures are positive.
    /// </summary>
    public enum CommonStatusCodes
    {
        Success = 0,
        SignInRequired = 4
    }

    public enum ResponseStatus
    {
        Success = 1
    }

    public class PlayerStats
    {
    }

    /// <summary>
    /// The settings the platform is made with; the game uses the defaults.
    /// </summary>
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class TurnBasedMatch
    {
    }

    public class Invitation
    {
    }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    internal abstract class PlatformConfiguration
    {
    }
}

namespace GooglePlayGames.OurUtils
{
    public class PlayGamesHelperObject
    {
        /// <summary>
        /// Runs the action on the game thread. Every plugin callback here already arrives on it, so
        /// the action runs at once.
        /// </summary>
        public static void RunOnGameThread(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            action();
        }
    }
}
