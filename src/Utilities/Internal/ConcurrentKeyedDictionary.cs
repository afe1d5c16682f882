using System.Collections.Concurrent;

namespace InjectionExpert.Utilities.Internal {

  /// <summary>
  /// A <see cref="ConcurrentDictionary{TKey, TValue}"/> keyed by a pair of keys.
  /// </summary>
  internal class ConcurrentKeyedDictionary<TKey1, TKey2, TValue> : ConcurrentDictionary<(TKey1, TKey2), TValue> {

    /// <summary>
    /// The two keys are packed into one value tuple.
    /// </summary>
    public bool TryGetValue(TKey1 key1, TKey2 key2, out TValue value) => TryGetValue((key1, key2), out value);

    /// <summary>
    /// Overwrites any value already stored for the pair.
    /// </summary>
    public void SetValue(TKey1 key1, TKey2 key2, TValue value) => this[(key1, key2)] = value;

  }

}
