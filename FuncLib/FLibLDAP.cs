/*
 * Wraps Active Directory work over LDAP through System.DirectoryServices: finding users, groups
 * and computers, creating and deleting accounts and groups in fixed OUs, adding group members, and
 * reading SIDs and domain names. Most lookups first bind RootDSE to read the default naming
 * context, then run a subtree search from that domain root. Creation and deletion paths come from
 * GetOUPath, which calls GetCurrentADSPath to find the local machine's own computer object and
 * reuses the domain part of its path, so those calls need the running machine to be present in the
 * directory. Most instance methods catch exceptions, log them through the provider given to the
 * constructor, and return false or an empty string. ComputerExists is static and never logs, and
 * GetNetbiosDomainName has no catch, so its exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.DirectoryServices;
using System.Management;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;

namespace FuncLib
{
    public sealed class FLibLDAP
    {
        #region Private Variables

        /// <summary>
        /// Holds the Logging object that instance methods use to record results and caught
        /// exceptions; the static ComputerExists and GetNetbiosDomainName never use it.
        /// </summary>
        private readonly FLibProvider m_flibProvider = null;

        #endregion

        #region Constructors

        /// <summary>
        /// FLibLDAP
        /// </summary>
        /// <param name="funcLibProvider"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FLibLDAP(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
        }

        #endregion

        #region Exposed Methods

        /// <summary>
        /// FLibLDAP.AddUserToGroup
        /// Adds an AD user (SAMAccountName) as a member of an AD group (SAMAccountName).
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="GroupName"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool AddUserToGroup(string UserName, string GroupName)
        {
            // The handle identifies this method in each log entry; NoInlining keeps
            // GetCurrentMethod reporting this method rather than a caller it could be inlined
            // into.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; try
            {
                // RootDSE is read first so the search root is the default naming context, a domain
                // DN such as DC=example,DC=local, rather than a fixed domain.
                var dirAd = new DirectoryEntry("LDAP://RootDSE");
                var domain = dirAd.Invoke("Get", new object[] { "DefaultNamingContext" }).ToString();

                var searchRoot = new DirectoryEntry("LDAP://" + domain);

                var searcherRoot = new DirectorySearcher(searchRoot);
                // Both names are escaped before going into their filters, so a name such as a*b is
                // matched literally as a\2ab instead of acting as a wildcard.
                searcherRoot.Filter = "(&(objectClass=user)(SAMAccountName=" + EscapeLdapFilterValue(UserName) + "))";
                searcherRoot.SearchScope = SearchScope.Subtree;

                // FindOne returns null when no user matches, so this chained call throws and the
                // method ends in the catch with false. The group's member attribute takes a
                // distinguished name, not an account name, which is why it is read here.
                var userDistinguishedName = searcherRoot.FindOne().GetDirectoryEntry().Invoke("Get", new object[] { "distinguishedName" }).ToString();

                var searcherGroup = new DirectorySearcher(searchRoot);
                searcherGroup.Filter = "(&(objectClass=group)(SAMAccountName=" + EscapeLdapFilterValue(GroupName) + "))";
                searcherGroup.SearchScope = SearchScope.Subtree;

                // A missing group takes the same null path to false, before anything is changed;
                // the added member value is written to the directory only by CommitChanges.
                var adsGroup = searcherGroup.FindOne().GetDirectoryEntry();
                adsGroup.Properties["member"].Add(userDistinguishedName);
                adsGroup.CommitChanges();

                m_flibProvider.Logging.LogInfo(methodBase, new string[] { UserName, GroupName }, true);

                return true;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }

        /// <summary>
        /// FLibLDAP.ComputerExists
        /// Determines if a Computer/Device within AD has an object
        /// </summary>
        /// <param name="ComputerName"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ComputerExists(string ComputerName)
        {
            // Being static, this method has no provider, so every failure, including a missing
            // computer where FindOne returns null, becomes false without logging.
            try
            {
                var dirAd = new DirectoryEntry("LDAP://RootDSE");
                var domain = dirAd.Invoke("Get", new object[] { "DefaultNamingContext" }).ToString();

                var searchRoot = new DirectoryEntry("LDAP://" + domain);

                var searcherRoot = new DirectorySearcher(searchRoot);
                // Computers are matched on cn rather than SAMAccountName, so ComputerName is the
                // name as it appears in the object's common name.
                searcherRoot.Filter = "(&(objectClass=computer)(cn=" + EscapeLdapFilterValue(ComputerName) + "))";
                searcherRoot.SearchScope = SearchScope.Subtree;

                // Reading NativeGuid binds the found entry; the result is true when
                // FLibValidation.IsString accepts that GUID string.
                return FLibValidation.IsString(searcherRoot.FindOne().GetDirectoryEntry().NativeGuid);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// FLibLDAP.CreateAccount
        /// Creates a User account (LDAP) technique.
        /// </summary>
        /// <param name="Username"></param>
        /// <param name="Password"></param>
        /// <param name="FLibOUType"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateAccount(string Username, string Password, string Description, FLibOUTypes FLibOUType)
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; try
            {
                // The container is an OU in the local machine's domain, chosen by FLibOUType
                // through GetOUPath; the new user is named CN=Username inside it.
                var dirAd = new DirectoryEntry(GetOUPath(FLibOUType));

                var usr = dirAd.Children.Add("CN=" + Username, "user");
                usr.Properties["samAccountName"].Value = Username;
                usr.Properties["description"].Value = Description;
                // The first commit creates the object; userAccountControl has a value to read back
                // only once the object exists, and the cast to int throws if it is absent.
                usr.CommitChanges();

                // Each flag change is a separate read, XOR and commit: XOR flips one bit of the
                // stored value, so re-reading after every commit makes each step act on what the
                // directory now holds. For example, a stored value with 0x0002 set loses it, and
                // one without it gains it.
                var valueFlags = (int)usr.Properties["userAccountControl"].Value;
                usr.Properties["userAccountControl"].Value = valueFlags ^ 0x0002; // 'ADS_UF_ACCOUNTDISABLE'
                usr.CommitChanges();

                valueFlags = (int)usr.Properties["userAccountControl"].Value;
                usr.Properties["userAccountControl"].Value = valueFlags ^ 0x0040; // 'ADS_UF_PASSWORD_CANT_CHANGE'
                usr.CommitChanges();

                valueFlags = (int)usr.Properties["userAccountControl"].Value;
                usr.Properties["userAccountControl"].Value = valueFlags ^ 0x00010000; // 'ADS_UF_DONT_EXPIRE_PASSWD'
                usr.CommitChanges();

                // The password is set only after the object has been committed, because
                // SetPassword works on an existing directory object; the last commit writes any
                // remaining cached changes.
                usr.Invoke("SetPassword", new object[] { Password });
                usr.CommitChanges();

                // A placeholder stands in for the password among the logged parameters, so the
                // password itself is not written to the log.
                m_flibProvider.Logging.LogInfo(methodBase, new string[] { Username, "Password.Not.Displayed", Description, FLibOUType.ToString() }, true);

                return true;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }

        /// <summary>
        /// FLibLDAP.CreateGroup
        /// Creates a Group account (LDAP) technique.
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="GroupName"></param>
        /// <param name="Description"></param>
        /// <param name="FLibOUType"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateGroup(FLibLDAPGroupTypes Type, string GroupName, string Description, FLibOUTypes FLibOUType)
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; try
            {
                var dirAd = new DirectoryEntry(GetOUPath(FLibOUType));

                // Children.Add only creates the entry in the local cache; nothing reaches the
                // directory until CommitChanges.
                var grp = dirAd.Children.Add("CN=" + GroupName, "group");
                grp.Properties["samAccountName"].Value = GroupName;

                // groupType holds the scope bit combined with the security-enabled bit. 0x80000000
                // is above int.MaxValue, so the uint sum is cast unchecked and gives negative
                // values: 0x80000004 becomes -2147483644 and 0x80000002 becomes -2147483646.
                if (Type == FLibLDAPGroupTypes.ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP)
                    grp.Properties["groupType"].Add(unchecked((int)(0x00000004u + 0x80000000u))); // 'ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP' + 'ADS_GROUP_TYPE_SECURITY_ENABLED'
                else if (Type == FLibLDAPGroupTypes.ADS_GROUP_TYPE_GLOBAL_GROUP)
                    grp.Properties["groupType"].Add(unchecked((int)(0x00000002u + 0x80000000u))); // 'ADS_GROUP_TYPE_GLOBAL_GROUP' + 'ADS_GROUP_TYPE_SECURITY_ENABLED'
                else return false;

                // Reached only for the two handled types; any other Type has already returned
                // false before CommitChanges, so no group is written and nothing is logged.
                grp.Properties["description"].Value = Description;
                grp.CommitChanges();

                m_flibProvider.Logging.LogInfo(methodBase, new string[] { Type.ToString(), GroupName, Description, FLibOUType.ToString() }, true);

                return true;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }

        /// <summary>
        /// FLibLDAP.DeleteObject
        /// Deletes an object.
        /// </summary>
        /// <param name="FLibOUType"></param>
        /// <param name="CN"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DeleteObject(FLibOUTypes FLibOUType, string CN)
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; try
            {
                // The existence check uses the two-argument GetOUPath to build the child's full
                // path, CN=name inside the OU. When the object is missing nothing is removed, yet
                // the method still logs and returns true.
                if (Exists(GetOUPath(CN, FLibOUType)))
                {
                    var directory = new DirectoryEntry(GetOUPath(FLibOUType));
                    // Children.Find looks the child up by its relative name within the container,
                    // and Children.Remove deletes it from the directory without a separate
                    // CommitChanges.
                    var childEntry = directory.Children.Find("CN=" + CN);
                    if (childEntry != null)
                        directory.Children.Remove(childEntry);
                }

                m_flibProvider.Logging.LogInfo(methodBase, new string[] { FLibOUType.ToString(), CN }, true);

                return true;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }

        /// <summary>
        /// FLibLDAP.Exists
        /// Determines if an AD (ADSPath) exists.
        /// </summary>
        /// <param name="ADSPath"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Exists(string ADSPath)
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; try
            {
                bool ldapExists = false;

                // DirectoryEntry binds lazily, and reading NativeGuid forces the bind, so a path
                // to a missing object throws here; the catch then logs an error and returns false.
                var dirAd = new DirectoryEntry(ADSPath);
                if (FLibValidation.IsString(dirAd.NativeGuid))
                {
                    ldapExists = true;
                }
                else { ldapExists = false; }

                m_flibProvider.Logging.LogInfo(methodBase, new string[] { ADSPath }, ldapExists);

                return ldapExists;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }

        /// <summary>
        /// FLibLDAP.GetCurrentADSPath
        /// Get's the ADsPath on a device that is a member of a domain.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetCurrentADSPath()
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; try
            {
                var dirAd = new DirectoryEntry("LDAP://RootDSE");
                var domain = dirAd.Invoke("Get", new Object[] { "DefaultNamingContext" }).ToString();

                var searcher = new DirectorySearcher(new DirectoryEntry("LDAP://" + domain))
                {
                    Filter = "(&(objectClass=computer)(cn=" + Environment.MachineName + "))",
                    SearchScope = SearchScope.Subtree
                };
                // FindOne returns null when no object matches, for example on a machine outside
                // the domain; reading Path then throws and the method returns an empty string.
                var results = searcher.FindOne();

                m_flibProvider.Logging.LogInfo(methodBase, new string[] { "" }, results.Path);

                return results.Path;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// FLibLDAP.GetLDAPPath
        /// Searches AD for Group, User, or Computer and returns an LDAPPath.
        /// </summary>
        /// <param name="LDAPName"></param>
        /// <param name="FLibLDAPType"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetLDAPPath(string LDAPName, FLibLDAPTypes FLibLDAPType)
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; try
            {
                var ldapFullPath = string.Empty;

                // With no SearchRoot, the searcher starts at the root of the current domain
                // instead of binding RootDSE first as the other lookups do.
                var searcher = new DirectorySearcher();

                switch (FLibLDAPType)
                {
                    case FLibLDAPTypes.Group:
                        searcher.Filter = "(&(objectClass=group)(SAMAccountName=" + EscapeLdapFilterValue(LDAPName) + "))";
                        break;
                    case FLibLDAPTypes.User:
                        // objectCategory=person restricts the match to person accounts, because
                        // computer objects also carry objectClass=user.
                        searcher.Filter = "(&(objectCategory=person)(objectClass=user)(SAMAccountName=" + EscapeLdapFilterValue(LDAPName) + "))";
                        break;
                    case FLibLDAPTypes.Computer:
                        searcher.Filter = "(&(objectclass=computer)(cn=" + EscapeLdapFilterValue(LDAPName) + "))";
                        break;
                    // An unhandled type returns an empty string before any search, without
                    // logging.
                    default: return string.Empty;
                }

                searcher.SearchScope = SearchScope.Subtree;

                // A missing object is not an error here: ldapFullPath stays empty, and false is
                // logged instead of a path.
                var querySearch = searcher.FindOne();
                if (querySearch != null) { ldapFullPath = querySearch.Path; }

                if (querySearch != null) m_flibProvider.Logging.LogInfo(methodBase, new string[] { LDAPName, FLibLDAPType.ToString() }, querySearch.Path);
                else m_flibProvider.Logging.LogInfo(methodBase, new string[] { LDAPName, FLibLDAPType.ToString() }, false);

                return ldapFullPath;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// FLibLDAP.GetNT4DomainName
        /// Gets the NetbiosName that a computer/device is a member of.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetNT4DomainName()
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; try
            {
                var netbios = string.Empty;

                var dirAd = new DirectoryEntry("LDAP://RootDSE");
                var domain = dirAd.Invoke("Get", new object[] { "DefaultNamingContext" }).ToString();
                // The NETBIOS name comes from the crossRef entry under CN=Partitions in the
                // configuration naming context whose nCName equals the domain DN. The search loads
                // only nETBIOSName, and the value is returned upper-cased.
                var partitionsDirAd = new DirectoryEntry("LDAP://CN=Partitions," + dirAd.Invoke("Get", new object[] { "configurationNamingContext" }));
                netbios = new DirectorySearcher(partitionsDirAd, "(nCName=" + domain + ")", new[] { "nETBIOSName" }).FindOne().Properties["nETBIOSName"][0].ToString().ToUpper();

                m_flibProvider.Logging.LogInfo(methodBase, new string[] { "" }, netbios);

                return netbios;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// FLibLDAP.GetNT4DomainName
        /// Gets the first domain component (DC=) of a computer/device account's distinguished name.
        /// </summary>
        /// <param name="ComputerName"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetNT4DomainName(string ComputerName)
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; try
            {
                // Splits the computer's distinguished name on commas and takes the first DC=
                // component, so CN=PC1,OU=Computers,DC=example,DC=local gives EXAMPLE. The name is
                // derived from the DN here, not read from the nETBIOSName attribute.
                var dn = this.GetDistinguishedName(ComputerName, FLibLDAPTypes.Computer).Split(',');

                var netbios = string.Empty;
                // When no part starts with DC=, netbios stays empty. That includes a failed
                // lookup, whose empty string splits into one empty part.
                for (var i = 0; i < dn.Length; i++)
                {
                    if (dn[i].ToUpper().StartsWith("DC="))
                    {
                        // Upper-casing first lets both the StartsWith test and Replace ignore the
                        // case of the label. Replace removes every DC= in the part, leaving only
                        // the label.
                        netbios = dn[i].ToUpper().Replace("DC=", null).Trim(); break;
                    }
                }

                m_flibProvider.Logging.LogInfo(methodBase, new string[] { ComputerName }, netbios);

                return netbios;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// FLibLDAP.GetOUPath
        /// Get's an OUPath by FLibOUTypes
        /// </summary>
        /// <param name="FLibOUType"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetOUPath(FLibOUTypes FLibOUType)
        {
            // An empty CN makes the other overload return the OU container itself rather than an
            // object inside it.
            return GetOUPath(string.Empty, FLibOUType);
        }

        /// <summary>
        /// FLibLDAP.GetOUPath
        /// Get's an OUPath by FLibOUTypes
        /// </summary>
        /// <param name="CN"></param>
        /// <param name="FLibOUType"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetOUPath(string CN, FLibOUTypes FLibOUType)
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; try
            {
                // The domain part of every OU path is taken from the local machine's own computer
                // path, so the OUs are addressed in the machine's domain.
                var ou = this.GetCurrentADSPath();
                var ouPath = string.Empty;

                var ouAdsPath = ou.Split(',');
                for (var i = 2; i < ouAdsPath.Length; i++)
                {
                    ouPath += ouAdsPath[i];
                    if (i < ouAdsPath.Length - 1) ouPath += ",";
                }

                switch (FLibOUType)
                {
                    case FLibOUTypes.Groups:
                        if (CN.Trim().Length > 0) ouPath = "CN=" + CN + ",OU=Groups," + ouPath;
                        else ouPath = "OU=Groups," + ouPath;
                        break;
                    case FLibOUTypes.GroupsAdministrative:
                        if (CN.Trim().Length > 0) ouPath = "CN=" + CN + ",OU=Groups,OU=Administrative," + ouPath;
                        else ouPath = "OU=Groups,OU=Administrative," + ouPath;
                        break;
                    case FLibOUTypes.Users:
                        if (CN.Trim().Length > 0) ouPath = "CN=" + CN + ",OU=Users," + ouPath;
                        else ouPath = "OU=Users," + ouPath;
                        break;
                    case FLibOUTypes.UsersAdministrative:
                        if (CN.Trim().Length > 0) ouPath = "CN=" + CN + ",OU=Users,OU=Administrative," + ouPath;
                        else ouPath = "OU=Users,OU=Administrative," + ouPath;
                        break;
                }
                ouPath = "LDAP://" + ouPath;

                m_flibProvider.Logging.LogInfo(methodBase, new string[] { CN, FLibOUType.ToString() }, ouPath);

                return ouPath;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// FLibLDAP.GetSIDByDomainUserName
        /// Gets the SID (SecurityIdentifier.Value) of a SAMAccountName.
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetSIDByDomainUserName(string UserName)
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; var sid = string.Empty; try
            {
                // Null or blank names return an empty string before any directory access and
                // without logging.
                if (UserName == null || UserName.Trim().Length == 0) return string.Empty;

                var dirAd = new DirectoryEntry("LDAP://RootDSE");
                var domain = dirAd.Invoke("Get", new object[] { "DefaultNamingContext" }).ToString();

                var search = new DirectorySearcher(new DirectoryEntry("LDAP://" + domain))
                {
                    Filter = "(&(objectCategory=person)(objectClass=user)(SAMAccountName=" + EscapeLdapFilterValue(UserName) + "))",
                    SearchScope = SearchScope.Subtree
                };

                // objectSid is stored as binary. SecurityIdentifier parses it from offset 0, and
                // Value gives its string form beginning S-1-. A missing user makes FindOne return
                // null, which ends in the catch.
                var objectSId = new SecurityIdentifier((byte[])search.FindOne().GetDirectoryEntry().Properties["objectSid"].Value, 0);

                m_flibProvider.Logging.LogInfo(methodBase, new string[] { UserName }, objectSId.Value);

                sid = objectSId.Value;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                sid = string.Empty;
            }
            // sid is declared outside the try, so the success and failure paths share this single
            // return.
            return sid;
        }

        /// <summary>
        /// FLibLDAP.GetDistinguishedName
        /// Used to query the CN 'common name'
        /// </summary>
        /// <param name="LDAPName"></param>
        /// <param name="FLibLDAPType"></param>
        /// <returns>CN=Users,DC=example,DC=local</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetDistinguishedName(string LDAPName, FLibLDAPTypes FLibLDAPType)
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle; try
            {
                var cn = string.Empty;

                var ldapPath = this.GetLDAPPath(LDAPName, FLibLDAPType);
                if (ldapPath.Trim().Length > 0)
                    cn = ldapPath.Substring(ldapPath.LastIndexOf('/') + 1).Trim();

                m_flibProvider.Logging.LogInfo(methodBase, new string[] { LDAPName, FLibLDAPType.ToString() }, cn);

                return cn;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(methodBase, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// FLibLDAP.GetNetbiosDomainName
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetNetbiosDomainName(Domain domain)
        {
            // Unlike the other lookups, this method has no try and no logging, so directory errors
            // reach the caller, and it returns null rather than an empty string when no partition
            // matches.
            var rootDse = new DirectoryEntry("LDAP://RootDSE");
            var partitionsDir = new DirectoryEntry("LDAP://" + rootDse.Properties["configurationNamingContext"].Value?.ToString());
            var domainDirEntry = domain.GetDirectoryEntry();
            var searcher = new DirectorySearcher(partitionsDir);
            searcher.Filter = "(nCName=" + domainDirEntry.Path.Replace("LDAP://", string.Empty).Replace(domain.Name + "/", string.Empty) + ")";
            searcher.SearchScope = SearchScope.Subtree;
            searcher.PropertiesToLoad.Add("nETBIOSName");
            var results = searcher.FindAll();
            if (results.Count == 0)
            {
                return null;
            }
            // Only the first match is used, and the name is returned as stored, without the
            // upper-casing that GetNT4DomainName applies.
            return results[0].Properties["nETBIOSName"][0].ToString();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Escapes the characters that have a special meaning in an LDAP search filter.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null and empty values come back unchanged. Concatenated into a filter, either one
            // leaves the attribute test with an empty value.
            if (string.IsNullOrEmpty(value)) return value;

            var escaped = new StringBuilder();
            // Each of the five characters with a filter meaning becomes a backslash and its
            // two-digit hex code, so a*(b) becomes a\2a\28b\29; every other character is copied as
            // it is.
            foreach (var ch in value)
            {
                switch (ch)
                {
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(ch); break;
                }
            }
            return escaped.ToString();
        }

        #endregion
    }
}
