// Stand-in for the maker's Lornevia.CommonAndInterfaces parameter server contract (the real library is not available).
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.CommonAndInterfaces.Interop.Parameter2
{
    /// <summary>
    /// The host's parameter server as the parameter proxies reach it. The component itself only
    /// locates it and hands it to a ParameterProxySet; the proxies make these calls.
    /// </summary>
    public interface IParameterServer
    {
        /// <summary>Registers the proxy under its DataSource and Path and sends it the current value.</summary>
        void Subscribe(ParameterProxy proxy);

        /// <summary>Stops all events to the proxy.</summary>
        void Unsubscribe(ParameterProxy proxy);

        /// <summary>Writes the value under the proxy's DataSource and Path and echoes it to every subscriber.</summary>
        void Set(ParameterProxy proxy, object value);

        /// <summary>Sends the current value to this proxy only, later and never inside the call.</summary>
        void PollValue(ParameterProxy proxy);
    }
}
