namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Enables a client to retrieve information about events and to submit event activity.
    /// </summary>
    public interface IEventsClient
    {

        /// <summary>
        /// Fetch a list of all events for the currently signed in player.
        /// </summary>
        /// <param name="source">Whether to fetch from the network or use the cache.</param>
        /// <param name="callback">
        /// A callback which will be invoked when the call completes with the list
        /// of the events, or an empty list if no events were returned.
        /// </param>
        void FetchAllEvents(DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetch a single event.
        /// </summary>
        /// <param name="source">Whether to fetch from the network or use the cache.</param>
        /// <param name="eventId">The id of the event to fetch.</param>
        /// <param name="callback">A callback which will be invoked when the call completes
        /// with the event.</param>
        void FetchEvent(DataSource source, string eventId,
            Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the specified event by the specified number of steps, for the currently signed in player.
        /// </summary>
        /// <param name="eventId">The id of the event to update.</param>
        /// <param name="stepsToIncrement">The number of steps by which to increment the event.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
