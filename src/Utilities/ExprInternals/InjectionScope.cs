/*
 * Caches scoped injections per type and key on top of a provider, and disposes them along with the
 * scope. Each lookup checks the scope's own dictionary under a lock, falls back to the provider,
 * and stores only results marked Scoped. Each child scope registers itself in its parent's
 * dictionary, so disposing the parent also disposes the child. A disposed child removes itself
 * from its parent.
 */
using InjectionExpert.Utilities.Internal;
using static InjectionExpert.Utilities.IInjectionProvider;

namespace InjectionExpert.Utilities.ExprInternals {

  /// <summary>
  /// <see cref="IScope"/> that keeps and disposes a provider's scoped injections.
  /// </summary>
  internal class InjectionScope : IScope {

    private readonly IInjectionProvider _provider;

    private InjectionScope? _parent;

    private readonly ConcurrentKeyedDictionary<Type, object, object> _instances = new();

    private InjectionScope(IInjectionProvider provider) => _provider = provider;

    public static IScope New(IInjectionProvider provider, InjectionScope? parent, InjectionTarget target) {
      var scope = new InjectionScope(provider) { _parent = parent };
      parent?._instances.SetValue(typeof(InjectionScope), scope, scope);
      return scope;
    }

    public InjectionItem? GetInjection(Type type, object? key, InjectionTarget target) {

      // Null keys share one slot under a sentinel key.
      var index = key ?? InjectionContainer.NullKey.Value;

      // The lock makes the check, the provider call and the store a single step, so concurrent
      // callers for one type and key get the same instance.
      lock (_instances) {

        if (_instances.TryGetValue(type, index, out var instance))
          return (instance, InjectionLifespan.Scoped);

        var provided = _provider.GetInjection(type, key, target);

        if (provided?.Lifespan == InjectionLifespan.Scoped)
          _instances.SetValue(type, index, provided.Value.Instance);

        return provided;

      }

    }

    public IScope NewScope(InjectionTarget target) => New(_provider, this, target);

    public void Dispose() {
      _parent?._instances.TryRemove((typeof(InjectionScope), this), out _);
      foreach (var instance in _instances.Values)
        (instance as IDisposable)?.Dispose();
    }

  }

}
