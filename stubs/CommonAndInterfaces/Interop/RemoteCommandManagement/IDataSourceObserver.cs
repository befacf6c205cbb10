// Stand-in for the maker's Lornevia.CommonAndInterfaces data source observer contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Interop.RemoteCommandManagement
{
    public interface IDataSourceObserver
    {
        void NotifyActiveSourceChanged(string bstrServerApplication);
    }
}
