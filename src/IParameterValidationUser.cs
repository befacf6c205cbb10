namespace Lornevia.MenuManagement
{
    /// <summary>
    /// Receives the limits of a parameter each time they change.
    /// </summary>
    public interface IParameterValidationUser
    {
        void OnParameterValidationChanged(object sender, ParameterValidationEventArgs e);
    }
}
