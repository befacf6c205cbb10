// Stand-in for the maker's Lornevia.CommonAndInterfaces parameter server subscription contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Interop.Parameter2
{
    public interface IParameterServerDN
    {
        /// <summary>
        /// Registers the subscriber for the parameter and returns its cookie. Every later
        /// notification for this subscription carries that cookie.
        /// </summary>
        void Subscribe_r(string parameterName, IParameterSubscriber2 subscriber, ref int cookie, ref int result);
    }
}
