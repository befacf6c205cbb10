// Stand-in for the maker's Lornevia.CommonAndInterfaces service locator (the real library is not available).
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    public class ServiceLocator : IServiceLocator
    {
        private readonly IServiceProvider _serviceProvider;

        public ServiceLocator(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public object LocateService(Type serviceType)
        {
            return _serviceProvider.GetService(serviceType);
        }
    }
}
