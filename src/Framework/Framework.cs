using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Web;
using Dot.StreamObject;

namespace Ixlelin.Framework
{
    /// <summary>
    /// The event that a handler hands to the model: Data holds its named values.
    /// </summary>
    public class XEventArgs
    {
        public string UDEF_CODE { get; set; } = "";
        public string Events { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string Sender { get; set; } = "";
        public int Top { get; set; }
        public VContexts Data = new VContexts();
    }

    /// <summary>
    /// A business error: Name is the field or screen, Logistic the error code (a caption id).
    /// </summary>
    public class LogisticException : Exception
    {
        public LogisticException(string name, string logistic, string refx) : base(name + " " + logistic + " " + refx)
        {
            Name = name;
            Logistic = logistic;
            Refx = refx;
        }

        public string Name { get; set; }
        public string Logistic { get; set; }
        public string Refx { get; set; }
    }

    public class ZZTrace
    {
        public static bool IXLELIN_DEBUG_LOG = false;

        public static void Debug(string fileName, string message)
        {
            if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine("DEBUG " + fileName + " " + message);
        }

        public static void Error(string fileName, object error)
        {
            Console.Error.WriteLine("ERROR " + fileName + " " + error);
        }
    }

    public class ZZGeneral
    {
        public static string Base64Encoder(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// A value of the request (query string or posted form), "" when it is missing.
        /// </summary>
        public static string XRequest(string name)
        {
            return HttpContext.Current.Request[name] ?? "";
        }

        public static string DbName()
        {
            return ConfigurationManager.AppSettings["DbName"] ?? "";
        }

        /// <summary>
        /// The rows of a statement whose values are @p0, @p1, ...
        /// </summary>
        public static List<VContexts> XRows(StreamContext trans, string sql, params string[] values)
        {
            for (int i = 0; i < values.Length; i++) trans.Parameters["@p" + i] = values[i];
            QueryRows query = new QueryRows(trans);
            query.CommandText = sql;
            query.Open();
            List<VContexts> rows = new List<VContexts>();
            for (; query.EOF == false; query.MoveNext())
            {
                VContexts row = new VContexts();
                for (int i = 0; i < query.Names.Length; i++) row[query.Names[i]] = Convert.ToString(query[i]);
                rows.Add(row);
            }
            query.Close();
            return rows;
        }
    }

    /// <summary>
    /// A row of named values; a missing name reads as "".
    /// </summary>
    public class VContexts
    {
        private Dictionary<string, string> _Values = new Dictionary<string, string>();

        public string this[string name]
        {
            get { string value; return _Values.TryGetValue(name, out value) ? value : ""; }
            set { _Values[name] = value ?? ""; }
        }

        public int Count
        {
            get { return _Values.Count; }
        }

        public IEnumerable<string> Keys
        {
            get { return _Values.Keys; }
        }

        public string getValue(string name)
        {
            return this[name];
        }

        public int getInteger(string name)
        {
            int value;
            int.TryParse(this[name], out value);
            return value;
        }

        public bool getBoolean(string name)
        {
            string value = this[name].ToUpperInvariant();
            return value == "YES" || value == "Y" || value == "1" || value == "TRUE";
        }

        /// <summary>
        /// The values as Spliter reads them back: Base64 of "name=value", joined by "|".
        /// </summary>
        public string Encode()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, string> pair in _Values) parts.Add(ZZGeneral.Base64Encoder(pair.Key + "=" + pair.Value));
            return string.Join("|", parts);
        }
    }

    /// <summary>
    /// Splits "a=1|b=2" (each part Base64 when DecodeBase64) into its named values.
    /// </summary>
    public class Spliter : VContexts
    {
        private string _Text;

        public Spliter(string text)
        {
            _Text = text ?? "";
        }

        public char Separator { get; set; } = '|';
        public char Separatorb { get; set; } = '=';
        public bool DecodeBase64 { get; set; }

        public void Split()
        {
            foreach (string part in _Text.Split(new char[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                string pair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(part)) : part;
                int at = pair.IndexOf(Separatorb);
                if (at >= 0) this[pair.Substring(0, at)] = pair.Substring(at + 1);
            }
        }
    }

    /// <summary>
    /// The rows of a list: its columns are declared first, then each row is added with AddNew,
    /// filled by column name and kept by Update.
    /// </summary>
    public class Wxf
    {
        private VContexts _Row = new VContexts();

        public List<AttributeMapping> Columns = new List<AttributeMapping>();
        public List<VContexts> Rows = new List<VContexts>();

        public void XDeclareStart()
        {
            Columns.Clear();
            Rows.Clear();
        }

        public void XDeclare(AttributeMapping column)
        {
            Columns.Add(column);
        }

        public void XDeclareFinal()
        {
        }

        public void AddNew()
        {
            _Row = new VContexts();
        }

        public object this[string name]
        {
            get { return _Row[name]; }
            set { _Row[name] = Convert.ToString(value); }
        }

        public string PK_DATA
        {
            get { return _Row["PK_DATA"]; }
            set { _Row["PK_DATA"] = value; }
        }

        public void Update()
        {
            Rows.Add(_Row);
        }
    }
}
