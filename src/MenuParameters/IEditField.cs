namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// An edit field that is given the parameter's display value when it changes.
    /// </summary>
    public interface IEditField
    {
        string Text { set; }
    }
}
