// Stand-in for the host's component integrator (the real host is not available).
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop.ComponentManagement;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// The host's service provider: GetService answers the service registered for a type (itself
    /// for IComponentIntegrator), null for any other.
    /// </summary>
    public class ComponentIntegrator : IComponentIntegrator
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public ComponentIntegrator()
        {
            AddService(typeof(IComponentIntegrator), this);
        }

        public void AddService(Type serviceType, object service)
        {
            _services[serviceType] = service;
        }

        public object GetService(Type serviceType)
        {
            object service;
            _services.TryGetValue(serviceType, out service);
            return service;
        }
    }
}
