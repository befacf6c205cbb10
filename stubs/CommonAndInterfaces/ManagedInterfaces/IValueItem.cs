// Stand-in for the maker's Lornevia.CommonAndInterfaces registered value contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IValueItem
    {
        string Name { get; }

        bool IsVisible { get; set; }

        bool IsRegistered { get; set; }

        string ForceTitleTranslate { get; set; }
    }
}
