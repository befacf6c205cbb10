/*
 * Contract for a list of IParameterShowValues tied to one display parameter. Items are stepped by
 * Increment and Decrement or chosen by item or parameter name, with events for index changes and
 * list refreshes.
 */
namespace Lornevia.MenuManagement.MenuParameters
{
    public delegate void ListIndexEventHandler(object sender, Lornevia.CommonAndInterfaces.ManagedInterfaces.ListIndexEventArgs e);
    public interface IParameterList : System.Collections.Generic.IEnumerable<IParameterShowValues>
    {
        void Decrement();
        void Increment();
        int Count { get; }
        IParameterShowValues this[int index] { get; }
        string Namespace { set; }
        IDisplayButtonParameter Parameter { get; set; }
        int SelectedIndex { get; set; }
        void SelectListItem(string listItem);
        void SelectListParameter(string listParameter);
        bool UpdateList(string arguments, string defaultValue);

        event ListIndexEventHandler OnListIndexChanged;
        event System.EventHandler OnListUpdated;
    }
}
