/*
 * Replaces a button's click handlers with one action, optionally bound to a fixed argument.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public static class ButtonExtensions {

    public static void SetAction(this Button button, UnityAction action) {
        // Clearing first keeps repeated calls from stacking listeners, so only the latest action
        // runs on click.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(action);
    }

    public static void SetAction<T>(this Button button, UnityAction<T> action, T arg) {
        button.onClick.RemoveAllListeners();
        // The argument is captured when SetAction is called, not read at click time.
        button.onClick.AddListener(() => {
            action.Invoke(arg);
        });
    }
}
