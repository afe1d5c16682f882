/*
 * Combines several injection providers into one: GetInjection asks each provider in enumeration
 * order and returns the first non-null item, and NewScope opens a scope over this combined
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using EmitToolbox.Utilities;
using InjectionExpert.Utilities.ExprInternals;
using JetBrains.Annotations;
using static InjectionExpert.Utilities.IInjectionProvider;

namespace InjectionExpert.Utilities {

  /// <summary>
  /// <see cref="IInjectionProvider"/> that tries a group of other injection providers in order.
  /// </summary>
  public class ChainedInjectionProvider : IInjectionProvider {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IEnumerable<IInjectionProvider> _providers;

    public ChainedInjectionProvider(IEnumerable<IInjectionProvider> providers) => _providers = providers;

    public InjectionItem? GetInjection(Type type, object? key, InjectionTarget target) {

      foreach (var provider in _providers) {

        // Null entries in the sequence are skipped by the null-conditional call instead of
        // throwing.
        var result = provider?.GetInjection(type, key, target);

        if (result != null)
          return result;

      }

      // Reached when the sequence is empty or every provider returned null.
      return null;

    }

    public IScope NewScope(InjectionTarget target) => InjectionScope.New(this, null, target);

  }

}
