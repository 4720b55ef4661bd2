/*
 * Tween completion helpers: SetOnComplete replaces the callback and ignores null, while
 * AddOnComplete chains a new callback after the existing one.
 */
using System;
using UnityEngine.Events;

public static class LTDescrExtensions {
    public static LTDescr SetOnComplete(this LTDescr tween, UnityAction onComplete) {
        if (onComplete == null) return tween;
        return tween.setOnComplete(() => {
            onComplete();
        });
    }

    public static LTDescr AddOnComplete(this LTDescr tween, Action onComplete) {
        // The current callback is read before it is replaced, so both callbacks run, the old one
        // first.
        Action originalOnComplete = tween.onComplete;
        return tween.setOnComplete(() => {
            if (originalOnComplete != null) originalOnComplete();
            onComplete();
        });
    }
}
