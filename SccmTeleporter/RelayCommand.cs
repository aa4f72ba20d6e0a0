using System;
using System.Windows.Input;
using System.Runtime.Serialization.Json;

namespace weldeDor.sccmTeleporter
{
    /// <summary>
    /// An ICommand that runs the given delegates; without a predicate it can always run.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> m_execute;
        private readonly Predicate<object> m_canExecute;

        /// <summary>
        /// Gets or sets whether the button of the command is shown.
        /// </summary>
        public System.Windows.Visibility Visibility { get; set; } = System.Windows.Visibility.Visible;

        /// <summary>
        /// Gets or sets the text of the button of the command.
        /// </summary>
        public string Text { get; set; }
        
        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            m_execute = execute;
            m_canExecute = canExecute;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {

            // A null predicate means the command is always enabled.
            return m_canExecute == null || m_canExecute(parameter);
        }

        /// <summary>
        /// Forwarded to CommandManager.RequerySuggested, so WPF asks CanExecute again on input and
        /// focus changes; this class never raises it itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            // Execute does not consult CanExecute; code that calls it directly runs the action
            // even when it is disabled.
            m_execute(parameter);
        }
    }
}
