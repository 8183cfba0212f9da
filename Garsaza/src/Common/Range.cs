namespace Garsaza.Common
{
    /// <summary>
    /// A span between two bounds, as given; either bound may be null for an open end.
    /// </summary>
    public class Range<T>
    {
        public Range(T start, T end)
        {
            Start = start;
            End = end;
        }

        public T Start { get; }

        public T End { get; }
    }
}
