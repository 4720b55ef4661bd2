namespace Utilities
{
    /// <summary>
    /// A queue of things kept in order of their priority: Top and Dequeue give the thing with the
    /// highest priority.
    /// </summary>
    public interface IPriorityQueue<T1, T2> where T1 : System.IComparable<T1>
    {
        bool Empty { get; }

        T2 Top { get; }

        void Enqueue(T1 priority, T2 thing);

        void Clear();

        T2 Dequeue();
    }
}
