// Stand-in for the maker's Lornevia.CommonAndInterfaces skin user contract (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ISkinUser
    {
        void InitializeSkin(ISkinManager skinManager);

        void OnSkinChanged(object sender, EventArgs e);
    }
}
