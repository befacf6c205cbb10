// Stand-in for the maker's Lornevia.CommonAndInterfaces language manager service contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ILanguageManager
    {
        void Advice(ILanguageUser languageUser);

        string GetString(string nameSpace, string key);
    }
}
