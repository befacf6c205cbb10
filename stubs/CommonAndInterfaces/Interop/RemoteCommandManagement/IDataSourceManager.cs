// Stand-in for the maker's Lornevia.CommonAndInterfaces data source manager service contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Interop.RemoteCommandManagement
{
    public interface IDataSourceManager
    {
        /// <summary>
        /// The observer is told each later change of the active source (server application).
        /// </summary>
        void AddDataSourceObserver(IDataSourceObserver observer);
    }
}
