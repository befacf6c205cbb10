// Stand-in for the maker's Lornevia.CommonAndInterfaces depth alarm proxy service contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IDepthAlarmProxy
    {
        ISaAlarmAdapter SaAlarmAdapter();
    }
}
