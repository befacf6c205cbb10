// Stand-in for the maker's Lornevia.CommonAndInterfaces service locator contract (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IServiceLocator
    {
        object LocateService(Type serviceType);
    }
}
