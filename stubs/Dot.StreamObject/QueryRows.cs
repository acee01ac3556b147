// Replacement for the data-access library Dot.StreamObject (stand-in on SQLite): rows of a statement.
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    /// <summary>
    /// Runs CommandText with the values that StreamContext.Parameters holds, and reads at most Top
    /// rows (0 = all). Open reads them at once, so no reader stays open.
    /// </summary>
    public class QueryRows
    {
        private StreamContext _Trans;
        private List<object[]> _Rows = new List<object[]>();
        private int _Index;

        public QueryRows(StreamContext trans)
        {
            _Trans = trans;
        }

        public string CommandText { get; set; } = "";
        public int Top { get; set; }
        public string[] Names { get; private set; } = new string[0];

        public void Open()
        {
            _Rows.Clear();
            _Index = 0;
            if (CommandText == "") return;
            using (SqliteCommand command = _Trans.Command(CommandText, new List<object>()))
            {
                foreach (KeyValuePair<string, object> parameter in _Trans.Parameters) command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                _Trans.Parameters.Clear();
                using (IDataReader reader = command.ExecuteReader())
                {
                    Names = new string[reader.FieldCount];
                    for (int i = 0; i < Names.Length; i++) Names[i] = reader.GetName(i);
                    while ((Top == 0 || _Rows.Count < Top) && reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        _Rows.Add(row);
                    }
                }
            }
            _Trans.Done();
        }

        public bool EOF
        {
            get { return _Index >= _Rows.Count; }
        }

        public object this[int index]
        {
            get { return _Rows[_Index][index]; }
        }

        public void MoveNext()
        {
            _Index++;
        }

        public void Close()
        {
            _Rows.Clear();
        }
    }
}
