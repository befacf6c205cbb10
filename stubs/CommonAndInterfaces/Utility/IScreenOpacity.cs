// Stand-in for the maker's Lornevia.CommonAndInterfaces screen curtain target contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Utility
{
    public interface IScreenOpacity
    {
        double ScreenCurtainOpacity { get; set; }
    }
}
