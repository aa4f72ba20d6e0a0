namespace weldeDor.sccmTeleporter
{
    /// <summary>
    /// Answer of a dialog of the program (and the buttons a message dialog shows).
    /// </summary>
    public enum DialogResult
    {
        /// <summary>
        /// OK is 0 and Cancel is 1, so a default DialogResult reads as OK.
        /// </summary>
        OK,
        Cancel
    }

    /// <summary>
    /// Stops the action that is running (e.g. a long load from SCCM).
    /// </summary>
    public delegate void StopActionDelegate();
}
