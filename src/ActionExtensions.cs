/*
 * Null-guarded invocation helpers for System and Unity delegates, plus invocation-list walks for
 * plain actions. Each SafeInvoke overload calls the delegate only when it is non-null and reports
 * through its bool result whether a call happened, so optional callbacks can be fired without a
 * null check at each call site.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public static class ActionExtensions {
    /// <summary>
    /// Returns false without calling anything when no handler is attached; the one-argument and
    /// UnityAction overloads below follow the same rule.
    /// </summary>
    public static bool SafeInvoke(this Action action) {
        if (action != null) {
            action.Invoke();
            return true;
        }

        return false;
    }

    public static bool SafeInvoke<T>(this Action<T> action, T parameter) {
        if (action != null) {
            action.Invoke(parameter);
            return true;
        }

        return false;
    }

    public static bool SafeInvoke(this UnityAction action) {
        if (action != null) {
            action.Invoke();
            return true;
        }

        return false;
    }

    public static bool SafeInvoke<T>(this UnityAction<T> action, T parameter) {
        if (action != null) {
            action.Invoke(parameter);
            return true;
        }

        return false;
    }

    public static void UnsubscribeAll(this Action action) {
        if (action == null) return;

        var invocationList = action.GetInvocationList();
        foreach (var toRemove in invocationList) {
            action -= toRemove as Action;
        }
    }

    public static void UnsubscribeAll<T>(this Action<T> action) {
        if (action == null) return;

        var invocationList = action.GetInvocationList();
        foreach (var toRemove in invocationList) {
            action -= toRemove as Action<T>;
        }
    }
}
