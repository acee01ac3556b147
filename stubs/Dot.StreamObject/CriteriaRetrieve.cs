// Replacement for the data-access library Dot.StreamObject (stand-in on SQLite): search criteria.
using System;
using System.Collections.Generic;

namespace Dot.StreamObject
{
    /// <summary>
    /// A search on one entity type: its condition, its order and Top (0 = all rows).
    /// </summary>
    public class CriteriaRetrieve
    {
        private Condition _Condition;
        private List<string> _OrderBy = new List<string>();

        public CriteriaRetrieve(Type entityType)
        {
            EntityType = entityType;
            _Condition = new Condition(entityType);
        }

        public Type EntityType { get; private set; }
        public int Top { get; set; }

        public Condition NewCondition()
        {
            _Condition = new Condition(EntityType);
            return _Condition;
        }

        public void OrderBy(string columnName, bool isAscending)
        {
            string column = AttributeMapping.Column(EntityType, columnName);
            if (column != null) _OrderBy.Add(column + (isAscending ? " ASC" : " DESC"));
        }

        internal string Sql(List<object> values)
        {
            string where = _Condition.Sql(values);
            return "SELECT * FROM " + StreamContext.Table(EntityType)
                + (where != "" ? " WHERE " + where : "")
                + (_OrderBy.Count > 0 ? " ORDER BY " + string.Join(", ", _OrderBy) : "")
                + (Top > 0 ? " LIMIT " + Top : "");
        }
    }

    /// <summary>
    /// The terms of a condition are AND-ed; its child conditions are OR-ed together and AND-ed with
    /// those terms. A column the entity does not map, or an empty one, adds nothing.
    /// </summary>
    public class Condition
    {
        private Type _EntityType;
        private List<string> _Terms = new List<string>();
        private List<object> _Values = new List<object>();
        private List<Condition> _Conditions = new List<Condition>();

        internal Condition(Type entityType)
        {
            _EntityType = entityType;
        }

        public void Equals(string columnName, object value) { Add(columnName, " = ", value); }
        public void GreaterThan(string columnName, object value) { Add(columnName, " > ", value); }
        public void LessThan(string columnName, object value) { Add(columnName, " < ", value); }
        public void Expression(string columnName, string text) { Add(columnName, " LIKE ", text + "%"); }

        public Condition NewCondition()
        {
            Condition condition = new Condition(_EntityType);
            _Conditions.Add(condition);
            return condition;
        }

        private void Add(string columnName, string op, object value)
        {
            string column = AttributeMapping.Column(_EntityType, columnName);
            if (column == null) return;
            _Terms.Add(column + op);
            _Values.Add(value);
        }

        internal string Sql(List<object> values)
        {
            List<string> parts = new List<string>();
            for (int i = 0; i < _Terms.Count; i++)
            {
                parts.Add(_Terms[i] + "@p" + values.Count);
                values.Add(_Values[i]);
            }
            List<string> alternatives = new List<string>();
            foreach (Condition condition in _Conditions)
            {
                string sql = condition.Sql(values);
                if (sql != "") alternatives.Add("(" + sql + ")");
            }
            if (alternatives.Count > 0) parts.Add("(" + string.Join(" OR ", alternatives) + ")");
            return string.Join(" AND ", parts);
        }
    }
}
