/*
 * Adds a domain account to a group on the local machine. The account is found by sAMAccountName
 * through an LDAP subtree search from the domain's default naming context. Its distinguished name
 * is reduced to a dotted domain name, and the WinNT provider then adds domain/user to the local
 * group and commits. A failure at any step is logged as an error and reported as false.
 * EscapeLdapFilterValue makes special characters in the user name match literally in the search
 * filter.
 */
using System;
using System.DirectoryServices;
using System.Management;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Linq;
using System.Text;

namespace FuncLib
{
    public sealed class FLibWinNT
    {
        private readonly FLibProvider m_flibProvider;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="funcLibProvider">FuncLibProvider instance</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FLibWinNT(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
        }

        /// <summary>
        /// Add ActiveDirectory-User to Local group
        /// </summary>
        /// <param name="UserName">ActiveDirectory Domain Username</param>
        /// <param name="LocalGroupName">Local Groupname</param>
        /// <returns>True, when User is added to Local group</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool AddDomainUserToLocalGroup(string UserName, string LocalGroupName)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                // RootDSE's DefaultNamingContext supplies the domain's base DN, so the search
                // needs no domain passed in.
                var rootEntry = new DirectoryEntry("LDAP://RootDSE");
                var getValue = rootEntry.Invoke("Get", new object[] { "DefaultNamingContext" });
                var ADSearch = new DirectorySearcher(new DirectoryEntry("LDAP://" + getValue))
                {
                    Filter = "(sAMAccountName=" + EscapeLdapFilterValue(UserName) + ")",
                    SearchScope = SearchScope.Subtree
                };
                // FindOne returns null when no account matches; the next line then throws and the
                // method returns false.
                SearchResult getUserResult = ADSearch.FindOne();
                getValue = getUserResult.GetDirectoryEntry().Invoke("Get", new object[] { "distinguishedName" });
                // Only DC= components are kept and joined with dots:
                // "CN=User,OU=Staff,DC=corp,DC=example,DC=com" becomes "corp.example.com".
                var dnParts = getValue.ToString().Split(',');
                string adPath = string.Empty;
                for (int i = 0; i < dnParts.Length; i++)
                {
                    if (dnParts[i].StartsWith("DC="))
                    {
                        adPath += dnParts[i].Replace("DC=", null) + ".";
                    }
                }
                // Removes the dot added after the last DC part; with no DC parts adPath stays
                // empty.
                if (adPath.EndsWith("."))
                {
                    adPath = adPath.Substring(0, adPath.Length - 1);
                }
                var lgroup = new DirectoryEntry("WinNT://" + Environment.MachineName + "/" + LocalGroupName + ",group");
                // Escaping applies only to the LDAP filter; the WinNT path takes UserName as
                // given.
                lgroup.Invoke("Add", new object[] { "WinNT://" + adPath + "/" + UserName + ",user" });
                lgroup.CommitChanges();
                m_flibProvider.Logging.LogInfo(methodHandle, new string[] { UserName, LocalGroupName }, true);
                return true;
            }
            catch (Exception exp)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, exp.Message, exp.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }

        /// <summary>
        /// Escapes special characters of a value used in an LDAP search filter
        /// </summary>
        /// <param name="value">Value to escape</param>
        /// <returns>Escaped value</returns>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null passes through; concatenated into the filter, it leaves an empty value,
            // "(sAMAccountName=)".
            if (value == null) return null;
            var escaped = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                // Each filter-special character becomes a backslash and its two hex digits, so
                // "a*b" becomes "a\2ab" and matches a literal asterisk instead of acting as a
                // wildcard.
                switch (ch)
                {
                    case '\\': escaped.Append(@"\5c"); break;
                    case '*': escaped.Append(@"\2a"); break;
                    case '(': escaped.Append(@"\28"); break;
                    case ')': escaped.Append(@"\29"); break;
                    case '\0': escaped.Append(@"\00"); break;
                    default: escaped.Append(ch); break;
                }
            }
            return escaped.ToString();
        }
    }
}
