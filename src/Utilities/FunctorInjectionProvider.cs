/*
 * Adapts a delegate to the provider interface. When caching is on, it stores instances that the
 * delegate marks as singletons, so later requests for the same type and key skip the delegate. A
 * null key is mapped to InjectionContainer.NullKey.Value for storage.
 */
using System;
using System.Diagnostics;
using EmitToolbox.Utilities;
using InjectionExpert.Utilities.ExprInternals;
using InjectionExpert.Utilities.Internal;
using JetBrains.Annotations;
using static InjectionExpert.Utilities.IInjectionProvider;

namespace InjectionExpert.Utilities {

  /// <summary>
  /// A helper object that wraps a delegate which is used as a <see cref="IInjectionProvider"/>.
  /// </summary>
  public class FunctorInjectionProvider : IInjectionProvider {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ProviderDelegate _provider;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _cachingSingletons;

    private ConcurrentKeyedDictionary<Type, object /*key*/, object> _singletons;

    public FunctorInjectionProvider(ProviderDelegate provider, bool cachingSingletons = true) {
      this._provider = provider;
      this._cachingSingletons = cachingSingletons;
    }

    public delegate InjectionItem?
      ProviderDelegate(Type type, object? key, InjectionTarget target);

    public InjectionItem? GetInjection(Type type, object? key, InjectionTarget target) {

      if (!_cachingSingletons)
        return _provider(type, key, target);

      object injection;

      // The target is not part of the cache key, so a cached singleton is returned for every
      // target.
      if (_singletons != null && _singletons.TryGetValue(type, key ?? InjectionContainer.NullKey.Value, out injection))
        return (injection, InjectionLifespan.Singleton);


      var provided = _provider(type, key, target);

      if (provided == null)
        return null;

      // Only singleton results are cached; other lifespans are returned as they are.
      if (provided.Value.Lifespan != InjectionLifespan.Singleton)
        return provided;

      // Created lazily on the first singleton, which is why the lookup above checks it for null.
      _singletons ??= new();

      _singletons.SetValue(type, key ?? InjectionContainer.NullKey.Value, provided.Value.Instance);

      return provided;

    }

    public IScope NewScope(InjectionTarget target) => InjectionScope.New(this, null, target);

  }

}
