/*
 * Runs callbacks after a delay through coroutines on one persistent scene object, keyed by string
 * references so callers can check or cancel them. Initialize spawns the prefab, and its Awake
 * claims the static Instance. Registration starts a coroutine and records it in pendingTimeouts
 * until it fires or is cancelled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TimeoutHelper : MonoBehaviour {
    public const float TIMEOUT_GAME_PLATFORM_AUTH = 40f;
    public const float TIMEOUT_OPEN_INTERSTITIAL_AD = 3f;
    public const float TIMEOUT_SOCIAL_CHALLENGE_RESULT = 10f;
    public const float TIMEOUT_FETCH_FB_FRIENDS = 10f;

    private int lastReference;
    private Dictionary<string, Coroutine> pendingTimeouts = new Dictionary<string, Coroutine>();

    public static TimeoutHelper Instance { get; private set; }

    public static void Initialize() {
        if (Instance != null) {
            return;
        }

        GameObject.Instantiate(Resources.Load("Prefabs/TimeoutHelper") as GameObject);
    }

    public string RegisterTimeout(float timeout, UnityAction onTimeout) {
        // Generated references are the counter as text: 1, 2, 3 and so on. An explicit reference
        // with the same text would replace a generated timeout.
        lastReference++;
        string reference = lastReference.ToString();
        RegisterTimeout(reference, timeout, onTimeout);

        return reference;
    }

    public void RegisterTimeout(string reference, float timeout, UnityAction onTimeout) {
        // Registering an existing reference stops the old coroutine first, so only the newest
        // timeout for a key fires.
        if (pendingTimeouts.ContainsKey(reference)) {
            CancelPendingTimeout(reference);
        }

        Coroutine routine = null;
        pendingTimeouts[reference] = routine = StartCoroutine(Talrerix.Wait(timeout, () => {
            onTimeout();
            Coroutine current;
            // onTimeout runs before removal, so the timeout still reads as pending inside it. The
            // identity check stops removal of an entry that onTimeout itself re-registered under
            // the same reference.
            if (pendingTimeouts.TryGetValue(reference, out current) && current == routine) {
                pendingTimeouts.Remove(reference);
            }
        }));
    }

    public bool TimeoutPending(string reference) {
        return pendingTimeouts.ContainsKey(reference);
    }

    public void UnregisterTimeout(string reference) {
        if (!pendingTimeouts.ContainsKey(reference)) {
            return;
        }

        CancelPendingTimeout(reference);
    }

    private void CancelPendingTimeout(string reference) {
        // The indexer needs the key to be present; both callers check for it first.
        StopCoroutine(pendingTimeouts[reference]);
        pendingTimeouts.Remove(reference);
    }

    private void Awake() {
        // A later instance leaves Instance as it is and is not marked to survive scene loads.
        if (Instance != null) {
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
