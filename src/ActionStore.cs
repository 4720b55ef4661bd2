using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Utilities;

/// <summary>
/// Named queues of actions that a scene runs one at a time, highest priority first. Any code may
/// queue an action (a game that ends can queue a panel jump for the lobby); the scene that owns
/// the queue registers a handler for each action type and flushes it once its own actions are
/// queued. Each handler calls Run again when it is done (usually when its modal closes), which
/// starts the next action.
/// </summary>
public static class ActionStore
{
    /// <summary>
    /// One queued action: what to do, how urgent it is (a higher priority runs earlier) and the
    /// data its handler receives. Nested so that its name does not hide System.Action.
    /// </summary>
    public struct Action
    {
        public ActionType type;
        public int priority;
        public object data;

        public Action(ActionType type, int priority, object data)
        {
            this.type = type;
            this.priority = priority;
            this.data = data;
        }
    }

    private static readonly ActionComparer Comparer = new ActionComparer();

    private static readonly Dictionary<string, List<Action>> Queues = new Dictionary<string, List<Action>>();

    private static readonly Dictionary<string, Dictionary<ActionType, UnityAction<object>>> ActionMaps =
        new Dictionary<string, Dictionary<ActionType, UnityAction<object>>>();

    /// <summary>
    /// Adds an action to the named queue. It is placed after every action of the same or higher
    /// priority, so actions of equal priority run in the order they were queued.
    /// </summary>
    public static void Queue(string queueName, ActionType type, int priority, object data = null)
    {
        var queue = GetQueue(queueName);
        var action = new Action(type, priority, data);

        var index = 0;
        while (index < queue.Count && Comparer.Compare(queue[index], action) <= 0)
        {
            ++index;
        }
        queue.Insert(index, action);
    }

    /// <summary>
    /// The action that would run next in the named queue, left in the queue; an empty queue gives the
    /// default action, whose priority 0 decides nothing.
    /// </summary>
    public static Action GetFirstInQueue(string queueName)
    {
        List<Action> queue;
        if (!Queues.TryGetValue(queueName, out queue) || queue.Count == 0)
        {
            return default(Action);
        }
        return queue[0];
    }

    /// <summary>
    /// Registers the handlers of the named queue, one per action type, replacing any registered
    /// before (a scene that loads again registers its new instance).
    /// </summary>
    public static void LoadActionMap(string queueName, Dictionary<ActionType, UnityAction<object>> handlers)
    {
        ActionMaps[queueName] = handlers;
    }

    /// <summary>
    /// Starts running the named queue. Until the queue's handlers are loaded, its actions are kept
    /// for the scene that will handle them.
    /// </summary>
    public static void Flush(string queueName)
    {
        Run(queueName);
    }

    /// <summary>
    /// Takes the highest-priority action off the named queue and hands its data to the handler of
    /// its type. An action whose type has no handler is dropped and the next one runs. Does
    /// nothing when the queue is empty or has no handlers loaded yet.
    /// </summary>
    public static void Run(string queueName, object unused = null)
    {
        Dictionary<ActionType, UnityAction<object>> handlers;
        if (!ActionMaps.TryGetValue(queueName, out handlers) || handlers == null)
        {
            return;
        }

        List<Action> queue;
        if (!Queues.TryGetValue(queueName, out queue))
        {
            return;
        }

        while (queue.Count > 0)
        {
            var action = queue[0];
            queue.RemoveAt(0);

            UnityAction<object> handler;
            if (handlers.TryGetValue(action.type, out handler) && handler != null)
            {
                handler(action.data);
                return;
            }

            Debug.LogWarning("ActionStore: no handler for " + action.type + " in queue " + queueName);
        }
    }

    /// <summary>
    /// Empties every queue and forgets every handler, for when the scene that owns them goes away.
    /// </summary>
    public static void RemoveAllActions()
    {
        Queues.Clear();
        ActionMaps.Clear();
    }

    private static List<Action> GetQueue(string queueName)
    {
        List<Action> queue;
        if (!Queues.TryGetValue(queueName, out queue))
        {
            queue = new List<Action>();
            Queues[queueName] = queue;
        }
        return queue;
    }
}
