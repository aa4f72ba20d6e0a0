/*
 * Takes a snapshot of the license singleton's licensee, expiry, end of support, domains and site
 * codes at construction. Later license changes show only in a new instance, while ErrorMessage
 * asks the license again on each get.
 */
using System.Collections.Generic;


namespace weldeDor.sccmTeleporter.View.Dialogs
{
	public class LicenseInformationDialogViewModel : BasicViewModel
	{
		readonly string m_licensee;
		readonly string m_expires;
		readonly string m_endOfSupport;

		readonly List<string> m_domains;
		readonly List<string> m_siteCodes;

		public string Licensee { get { return this.m_licensee; } }

		public string Expires { get { return this.m_expires; } }

		public string EndOfSupport { get { return this.m_endOfSupport; } }

		public List<string> Domains { get { return this.m_domains; } }

		public List<string> SiteCodes { get { return this.m_siteCodes; } }

		/// <summary>Why the program is not licensed (null if it is)</summary>
		public string ErrorMessage { get { return License.Instance.IsValidated ? null : License.Instance.ErrorMessage; } }

		public LicenseInformationDialogViewModel()
		{
			//---- Get License information
			License license = License.Instance;

			this.m_licensee = license.Licensee;
			this.m_expires = license.Expires;
			this.m_endOfSupport = license.EndOfSupport;

			// These fields hold the license's own List objects, not copies, so changes to those
			// lists show here.
			this.m_domains = license.Domains;
			this.m_siteCodes = license.SccmSiteCode;
		}
	}
}
