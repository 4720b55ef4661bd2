/*
 * Watches the active events and tournaments every POLL_INTERVAL and calls every registered
 * callback when either set changes. Each poll compares the current store results with the stored
 * snapshots and replaces a snapshot that differs. It reports the change unless this is the first
 * poll, which only records the starting state. Polling runs as a coroutine on the MonoBehaviour
 * passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Utilities {
    public class TimedFeatureHelper {
        private const float POLL_INTERVAL = 1f;
        private List<Model.Event> runningEvents;
        private List<Model.Tournament> runningTournaments;
        private MonoBehaviour mono;
        private List<UnityAction> onTimedFeatureStartsOrEndsCallbacks;
        private bool firstRun = true;

        public TimedFeatureHelper(MonoBehaviour mono) {
            this.mono = mono;
        }

        public void RegisterCallback(UnityAction onTimedFeatureStartsOrEnds) {
            if (onTimedFeatureStartsOrEndsCallbacks == null) {
                onTimedFeatureStartsOrEndsCallbacks = new List<UnityAction>();
            }

            onTimedFeatureStartsOrEndsCallbacks.Add(onTimedFeatureStartsOrEnds);
        }

        /// <summary>
        /// Callbacks should be registered before polling reports a change, since the callback list
        /// exists only after the first RegisterCallback.
        /// </summary>
        public void StartPollingForTimedFeatureUpdates() {
            mono.StartCoroutine(Talrerix.InvokeRepeating(mono, PollForTimedFeatureUpdates, POLL_INTERVAL));
        }

        private void PollForTimedFeatureUpdates() {
            // The || skips the tournament check when events changed, so a tournament change in the
            // same poll is recorded and reported on the next one.
            if (AnyEventsStartedOrEnded() || AnyTournamentsStartedOrEnded()) {
                onTimedFeatureStartsOrEndsCallbacks.ForEach(callback => callback());
            }

            firstRun = false;
        }

        private bool AnyEventsStartedOrEnded() {
            var newEvents = EventStore.GetAllActive();

            if (!runningEvents.HasSameElementsAs(newEvents)) {
                runningEvents = newEvents;

                if (!firstRun) {
                    return true;
                }
            }

            return false;
        }

        private bool AnyTournamentsStartedOrEnded() {
            var newTournaments = TournamentStore.AllActive();

            if (!runningTournaments.HasSameElementsAs(newTournaments)) {
                runningTournaments = newTournaments;

                if (!firstRun) {
                    return true;
                }
            }

            return false;
        }
    }
}
