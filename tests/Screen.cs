using System;
using System.IO;
using System.Web;
using Mono.Data.Sqlite;
using Ixlelin.Framework.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixlelin.Tests
{
    /// <summary>
    /// Each test gets a fresh database made from db/ixlelin.sql and opens the screen through the
    /// program's own handler.
    /// </summary>
    public class Screen
    {
        public Screen()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixlelin-tests");
            Directory.CreateDirectory(folder);
            AppDomain.CurrentDomain.SetData("DataDirectory", folder);
            // With a request current, System.Web reads the Web.config of the hosted application at .appPath:
            // the build copies App.config there under that name.
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            File.Delete(Path.Combine(folder, "ixlelin.db"));
            Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ixlelin.sql")));
        }

        /// <summary>
        /// Runs statements on the test database; the first value they read, as text.
        /// </summary>
        public static string Sql(string sql)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=|DataDirectory|/ixlelin.db"))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    return Convert.ToString(command.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// The page that UID02170A.aspx answers to the request values given as name, value, ...
        /// </summary>
        public static string Open(params string[] values)
        {
            string query = "";
            for (int i = 0; i < values.Length; i += 2) query += (i > 0 ? "&" : "") + values[i] + "=" + HttpUtility.UrlEncode(values[i + 1]);
            StringWriter writer = new StringWriter();
            HttpContext context = new HttpContext(new HttpRequest("UID02170A.aspx", "http://127.0.0.1/UID02170A.aspx", query), new HttpResponse(writer));
            HttpContext.Current = context;
            new XHandler().ProcessRequest(context);
            return writer.ToString();
        }

        /// <summary>
        /// A posted event on the supplier in the form, with extra request values as name, value, ...
        /// </summary>
        public static string Post(string liveBlock, string eventArgs, string eventStatus, string viewStatus, string code, string name, params string[] more)
        {
            string[] values = { "ZZLiveBlock", liveBlock, "IsPostBack", "1", "ZZEventArgs", eventArgs, "ZZEventStatus", eventStatus,
                "ZZVIEW_STATUS_CODE", viewStatus, "Txt_VENTPTM_VENTP_CODE", code, "Txt_VENTPTM_VENTP_NAME01", name };
            string[] all = new string[values.Length + more.Length];
            values.CopyTo(all, 0);
            more.CopyTo(all, values.Length);
            return Open(all);
        }

        public static string Code(string page)
        {
            return Field(page, "Txt_VENTPTM_VENTP_CODE");
        }

        /// <summary>
        /// The value that the page writes into the input named name.
        /// </summary>
        public static string Field(string page, string name)
        {
            int at = page.IndexOf("name=\"" + name + "\" value=\"");
            if (at < 0) return null;
            at = page.IndexOf("value=\"", at) + 7;
            return HttpUtility.HtmlDecode(page.Substring(at, page.IndexOf('"', at) - at));
        }
    }
}
