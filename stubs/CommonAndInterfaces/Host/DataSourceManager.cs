// Stand-in for the host's data source manager service (the real host is not available).
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop.RemoteCommandManagement;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// Holds the active data source (server application); setting it tells every observer.
    /// </summary>
    public class DataSourceManager : IDataSourceManager
    {
        private readonly List<IDataSourceObserver> _observers = new List<IDataSourceObserver>();
        private string _activeSource = "Local";

        public string ActiveSource
        {
            get { return _activeSource; }
            set
            {
                _activeSource = value;
                foreach (var observer in _observers.ToArray())
                {
                    observer.NotifyActiveSourceChanged(value);
                }
            }
        }

        public void AddDataSourceObserver(IDataSourceObserver observer)
        {
            _observers.Add(observer);
        }
    }
}
