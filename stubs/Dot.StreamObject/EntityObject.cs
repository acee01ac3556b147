// Replacement for the data-access library Dot.StreamObject (stand-in on SQLite): entities and their column mappings.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Dot.StreamObject
{
    /// <summary>
    /// A row of a table. Verified is true once the row was read from, or written to, the database.
    /// </summary>
    public class EntityObject
    {
        public bool Verified { get; set; }
    }

    /// <summary>
    /// Binds a property to a table column. PrimaryKey marks the key columns that retrieve, update
    /// and delete by key use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        public string TableName { get; set; } = "";
        public string ColumnName { get; set; } = "";
        public string Name { get; set; } = "";
        public bool PrimaryKey { get; set; }

        // The mapped properties of an entity type, in declaration order.
        internal static List<KeyValuePair<PropertyInfo, AttributeMapping>> Columns(Type type)
        {
            List<KeyValuePair<PropertyInfo, AttributeMapping>> columns = new List<KeyValuePair<PropertyInfo, AttributeMapping>>();
            foreach (PropertyInfo property in type.GetProperties())
            {
                AttributeMapping mapping = (AttributeMapping)GetCustomAttribute(property, typeof(AttributeMapping));
                if (mapping != null) columns.Add(new KeyValuePair<PropertyInfo, AttributeMapping>(property, mapping));
            }
            return columns;
        }

        // The mapped column for a name that may carry a table prefix; null when the entity does not map it.
        internal static string Column(Type type, string name)
        {
            name = name.Substring(name.LastIndexOf('.') + 1);
            foreach (KeyValuePair<PropertyInfo, AttributeMapping> column in Columns(type))
            {
                if (name != "" && string.Equals(column.Value.ColumnName, name, StringComparison.OrdinalIgnoreCase)) return column.Value.ColumnName;
            }
            return null;
        }
    }
}
