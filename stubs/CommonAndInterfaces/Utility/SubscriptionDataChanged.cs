// Stand-in for the maker's Lornevia.CommonAndInterfaces subscription callback (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Utility
{
    public delegate void SubscriptionDataChanged(object sender, EventSubscriptionArgs eventArgs);
}
