/*
 * Sets out the lookup contract: each answer pairs an instance with its lifespan, and a scope is a
 * provider that can be disposed. The default members reduce a lookup to the bare instance, or to
 * an exception when nothing answers.
 */
namespace InjectionExpert.Utilities {

  /// <summary>
  /// Gives injections by type and key, and opens scopes.
  /// </summary>
  public interface IInjectionProvider {

    InjectionItem? GetInjection(Type type, object? key, InjectionTarget target);

    IScope NewScope(InjectionTarget target);

    object? GetInjection(Type type, object? key = null) => GetInjection(type, key, default)?.Instance;

    object RequireInjection(Type type, object? key) => GetInjection(type, key) ?? throw new InvalidOperationException($"No injection of {type}.");

    public enum InjectionLifespan { Transient, Scoped, Singleton }

    public readonly record struct InjectionItem(object Instance, InjectionLifespan Lifespan) {
      /// <summary>
      /// Lets a tuple such as (instance, lifespan) be returned where an item is expected.
      /// </summary>
      public static implicit operator InjectionItem((object, InjectionLifespan) item) => new(item.Item1, item.Item2);
    }

    public readonly struct InjectionTarget { }

    public interface IScope : IInjectionProvider, IDisposable { }

  }

}
