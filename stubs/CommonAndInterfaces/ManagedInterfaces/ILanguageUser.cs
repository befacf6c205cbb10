// Stand-in for the maker's Lornevia.CommonAndInterfaces language user contract (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ILanguageUser
    {
        void OnLanguageChanged(object sender, EventArgs e);
    }
}
