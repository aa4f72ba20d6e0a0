namespace weldeDor.sccmTeleporter.Model
{
    /// <summary>
    /// A look of the program the user can pick: the background colours of windows and of controls.
    /// </summary>
    public class Theme
    {
        public string Name { get; }

        /// <summary>
        /// Background of windows, lists and text boxes, as WPF writes a colour (e.g. #FFFFFFFF).
        /// </summary>
        public string WindowColor { get; }

        /// <summary>
        /// Background of control surfaces, as WPF writes a colour.
        /// </summary>
        public string ControlColor { get; }

        public Theme(string name, string windowColor, string controlColor)
        {
            Name = name;
            WindowColor = windowColor;
            ControlColor = controlColor;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
