// Stand-in for the SCCM.Automation library: filters over site objects (evaluated on the objects'
// properties by reflection), console folders and the object type a filter applies to.

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace SCCM.Automation.Filter
{
    /// <summary>
    /// How a filter compares; And / Or compare like Equals and join the filter to the one before.
    /// </summary>
    [Serializable]
    public enum FilterOperator
    {
        Equals,
        NotEquals,
        Like,
        NotLike,
        Contains,
        StartsWith,
        EndsWith,
        GreaterThan,
        LessThan,
        And,
        Or
    }

    /// <summary>
    /// How a filter joins the filters before it. None: by its FilterOperator (And / Or), else And when
    /// RelationFilter is set, else Or (a new alternative).
    /// </summary>
    [Serializable]
    public enum Connector
    {
        None,
        And,
        Or
    }

    /// <summary>
    /// The object type a filter applies to, with the WMI class name of the type.
    /// </summary>
    [Serializable]
    public class SccmObjectType
    {
        public SCCMObjectContainerTypes SccmType { get; set; }
        public string ScriptName { get; set; }

        public SccmObjectType() { }

        public SccmObjectType(SCCMObjectContainerTypes sccmType)
        {
            SccmType = sccmType;
            ScriptName = SccmObjectTypes.ScriptName(sccmType);
        }

        public override string ToString() => SccmType.ToString();
    }

    /// <summary>
    /// One condition "PropertyName FilterOperator TestValue" on the objects of a type.
    /// </summary>
    [Serializable]
    public class Filter : INotifyPropertyChanged
    {
        #region Fields
        private Connector m_connector;
        private string m_propertyName;
        private string m_testValue;
        private string m_filterText;
        private SccmObjectType m_sccmType;
        private bool m_relationFilter;
        private bool m_globalParentForField;
        private FilterOperator m_filterOperator;
        #endregion

        #region Properties
        public Connector Connector { get => m_connector; set => Set(ref m_connector, value); }
        public string PropertyName { get => m_propertyName; set => Set(ref m_propertyName, value); }
        public string TestValue { get => m_testValue; set => Set(ref m_testValue, value); }
        public string FilterText { get => m_filterText; set => Set(ref m_filterText, value); }
        /// <summary>Type of the objects the filter applies to (null: every type).</summary>
        public SccmObjectType SccmType { get => m_sccmType; set => Set(ref m_sccmType, value); }
        /// <summary>True: joined with And to the filters before it (when Connector is None).</summary>
        public bool RelationFilter { get => m_relationFilter; set => Set(ref m_relationFilter, value); }
        public bool GlobalParentForField { get => m_globalParentForField; set => Set(ref m_globalParentForField, value); }
        public FilterOperator FilterOperator { get => m_filterOperator; set => Set(ref m_filterOperator, value); }
        #endregion

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// True if the property <see cref="PropertyName"/> of <paramref name="target"/> passes the test
        /// (case-insensitive; a list property passes if one of its items does; no such property: false).
        /// </summary>
        public bool IsMatch(object target)
        {
            var property = target?.GetType().GetProperties().FirstOrDefault(p => string.Equals(p.Name, PropertyName, StringComparison.OrdinalIgnoreCase));
            if (property == null)
                return false;
            var value = property.GetValue(target, null);
            if (value is IEnumerable list && !(value is string))
                return list.Cast<object>().Any(IsValueMatch);
            return IsValueMatch(value);
        }

        private bool IsValueMatch(object value)
        {
            var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            var test = TestValue ?? string.Empty;
            var comparison = StringComparison.OrdinalIgnoreCase;
            switch (FilterOperator)
            {
                case FilterOperator.NotEquals: return !string.Equals(text, test, comparison);
                case FilterOperator.Like: return IsLike(text, test);
                case FilterOperator.NotLike: return !IsLike(text, test);
                case FilterOperator.Contains: return text.IndexOf(test, comparison) >= 0;
                case FilterOperator.StartsWith: return text.StartsWith(test, comparison);
                case FilterOperator.EndsWith: return text.EndsWith(test, comparison);
                case FilterOperator.GreaterThan: return Compare(text, test) > 0;
                case FilterOperator.LessThan: return Compare(text, test) < 0;
                default: return string.Equals(text, test, comparison);
            }
        }

        /// <summary>WQL-like pattern: % or * any text, _ or ? one character.</summary>
        private static bool IsLike(string text, string pattern)
        {
            var regex = "^" + Regex.Replace(Regex.Escape(pattern), @"%|\\\*|_|\\\?", m => m.Value == "%" || m.Value == @"\*" ? ".*" : ".") + "$";
            return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        private static int Compare(string text, string test)
        {
            if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var a) && double.TryParse(test, NumberStyles.Any, CultureInfo.InvariantCulture, out var b))
                return a.CompareTo(b);
            return string.Compare(text, test, StringComparison.OrdinalIgnoreCase);
        }

        private bool IsJoinedWithOr()
        {
            if (Connector != Connector.None)
                return Connector == Connector.Or;
            if (FilterOperator == FilterOperator.Or || FilterOperator == FilterOperator.And)
                return FilterOperator == FilterOperator.Or;
            return !RelationFilter;
        }

        /// <summary>
        /// Evaluates a filter list on <paramref name="target"/>: filters joined with And form groups, the
        /// groups are joined with Or (And binds first). No filters: true.
        /// </summary>
        public static bool IsMatch(object target, IEnumerable<Filter> filters)
        {
            bool any = false, group = true, first = true;
            foreach (var filter in filters)
            {
                var match = filter.IsMatch(target);
                if (!first && filter.IsJoinedWithOr())
                {
                    any |= group;
                    group = match;
                }
                else
                    group = (first || group) && match;
                first = false;
            }
            return any || group;
        }

        public override string ToString()
        {
            return $"{SccmType?.SccmType}.{PropertyName} {FilterOperator} '{TestValue}'";
        }
    }

    /// <summary>
    /// A console folder (SMS_ObjectContainerNode).
    /// </summary>
    [Serializable]
    public class SccmFolder
    {
        [XmlAttribute] public uint ContainerNodeID { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public uint ParentContainerNodeID { get; set; }
        [XmlAttribute] public SCCMObjectContainerTypes ObjectType { get; set; }
        /// <summary>Path below the type's root, e.g. "Tools\Editors"; set by the provider, saved with the settings that name the folder.</summary>
        [XmlAttribute] public string Path { get; set; }
        /// <summary>Child folders, for a folder tree the caller builds.</summary>
        [XmlIgnore] public List<SccmFolder> SubFolders { get; set; } = new List<SccmFolder>();

        public SccmFolder() { }

        /// <summary>Copies the folder (its child list is a new list of the same children).</summary>
        public SccmFolder(SccmFolder folder)
        {
            ContainerNodeID = folder.ContainerNodeID;
            Name = folder.Name;
            ParentContainerNodeID = folder.ParentContainerNodeID;
            ObjectType = folder.ObjectType;
            Path = folder.Path;
            SubFolders = new List<SccmFolder>(folder.SubFolders);
        }

        public override string ToString() => Name;
    }
}
