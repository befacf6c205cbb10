// Stand-in for the maker's Lornevia.CommonAndInterfaces parameter proxy set (the real library is not available).
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Subscribes and unsubscribes a group of proxies on one server and data source.
    /// </summary>
    public class ParameterProxySet
    {
        private readonly IParameterServer _server;
        private readonly List<IParameterProxy> _proxies = new List<IParameterProxy>();

        public ParameterProxySet(IParameterServer server)
        {
            _server = server;
        }

        public void Add(IParameterProxy proxy)
        {
            _proxies.Add(proxy);
        }

        /// <summary>
        /// Every member gets the data source and the server before any is subscribed, since a
        /// first value may make its handler use another member; only members that already have a
        /// path are subscribed. The others subscribe themselves once they get one.
        /// </summary>
        public void Subscribe(string dataSource)
        {
            foreach (IParameterProxy proxy in _proxies)
            {
                proxy.DataSource = dataSource;
                proxy.Server = _server;
            }
            foreach (IParameterProxy proxy in _proxies)
            {
                if (proxy.Path != null)
                {
                    proxy.Subscribe();
                }
            }
        }

        public void Unsubscribe()
        {
            foreach (IParameterProxy proxy in _proxies)
            {
                proxy.Unsubscribe();
            }
        }

        public void Terminate()
        {
            Unsubscribe();
            _proxies.Clear();
        }
    }
}
