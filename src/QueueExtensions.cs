/*
 * Builds a chain of actions on a queue of UnityActions. Consume runs the next entry. An immediate
 * entry consumes the following entry after it runs, and a delay entry consumes it after a
 * scheduled wait, so the chain keeps going until it reaches an entry that does not consume.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static class QueueExtensions {
    public static bool IsEmpty<T>(this Queue<T> q) {
        return q.Count == 0;
    }

    public static void Consume(this Queue<UnityAction> q) {
        if (q.IsEmpty()) return;

        // Dequeued before it runs, so entries the action enqueues go behind the ones already
        // waiting.
        q.Dequeue()();
    }

    public static void EnqueueImmediateConsuming(this Queue<UnityAction> q, UnityAction action) {
        q.Enqueue(() => {
            action();
            q.Consume();
        });
    }

    public static void EnqueueDelay(this Queue<UnityAction> q, MonoBehaviour mono, float delay) {
        q.Enqueue(() => {
            mono.Schedule(delay, () => {
                q.Consume();
            });
       });
    }
}
