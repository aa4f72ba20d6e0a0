using System.Collections.Generic;
using System.Windows.Input;

namespace weldeDor.sccmTeleporter
{
    /// <summary>
    /// A named group of commands shown together as buttons.
    /// </summary>
    public class ButtonGroupCommand
    {
        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the commands of the group.
        /// </summary>
        public IList<ICommand> Commands { get; }

        public ButtonGroupCommand(string name, params ICommand[] commands)
        {
            Name = name;
            // Commands is the params array itself, a fixed-size list, so Add or Remove on it
            // throws NotSupportedException; no commands gives an empty list.
            Commands = commands;
        }
    }
}
