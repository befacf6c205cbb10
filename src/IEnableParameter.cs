namespace Lornevia.MenuManagement
{
    /// <summary>
    /// A parameter that only enables or disables the menu item it is advised to.
    /// </summary>
    public interface IEnableParameter
    {
        void Advice(IParameterUser parameterUser);
    }
}
