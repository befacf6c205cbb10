// Stand-in for the maker's Lornevia.CommonAndInterfaces top bar contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ITopBar
    {
        IRegisterMenuItem TopBarValues { get; }

        string ProductSubText { get; set; }

        void OpenAlarmForm(MessageType messageType);
    }
}
