// Stand-in for the maker's Lornevia.CommonAndInterfaces form control contract (the real library is not available).
using System.Collections;

namespace Lornevia.CommonAndInterfaces.Interop.MmiManagement
{
    public interface IFormControl
    {
        void Initialize(IEnumerable initObjects);

        /// <summary>
        /// 0 = non-modal, 1 = modal.
        /// </summary>
        void Activate(int mode);
    }
}
