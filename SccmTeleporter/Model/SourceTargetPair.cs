/*
 * Builds a result path from a source path by replacing a search text with a replace text. The
 * result is recomputed whenever one of the three inputs is set, so the read-only ResultPath
 * follows the latest inputs.
 */
using System.Runtime.CompilerServices;

namespace weldeDor.sccmTeleporter.Model
{
    public class SourceTargetPair
    {
        private string _replace;
        private string _sourcePath;
        private string _resultPath;
        private string _search;
        public readonly int foo;

        public string SourcePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _sourcePath;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _sourcePath = value;
                // Recomputes on every set, even when the value is unchanged.
                Refresh();
            }
        }

        public string ResultPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _resultPath;
        }

        public string Search
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _search;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Recomputes only on a real change; when the current search is null, any
                // assignment passes, including another null.
                if (_search == null || !_search.Equals(value))
                {
                    _search = value;
                    _resultPath = null;
                    Refresh();
                }
            }
        }

        public string Replace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _replace;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_replace == null || !_replace.Equals(value))
                {
                    _replace = value;
                    _resultPath = null;
                    Refresh();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SourceTargetPair()
        {
            foo = 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Refresh()
        {
            // string.Replace throws on an empty search text, so the IsNullOrEmpty guard returns
            // the source unchanged instead. A null replace removes each match, and matching is
            // ordinal and case-sensitive. Example: source C:\Src\App, search Src, replace Dst
            // gives C:\Dst\App.
            _resultPath = string.IsNullOrEmpty(_search) || _sourcePath == null ? _sourcePath : _sourcePath.Replace(_search, _replace);
        }
    }
}
