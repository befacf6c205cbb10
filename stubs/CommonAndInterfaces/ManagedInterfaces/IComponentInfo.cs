// Stand-in for the maker's Lornevia.CommonAndInterfaces component information contract (the real library is not available).
using System.Collections;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IComponentInfo
    {
        string Name { get; set; }

        int Id { get; set; }

        string Description { get; set; }

        IEnumerable Children { get; }

        object GetChildByName(string child);
    }
}
