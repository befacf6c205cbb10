// Stand-in for the maker's Lornevia.FormsAndControls relay command (the real library is not available).
using System;
using System.Windows.Input;

namespace Lornevia.FormsAndControls
{
    /// <summary>
    /// A command that runs a delegate. CanExecute is asked again whenever WPF suggests a requery
    /// (input, focus, or CommandManager.InvalidateRequerySuggested after a state change).
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
