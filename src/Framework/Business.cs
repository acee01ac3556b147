using System;
using System.Collections.Generic;
using Dot.StreamObject;

namespace Ixlelin.Framework.Business
{
    /// <summary>
    /// Base of the business objects: the transaction and the signed-in user.
    /// </summary>
    public class BLogic
    {
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
    }

    /// <summary>
    /// The captions of ZZCAPTION; a label without one reads as itself.
    /// </summary>
    public class ZZCaptions
    {
        private Dictionary<string, string> _Captions = new Dictionary<string, string>();

        public string DbName { get; set; } = "";

        public void LoadCaption()
        {
            foreach (VContexts row in ZZGeneral.XRows(new StreamContext(DbName), "SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTION"))
            {
                _Captions[row["UID_CODE"] + "|" + row["LABEL_ID"]] = row["CAPTION"];
            }
        }

        public string Caption(string uidCode, string labelId)
        {
            string caption;
            return _Captions.TryGetValue(uidCode + "|" + labelId, out caption) ? caption : labelId;
        }
    }

    public class ZZSetting : BLogic
    {
        /// <summary>
        /// True when the ZZSETTING value, else the default given, is "YES".
        /// </summary>
        public bool getBoolean(string setCode, string defaultValue)
        {
            List<VContexts> rows = ZZGeneral.XRows(Trans, "SELECT SET_VALUE FROM ZZSETTING WHERE SET_CODE = @p0", setCode);
            return (rows.Count > 0 ? rows[0]["SET_VALUE"] : defaultValue) == "YES";
        }
    }

    public class ZZDefault : BLogic
    {
        public string UID_CODE { get; set; } = "";

        /// <summary>
        /// The ZZDEFAULT value of the column on this screen where a row exists, else the value given.
        /// </summary>
        public string getDefault(string columnName, string value)
        {
            List<VContexts> rows = ZZGeneral.XRows(Trans, "SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, columnName);
            return rows.Count > 0 ? rows[0]["DEFAULT_VALUE"] : value;
        }
    }

    public class ZZDocsPermission : BLogic
    {
        public bool AccessRight(string uidCode, string logonId, string rightCode)
        {
            return ZZGeneral.XRows(Trans, "SELECT RIGHT_CODE FROM ZZDOCS_RIGHT WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2", uidCode, logonId, rightCode).Count > 0;
        }
    }

    /// <summary>
    /// The user's data access authority on TABLE_NAME (ZZDATA_RIGHT): rows are restricted to the
    /// security codes the user holds.
    /// </summary>
    public class ZZDataPermission : BLogic
    {
        public string TABLE_NAME { get; set; } = "";
        public VContexts ACCESS_AUTH = new VContexts();

        public void DataAccessRight()
        {
            List<VContexts> rows = ZZGeneral.XRows(Trans, "SELECT * FROM ZZDATA_RIGHT WHERE LOGON_ID = @p0 AND TABLE_NAME = @p1", ZZLOGON_ID, TABLE_NAME);
            ACCESS_AUTH = rows.Count > 0 ? rows[0] : new VContexts();
        }

        public void AccessCondition(Condition condition)
        {
            foreach (KeyValuePair<string, string> code in SecurityCodes()) condition.Equals(code.Key, code.Value);
        }

        public void UpdateCondition(Condition condition)
        {
            AccessCondition(condition);
        }

        public void DeleteCondition(Condition condition)
        {
            AccessCondition(condition);
        }

        // The row's security columns (ZSECURITY_CODEn) and the codes the user holds for them.
        internal Dictionary<string, string> SecurityCodes()
        {
            Dictionary<string, string> codes = new Dictionary<string, string>();
            for (int i = 1; i <= 6; i++)
            {
                if (ACCESS_AUTH["SECURITY_CODE" + i] != "") codes["ZSECURITY_CODE" + i] = ACCESS_AUTH["SECURITY_CODE" + i];
            }
            return codes;
        }
    }

    /// <summary>
    /// The logon sessions of ZZLIVE, by live block.
    /// </summary>
    public class XLiveManagement
    {
        private static XLiveManagement _Instance = new XLiveManagement();

        public static XLiveManagement getInstance()
        {
            return _Instance;
        }

        public string DbName { get; set; } = "";

        public VContexts this[string liveBlock]
        {
            get
            {
                List<VContexts> rows = ZZGeneral.XRows(new StreamContext(DbName), "SELECT * FROM ZZLIVE WHERE LIVE_BLOCK = @p0", liveBlock);
                return rows.Count > 0 ? rows[0] : new VContexts();
            }
        }
    }

    public class ZZCOLUMN : BLogic
    {
        public bool PK_COLUMN_BIT { get; set; }

