// Stand-in for the maker's Lornevia.CommonAndInterfaces component life-cycle contract (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IComponentRunControl
    {
        bool LoadConfiguration(IHierarchicalParameterStg stg);

        bool AcquireServices(IServiceProvider integrator);

        bool Start();

        bool Stop();

        bool ReleaseServices();
    }
}
