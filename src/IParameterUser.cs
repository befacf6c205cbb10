namespace Lornevia.MenuManagement
{
    /// <summary>
    /// Receives the state of a parameter each time it changes.
    /// </summary>
    public interface IParameterUser
    {
        void OnParameterChanged(object sender, ButtonParameterEventArgs e);
    }
}
