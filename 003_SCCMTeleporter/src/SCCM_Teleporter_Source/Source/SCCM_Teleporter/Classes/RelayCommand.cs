using System;
using System.Windows.Input;
using System.Runtime.Serialization.Json;

namespace weldeDor.sccmTeleporter
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> m_execute;
        private readonly Predicate<object> m_canExecute;
        
        public RelayCommand(Action<object> execute)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {

            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            add {}
            remove {}
        }

        public void Execute(object parameter)
        {
        }
    }
}
