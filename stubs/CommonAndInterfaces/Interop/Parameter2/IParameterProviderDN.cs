// Stand-in for the maker's Lornevia.CommonAndInterfaces parameter provider contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Interop.Parameter2
{
    /// <summary>
    /// What a component offers the host for its own parameters. A result of 0 means success.
    /// </summary>
    public interface IParameterProviderDN
    {
        void CloseSubscriptionEx_r(string parameterName, int cookie, out int result);

        void EnumParameters_r(out object enumerator, out int result);

        void FindParameter_r(string parameterName, out object parameter, out int result);

        void GetErrorInformation(out string info);

        void GetFirstParameter_r(out string parameterName, out int result);

        void GetNextParameter_r(out string parameterName, out int result);

        void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result);

        void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result);

        void GetParameterCount_r(out int count, out int result);

        void GetParameter_r(string parameterName, out object parameterValue, out int result);

        void SerializeParameterInfo_r(string parameterName, object storage, out int result);

        void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result);

        void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result);

        void SetParameter_r(string parameterName, object parameterValue, out int result);

        void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result);

        void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result);
    }
}
