using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.Menu
{

    // Small class for storing info about a single selectable entry in the ListButton
    public class ListData
    {
        /// <summary>
        /// Each entry holds the shared parameter and its own index into that parameter's list.
        /// </summary>
        private readonly IDisplayButtonParameter _parameter;
        private readonly int _selectedIndex;

        /// <summary>
        /// Constructs a list data element, this can be inserted into a context combobox data list (to select data)
        /// </summary>
        /// <param name="parameter">Data needed</param>
        /// <param name="selectedIndex">Which one of the List data, this element represent</param>
        public ListData(IDisplayButtonParameter parameter, int selectedIndex)
        {
            _parameter = parameter;
            _selectedIndex = selectedIndex;
        }

        //
        // Called on selecting new List item element from pop-up window with list entries
        //
        public void DoSelection()
        {
            // Nothing happens when there is no list, or when this entry is already selected, so
            // the selection is not set again with the same value.
            if ( _parameter.ParameterList != null && _parameter.ParameterList.SelectedIndex != _selectedIndex)  // Is this the new selected element from the list
            {
                _parameter.SelectIndex = _selectedIndex;
            }
        }
    }
}
