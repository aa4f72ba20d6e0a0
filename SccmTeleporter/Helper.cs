/*
 * Utility functions shared by the program's other parts. ApplicationInfo reads display metadata
 * from the running assembly, and a group of methods hashes files and protects secret strings for
 * the current Windows user with DPAPI and a fixed entropy. Most of the remaining methods work on
 * backslash-separated paths split into segments, comparing them from the front or the back to map
 * SCCM content source paths onto target locations and to find common roots. GetRootPaths hands its
 * depth-grouped paths to GetContentRootPaths, and GetContentPathList builds on the mutually
 * recursive GetContentList overloads. DirectoryCopy carries a list of already created paths
 * through its recursion, and DirectoryGetAllFilesAndDirectories lazily walks a tree through the
 * Win32 find functions using long-path prefixes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using SCCMTeleporter.Properties;
using SCCM.Automation;
using SCCM.Automation.DataContainer;
using SCCM.Automation.DataContainer.Collections;
using SCCM.Automation.DataContainer.Interfaces;
using weldeDor.sccmTeleporter.Model;

namespace weldeDor.sccmTeleporter
{
    public static partial class Helper
    {
        /// <summary>
        /// Every property reads custom attributes of the executing assembly (the one holding this
        /// code) again on each access; nothing is cached, and only the first attribute of a kind is
        /// used.
        /// </summary>
        public static class ApplicationInfo
        {
            /// <summary>
            /// The version from the assembly's name, i.e. its AssemblyVersion.
            /// </summary>
            public static Version Version
            {
                get { return Assembly.GetExecutingAssembly().GetName().Version; }
            }

            public static string Title
            {
                get
                {
                    // Get all Title attributes on this assembly.
                    var attributes =
                        Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);

                    // If there is at least one Title attribute, 
                    // return its value; otherwise, return "SCCM Teleporter".
                    return (attributes.Length > 0)
                        ? ((AssemblyTitleAttribute)attributes[0]).Title
                        : "SCCM Teleporter";
                }
            }

            public static string ProductName
            {
                get
                {
                    // Get all Product attributes on this assembly.
                    var attributes =
                        Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);

                    // If there is at least one Product attribute, 
                    // return its value; otherwise, return "SCCM Teleporter".
                    return (attributes.Length > 0)
                        ? ((AssemblyProductAttribute)attributes[0]).Product
                        : "SCCM Teleporter";
                }
            }

            public static string Description
            {
                get
                {
                    // Get all Description attributes on this assembly.
                    var attributes =
                        Assembly.GetExecutingAssembly().GetCustomAttributes(
                            typeof(AssemblyDescriptionAttribute), false);

                    // If there aren't any Description attributes, 
                    // return an empty string; otherwise, return the value
                    // of the first one found.
                    return (attributes.Length == 0)
                        ? ""
                        : ((AssemblyDescriptionAttribute)attributes[0]).Description;
                }
            }

            /// <summary>
            /// Reads the Name of the first AssemblyCopyrightHolder attribute, a custom attribute
            /// type rather than the standard AssemblyCopyrightAttribute.
            /// </summary>
            public static string CopyrightHolder
            {
                get
                {
                    // Get all Copyright attributes on this assembly.
                    var attributes =
                        Assembly.GetExecutingAssembly().GetCustomAttributes(
                            typeof(AssemblyCopyrightHolder), false);

                    // If there aren't any Copyright attributes, 
                    // return an empty string; otherwise, return the value
                    // of the first one found.
                    return (attributes.Length == 0) ? "" : ((AssemblyCopyrightHolder)attributes[0]).Name;
                }
            }

            public static string CompanyName
            {
                get
                {
                    // Get all Company attributes on this assembly.
                    var attributes =
                        Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);

                    // If there are no Company attributes then
                    // return an empty string.
                    return (attributes.Length == 0) ? "" : ((AssemblyCompanyAttribute)attributes[0]).Company;
                }
            }
        }

        /// <summary>
        /// Extra entropy passed to both ProtectedData.Protect and Unprotect; data protected with
        /// one value only unprotects with the same bytes, so changing this makes every stored
        /// encrypted string come back from DecryptString as an empty SecureString.
        /// </summary>
        private static byte[] entropy = Encoding.Unicode.GetBytes("Salt Is Not A Password");

        /// <summary>
        /// SHA-1 of the file's bytes as 40 upper-case hex digits: BitConverter gives e.g.
        /// "0A-FF-…", and removing the dashes gives "0AFF…"; a missing or unreadable file throws
        /// from the FileStream constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetHash(string fileName)
        {
            using (var sha1 = new SHA1Managed())
            {
                using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    var hash = sha1.ComputeHash(fileStream);

                    return BitConverter.ToString(hash).Replace("-", "");
                }
            }
        }

        /// <summary>
        /// Turns the secret into plain text, encodes it as UTF-16 bytes, protects them with DPAPI
        /// for the current Windows user plus the entropy, and returns Base64 text; DecryptString is
        /// the inverse and needs the same user account.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncryptString(SecureString input)
        {
            var encryptedData = ProtectedData.Protect(
                Encoding.Unicode.GetBytes(ToInsecureString(input)),
                entropy,
                DataProtectionScope.CurrentUser);

            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>
        /// Any failure (text that is not Base64, data protected for another user or with other
        /// entropy) is swallowed and yields an empty SecureString, so callers cannot tell a failure
        /// from an empty secret; only the success result is read-only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SecureString DecryptString(string encryptedData)
        {
            try
            {
                var decryptedData = ProtectedData.Unprotect(
                    Convert.FromBase64String(encryptedData),
                    entropy,
                    DataProtectionScope.CurrentUser);
                return ToSecureString(Encoding.Unicode.GetString(decryptedData));
            }
            catch
            {
                return new SecureString();
            }
        }

        /// <summary>
        /// Copies the string one character at a time; MakeReadOnly makes later AppendChar or Clear
        /// calls throw, and a null input throws when the loop reads it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SecureString ToSecureString(string input)
        {
            var secure = new SecureString();
            foreach (var c in input)
            {
                secure.AppendChar(c);
            }

            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>
        /// The secret is copied into an unmanaged BSTR, read back into a managed string, and the
        /// BSTR is zeroed and freed in the finally block even if reading fails; the returned string
        /// itself stays in managed memory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToInsecureString(SecureString input)
        {
            var returnValue = string.Empty;
            var ptr = Marshal.SecureStringToBSTR(input);

            try
            {
                returnValue = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns a two-element array {display name, additional path}: for a non-negative depth
        /// the additional path is the last depth segments of contentPath and the display name is
        /// the SCCM path's segments followed by them, e.g. "\Apps\Office",
        /// "\\srv\src\Office\x64\2016", 2 gives {"Apps\Office\x64\2016", "x64\2016"} (no leading
        /// backslash); depth 0 gives {"Apps\Office", ""}.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] GetDisplayNameAndAdditionalPath(string sccmPath, string contentPath, int additionalPathDepth)
        {
            var tmpSccmPath = sccmPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            var tmpContentPath = contentPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

            // For a negative depth start lies beyond the array and count is negative, so Skip and
            // Take both yield nothing: the additional path is "" and the display name is just the
            // SCCM path.
            var start = tmpContentPath.Length - additionalPathDepth;
            var count = additionalPathDepth == 0 ? 0 : additionalPathDepth;

            var additionalPath =
                string.Join(@"\", tmpContentPath.Skip(start)
                                                .Take(count));

            var displayName =
                string.Join(@"\", tmpSccmPath.Concat(additionalPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries)));

            if (additionalPathDepth >= 0)
                return new string[] { displayName, additionalPath };

            // Scenario described in issue #25 1/2
            // Structure is Shared Content\SCCMTeleporter\Application\$APPNAME$\$REV$\Deploy.exe
            // Content can be stored under Shared Content
            var offset = Math.Abs(additionalPathDepth);
            // With a negative depth the additional path becomes the single segment |depth| places
            // from the end, e.g. six segments and depth -2 give segment index 4, the second to
            // last.
            start = tmpContentPath.Length - offset;
            var additionalPathCount = 1;

            // In some cases appName can have a sub structure
            // of $APPNAME$\$SUBDIR$ before $REV$
            // In some cases it doesn't even have a $REV$
            // we have to search for it 
            if (!tmpContentPath.Contains(offset + @"\")) return new string[] { displayName, string.Join(@"\", tmpContentPath.Skip(start).Take(additionalPathCount)) };

            start = Array.IndexOf(tmpContentPath, @"\" + offset);
            additionalPathCount = tmpContentPath.Length - offset - start;

            return new string[] { displayName, string.Join(@"\", tmpContentPath.Skip(start).Take(additionalPathCount)) };
        }

        /// <summary>
        /// Compares the two paths segment by segment from their ends (current culture, ignoring
        /// case) to work out how many leading segments of contentPath belong to the directory the
        /// display name maps to; the result is a segment count of contentPath.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDirDepth(string displayName, string contentPath)
        {
            var tmpDisplayName = displayName.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            var tmpContentPath = contentPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

            // position starts at the shorter segment count; the loop only checks positions 1 to
            // count-1 from the end, so the first segments of the shorter path are never compared.
            var count = Math.Min(tmpDisplayName.Length, tmpContentPath.Length);
            var position = count;
            var offset = 0;

            for (var i = 1; i < count; i++)
            {
                if (!string.Equals(tmpDisplayName[tmpDisplayName.Length - i], tmpContentPath[tmpContentPath.Length - i], StringComparison.CurrentCultureIgnoreCase))
                {
                    // At the first mismatch i places from the end, position becomes the content
                    // segment count minus i plus 1 and offset -1 marks that a mismatch happened,
                    // e.g. "Apps\Office\x64" against "\\srv\src\Office\x64\2016" mismatches at
                    // i=1, giving position 5.
                    position = tmpContentPath.Length - i + 1;
                    offset = -1;
                    break;
                }
            }

            // toBeProcessed stays 0 when every compared segment matched, returning count (e.g.
            // "Apps\Office" against "\\srv\src\Office" gives 2), or is 0 after a mismatch,
            // returning count-1.
            var toBeProcessed = count - position;

            // Scenario suggested in issue #25 2/2
            if (toBeProcessed == 0) return position + offset;

            // Checking really rare case that content directory has level lower then TargetPackage
            if (toBeProcessed < 0) { return position + toBeProcessed; }
            

            // Only reached after a mismatch that left position below count, e.g. "A\B\C\D" against
            // "X\Y\C\D": the mismatch at i=3 gives position 2 and toBeProcessed 2.
            var missingDisplayName =
                tmpDisplayName.Skip(tmpDisplayName.Length - toBeProcessed)
                          .Take(toBeProcessed)
                          .ToList();

            // Keeps the last toBeProcessed content segments that differ from the display name's
            // segment at the same index; in the example C and D both match, so the list is empty.
            var additionalPath =
                tmpContentPath.Skip(tmpContentPath.Length - toBeProcessed)
                          .Select((s, index) => new { s, index })
                          .Where(x => !string.Equals(x.s, missingDisplayName[x.index], StringComparison.CurrentCultureIgnoreCase))
                          .Select(x => x.s)
                          .ToList();

            // An empty list counts all toBeProcessed segments as omitted, so the example returns 4
            // - 2 = 2; otherwise the number of matching segments is subtracted instead.
            var numberOfOmittedDeepestDirs = additionalPath.Count == 0 ? toBeProcessed : missingDisplayName.Count - additionalPath.Count;
            return tmpContentPath.Length - numberOfOmittedDeepestDirs;
        }

        /// <summary>
        /// Groups the paths by their number of segments, shortest first (SortedDictionary), keeping
        /// duplicates, then reduces them to the paths that lie under no other path, e.g. "\\s\a\b",
        /// "\\s\a", "\\s\c" gives "\\s\a" and "\\s\c".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetRootPaths(List<string> paths)
        {
            var dirPathSplitted = new SortedDictionary<int, List<string>>();

            foreach (var path in paths)
            {
                var pathSplitted =
                    path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

                List<string> dirNames;
                // On a miss TryGetValue leaves dirNames null, which starts a new group for that
                // depth.
                dirPathSplitted.TryGetValue(pathSplitted.Length, out dirNames);

                if (dirNames == null)
                {
                    dirPathSplitted.Add(pathSplitted.Length, new List<string>(new[] { path }));
                    continue;
                }

                dirNames.Add(path);
            }

            return Helper.GetContentRootPaths(dirPathSplitted);
        }

        /// <summary>
        /// The paths (grouped by their depth) that lie below none of the other paths.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> GetContentRootPaths(SortedDictionary<int, List<string>> dirPathSplitted)
        {
            // Because groups come shortest first, a parent is always kept before any path under
            // it, so one pass suffices; a path equal to a kept root (ignoring case), or starting
            // with the root plus one backslash, is dropped, and the added backslash stops "\\s\ab"
            // counting as under "\\s\a".
            var rootPaths = new List<string>();

            foreach (var path in dirPathSplitted.SelectMany(d => d.Value))
            {
                if (rootPaths.Any(r => path.Equals(r, StringComparison.OrdinalIgnoreCase) || path.StartsWith(r.TrimEnd('\\') + @"\", StringComparison.OrdinalIgnoreCase))) { continue; }

                rootPaths.Add(path);
            }

            return rootPaths;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRootPath(List<string> contentList)
        {
            var rootPath = string.Empty;
            // Splitting without removing empty entries makes leading backslashes count as empty
            // segments, so "\\srv\x" has four levels; an empty list makes Max throw.
            var maxPathLevel = contentList.Max(x => x.Split('\\').Length);
            var dirPathSplitted = new SortedDictionary<int, List<string>>();

            for (var pathLevel = 1; pathLevel <= maxPathLevel; pathLevel++)
            {
                var tmpPathList = new List<string>();

                for (var i = 0; i < contentList.Count; i++)
                {
                    var tmpPath = contentList[i].Split('\\');

                    // Paths shorter than this level add nothing, so this level's list has fewer
                    // entries than contentList.
                    if (pathLevel > tmpPath.Length) continue;

                    tmpPathList.Add(tmpPath[pathLevel - 1]);
                }

                dirPathSplitted.Add(pathLevel, tmpPathList);
            }

            var rootPaths = new List<string>();
            foreach (var item in dirPathSplitted)
            {
                var groupedList = from v in item.Value
                                  group v by v;

                var groupedListScalar = groupedList.ToList();

                // The scan stops at the first level where the values do not all group into one key
                // (case-sensitive equality) or where some path has ended.
                if (groupedListScalar.Count != 1 || item.Value.Count < contentList.Count) { break; }

                rootPaths.AddRange(groupedListScalar.SelectMany(x => x));
            }

            // A non-empty result gets a single leading backslash added before the joined segments;
            // with no common level the result is the empty string.
            if (rootPaths.Count != 0) { rootPath = (@"\" + string.Join(@"\", rootPaths)).Trim(); }

            return rootPath;
        }

        /// <summary>
        /// Builds a target path from a source path: an absolute target (starting with a backslash)
        /// is first reduced to the leading segments it shares with the source, and the source
        /// segments from a computed position onwards are then appended to that root.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTargetPathFromSourcPpath(string target, string sourcePath)
        {
            var isAbsolutePath = target.StartsWith(@"\", StringComparison.CurrentCultureIgnoreCase);
            var targetRootPath = string.Empty;

            if (isAbsolutePath)
            {
                var sourcePathSplited = sourcePath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                var targetPathSplited = target.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

                var ctr = 0;
                foreach (var str in targetPathSplited)
                {
                    // Collects "\" plus each target segment as long as it matches the source
                    // segment at the same index, ignoring case; e.g. target "\Apps\New" and source
                    // "\Apps\Office\x64" give "\Apps".
                    if (ctr >= sourcePathSplited.Length || !string.Equals(str, sourcePathSplited[ctr], StringComparison.OrdinalIgnoreCase)) { break; }

                    targetRootPath += @"\" + str;
                    ctr++;
                }
            }

            var sourceSplitted =
                sourcePath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            var targetSplitted =
                target.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            var sourceRemovingCounter = 0;
            var position = -1;
            // position records elementPosition (plus the counter) at the first target segment that
            // differs from the source segment at elementPosition; once set it no longer changes,
            // and -1 means no such segment was found.
            for (var elementPosition = 0; elementPosition < targetSplitted.Count; elementPosition++)
            {
                for (var listPosition = elementPosition; listPosition < targetSplitted.Count; listPosition++)
                {

                    bool checkForListEnd = listPosition + 1 < targetSplitted.Count;
                    bool targetEqual = elementPosition < sourceSplitted.Count && string.Equals(targetSplitted[listPosition], sourceSplitted[elementPosition], StringComparison.OrdinalIgnoreCase);

                    if (!targetEqual)
                    {
                        if (position != -1)
                        {
                            continue;
                        }

                        position = sourceRemovingCounter + elementPosition;
                        sourceRemovingCounter++;
                        break;
                    }

                    if (!checkForListEnd)
                    {
                        // A match on the last target segment sets the root to null; e.g. target
                        // "\Apps" and source "\Apps\Office" reach here with position still -1.
                        targetRootPath = null;
                        break;
                    }
                }
            }

            // Skip(-1) skips nothing, and concatenating onto a null seed treats it as empty, so
            // the example returns "\Apps\Office"; only when no segment is appended to a null seed
            // does the Aggregate yield null.
            targetRootPath = sourceSplitted.Skip(position).Take(sourceSplitted.Count - position).Aggregate(targetRootPath, (current, s) => current + (@"\" + s));

            // That null case falls back to the source path unchanged.
            targetRootPath = targetRootPath ?? sourcePath;

            return targetRootPath;
        }

        /// <summary>
        /// Returns the index of the first differing character (ordinal, case-sensitive), the
        /// shorter length when one string starts with the other, or the bitwise complement of the
        /// common length when they are equal: "abc"/"abd" gives 2, "ab"/"abc" gives 2, "abc"/"abc"
        /// gives ~3 = -4, and two empty strings give -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetFirstStringDiffIndex(string str1, string str2)
        {
            var length = str1.Length;
            var difference = str2.Length - length;

            if (difference > 0)
            {
                // length becomes the longer of the two lengths, so the loop reaches the point
                // where the shorter string ends.
                length += difference;
            }

            for (int i = 0; i < length; i++)
            {
                if ((i >= str1.Length) || (i >= str2.Length))
                {
                    return i;
                }
                if (str1[i] != str2[i])
                {
                    return i;
                }
            }

            return ~length;
        }

        /// <summary>
        /// Recursively copies a directory tree; createdPathList is shared across all recursive
        /// calls and decides whether a source directory's own name is appended to the destination,
        /// so the same list instance must be passed in and is modified by the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool overwriteExisting,
            List<string> createdPathList)
        {
            // Trailing backslashes are trimmed so LastIndexOf finds the separator before the last
            // directory name rather than the final character.
            while (sourceDirName.EndsWith(@"\"))
            {
                sourceDirName = sourceDirName.Substring(0, sourceDirName.Length - 1);
            }

            var subDirStartIndex = sourceDirName.LastIndexOf(@"\", StringComparison.Ordinal);
            // If any recorded path occurs as an ordinal, case-sensitive substring of the source
            // path, the destination gets the source's last segment with its backslash appended,
            // e.g. source "C:\src\pkg" with "C:\src" recorded turns "D:\out" into "D:\out\pkg".
            destDirName =
                createdPathList.Any(p => sourceDirName.Contains(p))
                    ? destDirName + sourceDirName.Substring(subDirStartIndex)
                    : destDirName;

            // Get the subdirectories for the specified directory.
            var dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                // A missing source directory throws DirectoryNotFoundException before anything is
                // created at the destination.
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            var dirs = dir.GetDirectories();

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName)) { Directory.CreateDirectory(destDirName); }
            else if (createdPathList.All(p => !dir.Parent.FullName.Contains(p)))
            {
                // An existing destination is recorded only when no recorded path occurs in the
                // source's parent path.
                createdPathList.Add(destDirName);
            }

            // Get the file contents of the directory to copy.
            var files = dir.GetFiles();

            foreach (var file in files)
            {
                // Create the path to the new copy of the file.
                var temppath = Path.Combine(destDirName, file.Name);

                // Copy the file (an existing one only if it is to be overwritten).
                if (overwriteExisting || !File.Exists(temppath)) { file.CopyTo(temppath, overwriteExisting); }
            }

            // Copy the subdirectories.
            foreach (var subdir in dirs)
            {
                // Create the subdirectory.
                var temppath = Path.Combine(destDirName, subdir.Name);

                // Copy the subdirectories.
                DirectoryCopy(subdir.FullName, temppath, overwriteExisting, createdPathList);
            }

            // After the subtree is done, the destination's parent (text up to its last backslash)
            // is recorded, e.g. "D:\out\pkg" records "D:\out"; the whole destination is recorded
            // only when the source had no backslash.
            createdPathList.Add(subDirStartIndex >= 0
                ? destDirName.Substring(0, destDirName.LastIndexOf(@"\", StringComparison.Ordinal))
                : destDirName);

            // Then every recorded path occurring in the source path is dropped, except one equal
            // to the destination.
            createdPathList.RemoveAll(p => sourceDirName.Contains(p) && !string.Equals(destDirName, p));
        }

        /// <summary>
        /// Walks the path from its first segment downwards and returns the first (shortest) prefix
        /// of at least three characters that exists as a directory, e.g. "C:\Data\x" skips "C:" and
        /// returns "C:\Data" if it exists; null when none exists or the path has no segments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetExistingPathFromPath(string path, NetworkCredential netCreds)
        {
            var pathParts = path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

            if (pathParts.Length == 0)
            {
                return null;
            }

            // a share path keeps its leading double backslash, a drive path starts with its drive
            var sb = new StringBuilder(path.StartsWith(@"\\") ? @"\" : string.Empty);

            foreach (var val in pathParts)
            {
                // The first segment of a drive path is appended without a backslash; every other
                // segment, and the first one of a path starting with a backslash, gets one, so
                // "\\srv\share" is rebuilt as "\\srv" and then "\\srv\share".
                sb.Append(sb.Length == 0 && !path.StartsWith(@"\") ? val : @"\" + val);

                // Prefixes shorter than three characters, such as a bare "C:", are not checked.
                if (sb.Length < 3) { continue; }

                if (netCreds != null)
                {
                    using (var unc = new UncAccess())
                    {
                        // With credentials each prefix is first connected through a new UncAccess,
                        // which is disposed after the existence check of that prefix.
                        unc.NetUseWithCredentials(sb.ToString(), netCreds);

                        if (Directory.Exists(sb.ToString())) { return sb.ToString(); }
                    }
                }
                else if (Directory.Exists(sb.ToString())) { return sb.ToString(); }
            }

            return null;
        }

        /// <summary>
        /// Turns the template path into a regular expression and returns the part of replace in
        /// front of the text it matches: revision placeholders become 1 to 3 digits, version
        /// placeholders dotted numbers with at least two parts, and the name placeholders one
        /// segment without backslashes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ParsePath(string path, string pattern, string replace)
        {
            path = new Regex(@"\$REV(ISION)?\$").Replace(path, s => "([0-9]{1,3})");
            path = new Regex(@"\$VER(SION)?\$").Replace(path, s => "([0-9]{1,3}\\.){1,}[0-9]{1,3}");

            // In the regex "[^\\]*" matches any run of characters that are not backslashes, i.e.
            // at most one path segment.
            path = new Regex(@"\$APP(LICATION)?NAME\$").Replace(path, s => "[^\\\\]*");
            path = new Regex(@"\$DTP(LICATION)?NAME\$").Replace(path, s => "[^\\\\]*");
            path = new Regex(@"\$TSNAME\$").Replace(path, s => "[^\\\\]*");
            path = new Regex(@"\$UPDATENAME\$").Replace(path, s => "[^\\\\]*");
            path = new Regex(@"\$ADVERTISEMENTNAME\$").Replace(path, s => "[^\\\\]*");


            // The greedy prefix takes the longest start of replace after which the pattern,
            // optionally followed by "\…", reaches the end (case-insensitive); other template
            // characters are regex syntax, so literal backslashes must be doubled, e.g.
            // "Apps\\$APPNAME$\\$REV$" on "\\srv\src\Apps\Office\12\x64" gives "\\srv\src\"; no
            // match gives "".
            var outputDirectoryPath = new Regex(@"^.*(?=(" + path + @"(\\.*)?)$)", RegexOptions.IgnoreCase).Match(replace).Value;

            return outputDirectoryPath;
        }

        /// <summary>
        /// Flattens the container tree depth-first: non-container items are added in order and
        /// every nested container is descended into; the given list is filled in place and
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ISCCMData> GetContentList(List<ISCCMData> dataList, SCCMObjectContainerTypes type, List<ISCCMData> contentList)
        {
            foreach (var item in dataList)
            {
                var container = item as SCCMObjectContainer;

                if (container == null) { contentList.Add(item); continue; }
                if (container.ContainerType == type)
                {
                    contentList = GetContentList(container, contentList);
                    continue;
                }

                contentList = GetContentList(container, contentList);
            }

            return contentList;
        }

        /// <summary>
        /// Adds the content of the container (and of the containers in it) to the list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ISCCMData> GetContentList(SCCMObjectContainer container, List<ISCCMData> contentList)
        {
            // Recurses with the container's own type.
            return GetContentList(container.Items, container.ContainerType, contentList);
        }

        /// <summary>
        /// Every collected item is cast to ExportPackage, so any other item type throws
        /// InvalidCastException; source paths are appended to pathList as they are, duplicates
        /// included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetContentPathList(List<ISCCMData> dataList, SCCMObjectContainerTypes type, List<string> pathList)
        {
            var dataContentList = GetContentList(dataList, type, new List<ISCCMData>());

            foreach (var content in dataContentList)
            {
                pathList.Add(((ExportPackage)content).ContentSourcePath);
            }

            return pathList;
        }

        /// <summary>
        /// Always true, so DirectoryGetAllFilesAndDirectories always switches to the \\?\ long-path
        /// form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsLongPathSupportAvailable()
        {
            return true;
        }

        /// <summary>
        /// Lazily walks the whole tree depth-first, yielding each entry before the contents of a
        /// directory; the \\?\ prefix lets Win32 accept paths longer than MAX_PATH, and the
        /// prefixes are removed from the names returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<string> DirectoryGetAllFilesAndDirectories(string sDir)
        {
            var findFileData = new WIN32_FIND_DATA();
            IntPtr hFindFile;

            if (IsLongPathSupportAvailable() && !sDir.StartsWith(@"\\?\"))
            {
                // a share path (\\server\share) takes the UNC form
                sDir = sDir.StartsWith(@"\\") ? @"\\?\UNC\" + Path.GetFullPath(sDir).Substring(2) : string.Format(@"\\?\{0}", Path.GetFullPath(sDir));
            }

            // A handle of -1 is the Win32 invalid handle value (nothing found or an error), which
            // yields an empty sequence.
            if ((hFindFile = Native.FindFirstFile(Path.Combine(sDir, "*"), out findFileData)).ToInt64() != -1L)
            {
                try
                {
                    do
                    {
                        var fullFilePath = Path.Combine(sDir, findFileData.cFileName);
                        // The "." and ".." entries are skipped; recursing into them would never
                        // end.
                        if (findFileData.cFileName != "." && findFileData.cFileName != "..")
                        {
                            var filename = Path.IsPathRooted(findFileData.cFileName) ? findFileData.cFileName : Path.Combine(sDir, findFileData.cFileName);
                            filename = filename.Replace(@"\\?\UNC\", @"\\").Replace(@"\\?\", "");

                            yield return filename;

                            if ((findFileData.dwFileAttributes & FileAttributes.Directory) != 0)
                            {
                                // The nested call receives the prefixed path, so it skips the
                                // conversion step and strips the prefixes from its own results.
                                var directories = DirectoryGetAllFilesAndDirectories(fullFilePath);
                                foreach (var directory in directories) { yield return directory.Replace(@"\\?\", ""); }
                            }
                        }
                    } while (Native.FindNextFile(hFindFile, out findFileData));
                }
                finally
                {
                    // also when the caller stops early or an error ends the enumeration
                    Native.FindClose(hFindFile);
                }
            }
        }
    }
}
