// Stand-in for the maker's Lornevia.CommonAndInterfaces engineering unit contract (the real library is not available).
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IEngineeringUnit : ISubscriptionServer
    {
        string UnitType { get; }

        bool IsRange { set; }

        string Unit { get; }

        string DisplayUnit(string unit);

        string DisplayValueWithoutUnit(object value);

        double InternalValue(double displayValue);
    }
}
