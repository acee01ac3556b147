// Replacement for the data-access library Dot.StreamObject (stand-in on SQLite): the database context.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    /// <summary>
    /// Opens the connection string named dbName. A Writeable context runs its work in one
    /// transaction until Commit or RollBack; any other context closes its connection after each
    /// call, so it holds no lock between calls.
    /// </summary>
    public class StreamContext
    {
        private string _ConnectionString;
        private SqliteConnection _Connection;
        private SqliteTransaction _Transaction;

        public StreamContext(string dbName)
        {
            _ConnectionString = ConfigurationManager.ConnectionStrings[dbName].ConnectionString;
        }

        public bool Writeable { get; set; }

        /// <summary>
        /// Values of the next statement that QueryRows opens, by parameter name.
        /// </summary>
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public void Commit()
        {
            if (_Transaction != null) _Transaction.Commit();
            _Transaction = null;
        }

        public void RollBack()
        {
            if (_Transaction != null) _Transaction.Rollback();
            _Transaction = null;
        }

        public void Close()
        {
            RollBack();
            if (_Connection != null) _Connection.Close();
            _Connection = null;
        }

        public List<T> RetrieveEntitys<T>(CriteriaRetrieve criteria) where T : EntityObject
        {
            return Retrieve(criteria).ConvertAll(entity => (T)entity);
        }

        /// <summary>
        /// The first row that the criteria find, or null.
        /// </summary>
        public EntityObject RetrieveEntity(CriteriaRetrieve criteria)
        {
            List<EntityObject> entities = Retrieve(criteria);
            return entities.Count > 0 ? entities[0] : null;
        }

        /// <summary>
        /// Reads the row with the entity's key into it; Verified tells whether it was found.
        /// </summary>
        public void RetrieveEntity(EntityObject entity)
        {
            List<object> values = new List<object>();
            using (SqliteCommand command = Command("SELECT * FROM " + Table(entity.GetType()) + " WHERE " + Keys(entity, values), values))
            using (IDataReader reader = command.ExecuteReader())
            {
                entity.Verified = reader.Read();
                if (entity.Verified) Fill(entity, reader);
            }
            Done();
        }

        /// <summary>
        /// Updates the row by key when the entity is Verified, else inserts it.
        /// </summary>
        public void SaveChanges(EntityObject entity)
        {
            List<object> values = new List<object>();
            List<string> columns = new List<string>();
            List<string> names = new List<string>();
            List<string> sets = new List<string>();
            foreach (KeyValuePair<PropertyInfo, AttributeMapping> column in AttributeMapping.Columns(entity.GetType()))
            {
                columns.Add(column.Value.ColumnName);
                names.Add("@p" + values.Count);
                sets.Add(column.Value.ColumnName + " = @p" + values.Count);
                values.Add(column.Key.GetValue(entity, null));
            }
            string sql;
            if (entity.Verified)
            {
                sql = "UPDATE " + Table(entity.GetType()) + " SET " + string.Join(", ", sets) + " WHERE " + Keys(entity, values);
            }
            else
            {
                sql = "INSERT INTO " + Table(entity.GetType()) + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", names) + ")";
            }
            Execute(sql, values);
            entity.Verified = true;
        }

        public void DeleteEntity(EntityObject entity)
        {
            List<object> values = new List<object>();
            Execute("DELETE FROM " + Table(entity.GetType()) + " WHERE " + Keys(entity, values), values);
        }

        internal static string Table(Type entityType)
        {
            return AttributeMapping.Columns(entityType)[0].Value.TableName;
        }

        // A command on the open connection (and transaction), its values bound as @p0, @p1, ...
        internal SqliteCommand Command(string sql, List<object> values)
        {
            if (_Connection == null)
            {
                _Connection = new SqliteConnection(_ConnectionString);
                _Connection.Open();
            }
            if (Writeable && _Transaction == null) _Transaction = _Connection.BeginTransaction();
            SqliteCommand command = _Connection.CreateCommand();
            command.CommandText = sql;
            command.Transaction = _Transaction;
            for (int i = 0; i < values.Count; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
            return command;
        }

        // A context that is not Writeable keeps nothing open between calls.
        internal void Done()
        {
            if (!Writeable) Close();
        }

        private void Execute(string sql, List<object> values)
        {
            using (SqliteCommand command = Command(sql, values)) command.ExecuteNonQuery();
            Done();
        }

        private List<EntityObject> Retrieve(CriteriaRetrieve criteria)
        {
            List<EntityObject> entities = new List<EntityObject>();
            List<object> values = new List<object>();
            using (SqliteCommand command = Command(criteria.Sql(values), values))
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    EntityObject entity = (EntityObject)Activator.CreateInstance(criteria.EntityType);
                    Fill(entity, reader);
                    entity.Verified = true;
                    entities.Add(entity);
                }
            }
            Done();
            return entities;
        }

        private static void Fill(EntityObject entity, IDataRecord record)
        {
            foreach (KeyValuePair<PropertyInfo, AttributeMapping> column in AttributeMapping.Columns(entity.GetType()))
            {
                object value = record[column.Value.ColumnName];
                if (value != DBNull.Value) column.Key.SetValue(entity, Convert.ChangeType(value, column.Key.PropertyType, CultureInfo.InvariantCulture), null);
            }
        }

        // "key = @pN AND ..." for the entity's key columns, their values appended to values.
        private static string Keys(EntityObject entity, List<object> values)
        {
            List<string> keys = new List<string>();
            foreach (KeyValuePair<PropertyInfo, AttributeMapping> column in AttributeMapping.Columns(entity.GetType()))
            {
                if (!column.Value.PrimaryKey) continue;
                keys.Add(column.Value.ColumnName + " = @p" + values.Count);
                values.Add(column.Key.GetValue(entity, null));
            }
            return string.Join(" AND ", keys);
        }
    }
}
