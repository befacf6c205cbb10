// Stand-in for the maker's Lornevia.CommonAndInterfaces parameter subscriber callback (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Interop.Parameter2
{
    public interface IParameterSubscriber2
    {
        void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam);

        void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam);
    }
}
