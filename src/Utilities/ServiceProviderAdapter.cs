/*
 * Makes an IInjectionProvider usable wherever the Microsoft dependency-injection
 * IKeyedServiceProvider interface is expected, by passing each lookup straight to the wrapped
 * provider.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Diagnostics;

namespace InjectionExpert.Utilities;

public class ServiceProviderAdapter : IKeyedServiceProvider
{
    #region Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IInjectionProvider _provider;

    #endregion Fields

    #region Constructors

    public ServiceProviderAdapter(IInjectionProvider provider) => _provider = provider;

    #endregion Constructors

    #region Methods

    public object GetService(Type serviceType) => _provider.GetInjection(serviceType);
    public object GetKeyedService(Type serviceType, object serviceKey) => _provider.GetInjection(serviceType, serviceKey);
    /// <summary>
    /// Only the required keyed lookup goes to RequireInjection; the other two share GetInjection,
    /// so the wrapped provider decides how optional and required lookups differ.
    /// </summary>
    public object GetRequiredKeyedService(Type serviceType, object serviceKey) => _provider.RequireInjection(serviceType, serviceKey);

    #endregion Methods
}
