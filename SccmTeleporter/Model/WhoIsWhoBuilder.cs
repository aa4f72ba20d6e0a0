using System;
using System.Collections.Generic;
using System.Linq;
using SCCM.Automation.Filter;

namespace weldeDor.sccmTeleporter.Model
{
    /// <summary>
    /// Writes filters as the WQL queries they stand for (one per object type), e.g. for a preview.
    /// </summary>
    public class WhoIsWhoBuilder
    {
        /// <summary>
        /// One "SELECT * FROM class WHERE ..." line per object type of the filters (untyped filters: class "*").
        /// </summary>
        public string CreateFilterStatement(IEnumerable<Filter> filters)
        {
            var statements = filters.GroupBy(f => f.SccmType?.ScriptName ?? "*").Select(g =>
                "SELECT * FROM " + g.Key + " WHERE " + string.Concat(g.Select((f, i) => (i == 0 ? string.Empty : IsJoinedWithOr(f) ? " OR " : " AND ") + Condition(f))));

            return string.Join(Environment.NewLine, statements);
        }

        /// <summary>
        /// How a filter joins the ones before it: its Connector, else its operator And / Or, else And if it is a relation filter.
        /// </summary>
        private static bool IsJoinedWithOr(Filter filter)
        {
            if (filter.Connector != Connector.None)
                return filter.Connector == Connector.Or;
            if (filter.FilterOperator == FilterOperator.And || filter.FilterOperator == FilterOperator.Or)
                return filter.FilterOperator == FilterOperator.Or;
            return !filter.RelationFilter;
        }

        private static string Condition(Filter filter)
        {
            var value = (filter.TestValue ?? string.Empty).Replace("'", "''");
            switch (filter.FilterOperator)
            {
                case FilterOperator.NotEquals: return $"{filter.PropertyName} <> '{value}'";
                case FilterOperator.Like: return $"{filter.PropertyName} LIKE '{value}'";
                case FilterOperator.NotLike: return $"{filter.PropertyName} NOT LIKE '{value}'";
                case FilterOperator.Contains: return $"{filter.PropertyName} LIKE '%{value}%'";
                case FilterOperator.StartsWith: return $"{filter.PropertyName} LIKE '{value}%'";
                case FilterOperator.EndsWith: return $"{filter.PropertyName} LIKE '%{value}'";
                case FilterOperator.GreaterThan: return $"{filter.PropertyName} > '{value}'";
                case FilterOperator.LessThan: return $"{filter.PropertyName} < '{value}'";
                default: return $"{filter.PropertyName} = '{value}'";
            }
        }
    }
}
