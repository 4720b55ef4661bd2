namespace Utilities
{
    /// <summary>
    /// Makes a Pair without spelling out its type arguments.
    /// </summary>
    public static class Pair
    {
        public static Pair<T1, T2> Create<T1, T2>(T1 first, T2 second)
        {
            return new Pair<T1, T2>(first, second);
        }
    }
}
