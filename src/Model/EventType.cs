namespace Model
{
    /// <summary>
    /// Kinds of event. Each name is the camel-cased event_type of the event data ("active" is
    /// Active); a type with no matching name is Unsupported, which is also the default.
    /// </summary>
    public enum EventType
    {
        Unsupported,
        Active
    }
}
