// Stand-in for Script#'s generic collections: a Dictionary is a plain script object, walked as key/value pairs.
namespace System.Collections.Generic
{
    public sealed class Dictionary<TKey, TValue>
    {
        public extern Dictionary(params object[] nameValuePairs);
        public extern TValue this[TKey key] { get; set; }
        public extern int Count { get; }
        public extern TKey[] Keys { get; }
        public extern IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator();
    }

    public sealed class KeyValuePair<TKey, TValue>
    {
        public extern TKey Key { get; }
        public extern TValue Value { get; }
    }

    public interface IEnumerator<T> { T Current { get; } bool MoveNext(); }
}
