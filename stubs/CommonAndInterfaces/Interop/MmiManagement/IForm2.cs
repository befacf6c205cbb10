// Stand-in for the maker's Lornevia.CommonAndInterfaces WPF form contract (the real library is not available).
using System;
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Interop.MmiManagement
{
    public interface IForm2
    {
        string LaunchInfo { set; }

        void Initialize(IServiceProvider serviceProvider, IParamStg storage, object owner);

        void Show(Window owner, bool modeless);
    }
}
