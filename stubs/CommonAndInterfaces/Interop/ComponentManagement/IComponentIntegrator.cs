// Stand-in for the maker's Lornevia.CommonAndInterfaces component integrator service contract (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.Interop.ComponentManagement
{
    /// <summary>
    /// The host's service provider, handed to the forms and components it starts.
    /// </summary>
    public interface IComponentIntegrator : IServiceProvider
    {
    }
}