        public void getDefault(string tableName, string columnName)
        {
            List<VContexts> rows = ZZGeneral.XRows(Trans, "SELECT PK_COLUMN_BIT FROM ZZCOLUMN WHERE TABLE_NAME = @p0 AND COLUMN_NAME = @p1", tableName, columnName);
            PK_COLUMN_BIT = rows.Count > 0 && rows[0].getBoolean("PK_COLUMN_BIT");
        }
    }

    public class ZZHDKeyLib : BLogic
    {
    }

    /// <summary>
    /// A list statement of ZZSQL, restricted to the rows the user's security codes allow. A user
    /// without the ACCESS right on UID_CODE gets an empty statement, which reads no rows.
    /// </summary>
    public class ZZSQLStatement : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public int Restrict { get; set; }
        public ZZQLite oZZQLite = new ZZQLite();

        public void Process(string usqlCode)
        {
            oZZQLite = new ZZQLite();
            oZZQLite.Trans = Trans;
            oZZQLite.Restrict = Restrict;
            ZZDocsPermission docsPermission = new ZZDocsPermission();
            docsPermission.Trans = Trans;
            ZZDataPermission dataPermission = new ZZDataPermission();
            dataPermission.Trans = Trans;
            dataPermission.ZZLOGON_ID = XLiveManagement.getInstance()[ZZLiveBlock]["LOGON_ID"];
            if (docsPermission.AccessRight(UID_CODE, dataPermission.ZZLOGON_ID, "ACCESS") == false) return;
            foreach (VContexts row in ZZGeneral.XRows(Trans, "SELECT * FROM ZZSQL WHERE USQL_CODE = @p0", usqlCode))
            {
                oZZQLite.Declare(row["SQL_COLUMNS"], row["SQL_FROM"], row["SQL_ORDER"]);
                dataPermission.TABLE_NAME = row["SQL_FROM"];
                dataPermission.DataAccessRight();
                foreach (KeyValuePair<string, string> code in dataPermission.SecurityCodes()) oZZQLite.Where(row["SQL_FROM"] + "." + code.Key, " = ", code.Value);
            }
        }
    }

    /// <summary>
    /// Builds a list statement: its columns (AttributeMappings, in select order), its search
    /// clauses and Restrict (0 = all rows). Make hands the values to QueryRows through Trans.
    /// </summary>
    public class ZZQLite
    {
        private string _From = "";
        private string _Order = "";
        private List<string> _Where = new List<string>();
        private List<string> _Values = new List<string>();

        public StreamContext Trans { get; set; }
        public int Restrict { get; set; }
        public string SQLStatement { get; set; } = "";
        public List<AttributeMapping> AttributeMappings = new List<AttributeMapping>();

        internal void Declare(string columns, string from, string order)
        {
            foreach (string column in columns.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] names = column.Split('.');
                AttributeMappings.Add(new AttributeMapping { TableName = names[0], ColumnName = names[1], Name = names[1] });
            }
            _From = from;
            _Order = order;
        }

        /// <summary>
        /// Adds "column LIKE text%" for one column (kind "") or, OR-ed, for each of a ";"-list
        /// (kind "ZZLOOKUP_ANY_COLUMN"). Only the statement's own columns count; an empty column or
        /// text adds nothing.
        /// </summary>
        public void AddXWhereClause(string kind, string columns, string text)
        {
            if (text == "") return;
            List<string> terms = new List<string>();
            foreach (string name in kind == "ZZLOOKUP_ANY_COLUMN" ? columns.Split(';') : new string[] { columns })
            {
                AttributeMapping column = AttributeMappings.Find(am => name != "" && (am.TableName + "." + am.ColumnName == name || am.ColumnName == name));
                if (column == null) continue;
                terms.Add(Term(column.TableName + "." + column.ColumnName, " LIKE ", text + "%"));
            }
            if (terms.Count > 0) _Where.Add("(" + string.Join(" OR ", terms) + ")");
        }

        internal void Where(string column, string op, string value)
        {
            _Where.Add(Term(column, op, value));
        }

        private string Term(string column, string op, string value)
        {
            _Values.Add(value);
            return column + op + "@q" + (_Values.Count - 1);
        }

        public void Make()
        {
            SQLStatement = "";
            if (_From == "") return;
            List<string> columns = AttributeMappings.ConvertAll(am => am.TableName + "." + am.ColumnName);
            SQLStatement = "SELECT " + string.Join(", ", columns) + " FROM " + _From
                + (_Where.Count > 0 ? " WHERE " + string.Join(" AND ", _Where) : "")
                + (_Order != "" ? " ORDER BY " + _Order : "")
                + (Restrict > 0 ? " LIMIT " + Restrict : "");
            Trans.Parameters.Clear();
            for (int i = 0; i < _Values.Count; i++) Trans.Parameters["@q" + i] = _Values[i];
        }
    }
}
