// Stand-in for the maker's Lornevia.CommonAndInterfaces message type enum (the real library is not available).
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Kind of a logged message; MTNone selects no kind.
    /// </summary>
    public enum MessageType
    {
        MTNone,
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
