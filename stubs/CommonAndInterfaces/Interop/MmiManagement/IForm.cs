// Stand-in for the maker's Lornevia.CommonAndInterfaces form contract (the real library is not available).
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Interop.MmiManagement
{
    public interface IForm
    {
        void Initialize(IServiceProvider serviceProvider, IParamStg storage, object owner);

        /// <summary>
        /// 0 = non-modal, 1 = modal.
        /// </summary>
        void Activate(int mode);
    }
}
