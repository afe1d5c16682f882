namespace InjectionExpert {

  /// <summary>
  /// Holds the key that stands for a null key.
  /// </summary>
  public class InjectionContainer {

    /// <summary>
    /// Stands in for a null key, so cache keys never hold null.
    /// </summary>
    public enum NullKey { Value }

  }

}
