using System;

namespace weldeDor.sccmTeleporter.Control.Command
{
    /// <summary>
    /// Command over an action and an optional predicate; the name the dialogs use for <see cref="RelayCommand"/>.
    /// </summary>
    public class DelegateCommand : RelayCommand
    {
        /// <summary>
        /// Adds no behaviour; both constructors pass straight to RelayCommand.
        /// </summary>
        public DelegateCommand(Action<object> execute) : base(execute)
        {
        }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute) : base(execute, canExecute)
        {
        }
    }
}
