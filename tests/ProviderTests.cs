/*
 * Exercises the providers through a lookup that answers only Stream, with a new MemoryStream. The
 * stream's lifespan is taken from the key when the key is a lifespan, and is Singleton otherwise.
 * The tests cover singleton caching, first-answer chaining, the service-provider adapter, and
 * scope caching, concurrency and disposal.
 */
using InjectionExpert.Utilities;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static InjectionExpert.Utilities.IInjectionProvider;

public class ProviderTests {

  static InjectionItem? Make(Type type, object key, InjectionTarget target) =>
    type == typeof(Stream) ? (new MemoryStream(), key as InjectionLifespan? ?? InjectionLifespan.Singleton) : null;

  static Stream Get(IInjectionProvider provider, object key = null) => (Stream)provider.GetInjection(typeof(Stream), key);

  /// <summary>
  /// Keeping the child in its own method leaves no live local reference, so once disposed and
  /// unregistered it can be collected.
  /// </summary>
  static WeakReference Dropped(IScope scope) { using var child = scope.NewScope(default); return new(child); }

  [Fact]
  public void FunctorInjectionProviderKeepsSingletonsOnly() {
    IInjectionProvider provider = new FunctorInjectionProvider(Make), uncached = new FunctorInjectionProvider(Make, false);
    Assert.Same(Get(provider), Get(provider));
    // Key 1 is not a lifespan, so this stream is Singleton too, yet a different key yields a
    // different instance.
    Assert.NotSame(Get(provider), Get(provider, 1));
    Assert.NotSame(Get(uncached), Get(uncached));
  }

  [Fact]
  public void ChainedInjectionProviderTakesTheFirstAnswer() {
    var last = new FunctorInjectionProvider((type, _, _) => type == typeof(int) ? null : (type.Name, InjectionLifespan.Transient));
    IInjectionProvider chain = new ChainedInjectionProvider([null, new FunctorInjectionProvider(Make), last]);
    Assert.IsType<MemoryStream>(Get(chain));
    Assert.Equal("String", chain.GetInjection(typeof(string)));
    Assert.Null(chain.GetInjection(typeof(int)));
  }

  [Fact]
  public void ServiceProviderAdapterServesInjections() {
    var provider = new FunctorInjectionProvider(Make);
    var services = new ServiceProviderAdapter(provider);
    Assert.Same(Get(provider), services.GetService<Stream>());
    Assert.Same(Get(provider, 1), services.GetRequiredKeyedService<Stream>(1));
    Assert.Throws<InvalidOperationException>(() => services.GetRequiredKeyedService<string>(1));
  }

  [Fact]
  public void ScopeKeepsAndDisposesScopedInjections() {
    // The delay widens the window in which the background lookup and the adapter lookup race on
    // the same scope.
    var provider = new FunctorInjectionProvider((type, key, target) => { Thread.Sleep(50); return Make(type, key, target); });
    var scope = provider.NewScope(default);
    var scoped = InjectionLifespan.Scoped;
    var racer = Task.Factory.StartNew(() => Get(scope, scoped), TaskCreationOptions.LongRunning);
    var kept = new ServiceProviderAdapter(scope).GetKeyedService<Stream>(scoped);
    var child = Get(scope.NewScope(default), scoped);
    Assert.Same(kept, racer.Result);
    var dropped = Dropped(scope);
    GC.Collect();
    Assert.False(dropped.IsAlive);
    // The child scope keeps its own cache, so it got a fresh scoped stream.
    Assert.NotSame(kept, child);
    Assert.Same(Get(provider), Get(scope));
    scope.Dispose();
    // Disposing the parent disposes its cached stream and, through the registered child scope, the
    // child's stream.
    Assert.False(kept.CanRead || child.CanRead);
  }

}
