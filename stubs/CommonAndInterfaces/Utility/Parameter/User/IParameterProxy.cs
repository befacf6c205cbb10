// Stand-in for the maker's Lornevia.CommonAndInterfaces parameter proxy contract (the real library is not available).
using System;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// One server parameter, named by DataSource and Path, as seen by its user.
    /// </summary>
    public interface IParameterProxy
    {
        event EventHandler<ParameterProxy.ValueChangeEventArgs> ValueChangeEvent;

        event EventHandler<ParameterProxy.AttributeChangeEventArgs> AttributeChangeEvent;

        string Path { get; set; }

        string DataSource { get; set; }

        IParameterServer Server { get; set; }

        IParameterProxy Initialize(string path);

        void Subscribe();

        void Unsubscribe();

        /// <summary>True while the proxy is subscribed.</summary>
        bool IsValid();

        void PollValue();
    }
}
