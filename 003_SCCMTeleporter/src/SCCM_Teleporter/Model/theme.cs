namespace weldeDor.sccmTeleporter.Model
{
    /// <summary>
    /// A look of the program the user can pick.
    /// </summary>
    public class Theme
    {
        public string Name { get; }

        public Theme(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
