namespace weldeDor.sccmTeleporter.Model
{
    /// <summary>
    /// Collects what an operation of the model did, for the view to show; the dialogs hand one to their model, nothing is collected yet.
    /// </summary>
    public class DataCollector
    {
    }
}
