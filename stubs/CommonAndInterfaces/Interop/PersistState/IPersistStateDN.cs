// Stand-in for the maker's Lornevia.CommonAndInterfaces state persistence contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Interop.PersistState
{
    public interface IPersistStateDN
    {
        void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result);

        void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result);
    }
}
