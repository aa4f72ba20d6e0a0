using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using FuncLib;

namespace weldeDor.sccmTeleporter
{
    /// <summary>
    /// The program's licence: the licence file FuncLib checks for the program's GUID.
    /// </summary>
    public sealed class License
    {
        /// <summary>
        /// Created on first use, without a lock; the licence file is checked once, in the
        /// constructor.
        /// </summary>
        private static License m_instance;
        private readonly FLibLicense m_fLibLicense;

        /// <summary>
        /// Gets the licence (checked once).
        /// </summary>
        public static License Instance => m_instance ?? (m_instance = new License());

        /// <summary>
        /// Gets whether a valid licence file was found.
        /// </summary>
        public bool IsValidated => m_fLibLicense.IsValid;

        /// <summary>
        /// Gets why the licence is not valid (the licence check's message).
        /// </summary>
        public string ErrorMessage => "SCCM Teleporter is not licensed: " + m_fLibLicense.Exception?.Message;

        /// <summary>
        /// Gets the licensee (the licence's customer).
        /// </summary>
        public string Licensee => IsValidated ? m_fLibLicense.Customer : NotAvailable;

        /// <summary>
        /// Gets the expiration date of the licence ("unlimited" if it has none).
        /// </summary>
        public string Expires => !IsValidated ? NotAvailable : m_fLibLicense.ExpirationDateEnabled ? m_fLibLicense.ExpirationDate.ToShortDateString() : "unlimited";

        /// <summary>
        /// Gets the end of support (the licence file holds none).
        /// </summary>
        public string EndOfSupport => NotAvailable;

        /// <summary>
        /// Gets the licensed domains (the licence file holds none).
        /// </summary>
        public List<string> Domains => new List<string> { NotAvailable };

        /// <summary>
        /// Gets the licensed SCCM site codes (the licence file holds none).
        /// </summary>
        public List<string> SccmSiteCode => new List<string> { NotAvailable };

        /// <summary>
        /// Shown for every field the licence does not provide, and for all of them when the licence
        /// is not valid.
        /// </summary>
        private const string NotAvailable = "n.a.";

        private License()
        {
            // Needs the assembly's GuidAttribute: without it this throws NullReferenceException,
            // and a malformed value throws FormatException.
            var guid = typeof(License).Assembly.GetCustomAttribute<GuidAttribute>().Value;
            m_fLibLicense = new FLibLicense(new Guid(guid), Helper.ApplicationInfo.Title);
        }
    }

    /// <summary>
    /// An action was refused for want of a valid licence.
    /// </summary>
    public class LicenseException : Exception
    {
        public LicenseException(string message) : base(message)
        {
        }
    }
}
