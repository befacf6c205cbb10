// Stand-in for the maker's Lornevia.CommonAndInterfaces help manager service contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Interop.HelpManagement
{
    public interface IHelpMgr
    {
        void ShowHelp(object parent, string topic);
    }
}
