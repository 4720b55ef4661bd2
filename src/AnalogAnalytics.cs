using System;
using System.Collections.Generic;
using RaltaRa;
using RaltaRa.LitJson;
using UnityEngine;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// Maker library: sends Analog events to the Analog endpoint of the active environment.
/// Send stamps an event with the context last given to UpdateEventContext, writes it as JSON and
/// queues it. Whenever events are queued and no post is under way, up to MAX_EVENTS_PER_POST of
/// them go out in one POST of {"events": [...]}, with the environment's API key in the X-Api-Key
/// header. Events sent before Init, or while the endpoint cannot be reached, wait in the queue.
/// </summary>
public class AnalogAnalytics : RaltaRa.SingletonMonoBehaviour<AnalogAnalytics>
{
    private const int MAX_EVENTS_PER_POST = 50;

    /// <summary>
    /// The oldest events are dropped beyond this, so an endpoint that stays down does not make the
    /// queue grow without end.
    /// </summary>
    private const int MAX_QUEUED_EVENTS = 1000;

    /// <summary>
    /// The wait after a post failed for a reason that may pass (no connection, timeout, server
    /// busy). The request itself has already retried by then.
    /// </summary>
    private const float SECONDS_AFTER_FAILED_POST = 30f;

    private readonly List<string> queuedEvents = new List<string>();
    private Dictionary<string, object> eventContext = new Dictionary<string, object>();
    private string endpoint;
    private string apiKey;
    private bool posting;
    private float nextPostTime;

    public void Init(Model.Environment environment)
    {
        endpoint = environment.AnalogEndpoint;
        apiKey = environment.AnalogApiKey;
    }

    /// <summary>
    /// Sets the context attached to the events sent from now on. The dictionary is copied, so
    /// later changes to it by the caller do not reach events.
    /// </summary>
    public void UpdateEventContext(Dictionary<string, object> contextData)
    {
        eventContext = contextData == null
            ? new Dictionary<string, object>()
            : new Dictionary<string, object>(contextData);
    }

    /// <summary>
    /// Queues the event for the next post. A null event (one that AnalogEventConverter has no
    /// route for) is ignored, and an event that cannot be written as JSON is logged and dropped.
    /// </summary>
    public void Send(BaseEvent baseEvent)
    {
        if (baseEvent == null)
        {
            return;
        }

        baseEvent.context = eventContext;
        string json;
        try
        {
            json = JsonMapper.ToJson(baseEvent);
        }
        catch (Exception e)
        {
            Debug.LogError("AnalogAnalytics: dropped " + baseEvent.event_type + " event that could not be written as JSON: " + e.Message);
            return;
        }

        queuedEvents.Add(json);
        TrimQueue();
    }

    private void Update()
    {
        if (posting || queuedEvents.Count == 0 || string.IsNullOrEmpty(endpoint) || Time.realtimeSinceStartup < nextPostTime)
        {
            return;
        }
        Post();
    }

    private void Post()
    {
        int count = Math.Min(queuedEvents.Count, MAX_EVENTS_PER_POST);
        List<string> batch = queuedEvents.GetRange(0, count);
        queuedEvents.RemoveRange(0, count);

        var request = new HTTPRequest("POST", endpoint);
        request.Headers["Content-Type"] = "application/json";
        if (!string.IsNullOrEmpty(apiKey))
        {
            request.Headers["X-Api-Key"] = apiKey;
        }
        request.PostData = HTTP.ToByteArray("{\"events\":[" + string.Join(",", batch.ToArray()) + "]}");

        posting = true;
        request.Send(
            response => posting = false,
            response =>
            {
                posting = false;
                if (response.TransientFailure)
                {
                    // Put the batch back in front, so the events keep their order.
                    queuedEvents.InsertRange(0, batch);
                    TrimQueue();
                    nextPostTime = Time.realtimeSinceStartup + SECONDS_AFTER_FAILED_POST;
                }
                else
                {
                    Debug.LogError("AnalogAnalytics: the endpoint refused " + batch.Count + " events: " + response.Error);
                }
            });
    }

    private void TrimQueue()
    {
        if (queuedEvents.Count > MAX_QUEUED_EVENTS)
        {
            int dropped = queuedEvents.Count - MAX_QUEUED_EVENTS;
            queuedEvents.RemoveRange(0, dropped);
            Debug.LogWarning("AnalogAnalytics: dropped the " + dropped + " oldest unsent events");
        }
    }
}
