namespace weldeDor.sccmTeleporter.View.Controls
{
	/// <summary>
	/// Controls the entries in edit mode
	/// </summary>
	public enum ContentControlMode
	{
		/// <summary>
		/// No content chosen yet
		/// </summary>
		None,
		/// <summary>
		/// Content for import selected; no edit
		/// </summary>
		Import,
		/// <summary>
		/// Content for export selected; edit
		/// </summary>
		Export,
		/// <summary>
		/// Simple export selected
		/// </summary>
		Simple,
		/// <summary>
		/// Extended export selected
		/// </summary>
		Extended
	}
}
