// Stand-in for the maker's Lornevia.CommonAndInterfaces subscription server contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Utility
{
    public interface ISubscriptionServer
    {
        void Subscribe(SubscriptionDataChanged subscriber);

        void CloseSubscription(SubscriptionDataChanged subscriber);
    }
}
