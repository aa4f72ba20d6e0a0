using System.Reflection;


namespace weldeDor.sccmTeleporter.View.Dialogs
{
	public class AboutDialogViewModel : BasicViewModel
	{
		public string ApplicationName
		{
			get
			{
				AssemblyTitleAttribute attribute = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>();
				return attribute != null ? attribute.Title : string.Empty;
			}
		}

		public string ApplicationVersion
		{
			get
			{
				// The version of an assembly name has four dot-separated parts, such as 1.0.0.0.
				return Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
		}

		public string Company
		{
			get
			{
				AssemblyCompanyAttribute attribute = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyCompanyAttribute>();
				return attribute != null ? attribute.Company : string.Empty;
			}
		}

		public string Copyright
		{
			get
			{
				AssemblyCopyrightAttribute attribute = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyCopyrightAttribute>();
				return attribute != null ? attribute.Copyright : string.Empty;
			}
		}

		public string Header
		{
			get
			{
				// With no title attribute this becomes just "About ".
				return "About " + this.ApplicationName;
			}
		}

		public AboutDialogViewModel()
		{
		}
	}
}
