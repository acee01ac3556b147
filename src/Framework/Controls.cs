/*
 * Turns screen definitions into HTML: form inputs, the lookup bar, toolbar buttons and a paged
 * list, together with the database rows that feed the buttons, tabs, field dependencies and custom
 * fields. Each AComponent subclass changes only the input type or the input markup. Whether an
 * input can be edited comes from AComponent.Lists, which checks STATUS_CODE against the view
 * status. ZZBTNS.Process fills a WebBTNS that Render filters again by view status. WebCellsPanel
 * needs OnInit, then Process, then Render: OnInit reads the page number and live block from the
 * request, Process builds the statement and loads one page of rows into a Wxf, and Render writes
 * them. Every posting element calls the client-side ZZPost with event arguments and a status.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;

namespace Ixlelin.Framework.UI
{
    /// <summary>
    /// A form control: its caption cell and its input cell. It is editable only when STATUS_CODE
    /// lists the view status; "HIDDEN" makes it a hidden field.
    /// </summary>
    public class AComponent
    {
        /// <summary>
        /// Name is both the posted field name and the request key that Window.OnInit uses to read
        /// Text back on the next request.
        /// </summary>
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public string Caption { get; set; } = "";
        /// <summary>
        /// A comma-list of the view statuses in which the control can be edited. The exact value
        /// "HIDDEN" makes XForm write only a hidden field, with no caption or input cells.
        /// </summary>
        public string STATUS_CODE { get; set; } = "";
        /// <summary>
        /// Set by XForm.AddXDepend. When it is not empty, the input gets an onblur that posts these
        /// event arguments through ZZPost.
        /// </summary>
        public string OnBlurEvents { get; set; } = "";
        /// <summary>
        /// Written as maxlength only when it is above 0, so 0 means no limit. The checkbox markup
        /// does not use it.
        /// </summary>
        public int Length { get; set; }
        public int Height { get; set; }
        public int Decimal_Point { get; set; }
        public int COLSPAN { get; set; }
        public int ROWSPAN { get; set; }
        public int Index { get; set; }
        public bool Compulsory { get; set; }
        /// <summary>
        /// In XForm.Table this closes the current table row before the control, except for the
        /// first visible control.
        /// </summary>
        public bool NEW_LINE { get; set; }
        public bool NEW_CELL { get; set; }
        public bool LINE_REVEAL { get; set; }

        /// <summary>
        /// Writes two cells, the caption cell and the input cell. Editability is decided per view
        /// status: STATUS_CODE "ADDNEW,UPDATE" with view "UPDATE" gives an editable input, and with
        /// view "" (read as VIEW) it gives a read-only one.
        /// </summary>
        internal void Render(HtmlTextWriter w, string viewStatus)
        {
            w.Write("<td>" + H(Caption) + (Compulsory ? " *" : "") + "</td><td>" + Input(Lists(STATUS_CODE, viewStatus)) + "</td>");
        }

        protected virtual string Input(bool editable)
        {
            return "<input type=\"" + InputType + "\" name=\"" + H(Name) + "\" value=\"" + H(Text) + "\""
                + (Length > 0 ? " maxlength=\"" + Length + "\"" : "") + Attributes(editable, " readonly") + ">";
        }

        /// <summary>
        /// Subclasses override only this value and reuse the base input markup, including name,
        /// value, maxlength, read-only and onblur.
        /// </summary>
        protected virtual string InputType
        {
            get { return "text"; }
        }

        /// <summary>
        /// The caller passes the read-only text because a checkbox cannot use the readonly
        /// attribute. That text is added only when the control is not editable, and the onblur
        /// follows whenever OnBlurEvents is set.
        /// </summary>
        protected string Attributes(bool editable, string readOnly)
        {
            return (editable ? "" : readOnly) + (OnBlurEvents != "" ? " onblur=\"ZZPost('" + H(OnBlurEvents) + "')\"" : "");
        }

        /// <summary>
        /// True when the ","-list of statuses holds the view status ("" counts as VIEW).
        /// </summary>
        public static bool Lists(string statusCodes, string viewStatus)
        {
            // Matching is exact and nothing is trimmed. For example, "ADDNEW, UPDATE" does not
            // list "UPDATE" because of the space. An empty list splits into a single "" and never
            // matches, since a view status of "" becomes "VIEW".
            return Array.IndexOf(statusCodes.Split(','), viewStatus == "" ? "VIEW" : viewStatus) >= 0;
        }

        public static string H(string text)
        {
            // HtmlEncode also encodes double quotes, so the same helper serves both element text
            // and the double-quoted attribute values written in these files.
            return HttpUtility.HtmlEncode(text);
        }

        public static void Hidden(HtmlTextWriter w, string name, string value)
        {
            // Shared by XForm, WebOption, WebCellsPanel and Window, so a hidden value is always
            // written with its name and value encoded.
            w.Write("<input type=\"hidden\" name=\"" + H(name) + "\" value=\"" + H(value) + "\">");
        }
    }

    public class WebTextBox : AComponent
    {
    }

    /// <summary>
    /// Adds no markup of its own and renders exactly like WebTextBox. Only a STATUS_CODE of
    /// "HIDDEN" turns it into a hidden field.
    /// </summary>
    public class WebHideBox : AComponent
    {
    }

    public class WebDateBox : AComponent
    {
        protected override string InputType
        {
            get { return "date"; }
        }
    }

    public class WebFloatBox : AComponent
    {
        protected override string InputType
        {
            get { return "number"; }
        }
    }

    public class WebCheckBox : AComponent
    {
        protected override string Input(bool editable)
        {
            // The box posts "Y" only when it is checked. Unchecked, it posts nothing, and XRequest
            // returns "". When read-only, clicks are cancelled with onclick, because readonly has
            // no effect on checkboxes.
            return "<input type=\"checkbox\" name=\"" + H(Name) + "\" value=\"Y\"" + (Text == "Y" ? " checked" : "") + Attributes(editable, " onclick=\"return false\"") + ">";
        }
    }

    /// <summary>
    /// A caption and its text, never editable.
    /// </summary>
    public class WebCaption : AComponent
    {
        protected override string Input(bool editable)
        {
            // Ignores editable, and the span has an id but no name, so nothing of it is posted
            // back with the form.
            return "<span id=\"" + H(Name) + "\">" + H(Text) + "</span>";
        }
    }

    /// <summary>
    /// The column chooser of the lookup: a list where STATUS_CODE lists the view status, else a
    /// hidden field that carries Text, or its first key.
    /// </summary>
    public class WebOption
    {
        /// <summary>
        /// Each entry is a key and its caption, kept in Add order, and that order is the order of
        /// the options in the select.
        /// </summary>
        private List<string[]> _Options = new List<string[]>();

        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";

        public void Add(string key, string caption)
        {
            _Options.Add(new string[] { key, caption });
        }

        internal void Render(HtmlTextWriter w, string viewStatus)
        {
            if (AComponent.Lists(STATUS_CODE, viewStatus) == false)
            {
                // When the list is not shown, Text is carried through. If Text is empty, the first
                // key is carried, so a lookup still has a column. With no options at all, "" is
                // carried.
                AComponent.Hidden(w, Name, Text != "" || _Options.Count == 0 ? Text : _Options[0][0]);
                return;
            }
            w.Write("<select name=\"" + AComponent.H(Name) + "\">");
            foreach (string[] option in _Options)
            {
                // An option is marked selected only when its key equals Text exactly.
                w.Write("<option value=\"" + AComponent.H(option[0]) + "\"" + (option[0] == Text ? " selected" : "") + ">" + AComponent.H(option[1]) + "</option>");
            }
            w.Write("</select>");
        }
    }

    /// <summary>
    /// The quick search: its column chooser, its text and the button that posts RETRIEVE;LOOKUP.
    /// </summary>
    public class WebLookup
    {
        /// <summary>
        /// The same field name is written by Render and read by Window.OnInit, so the search text
        /// survives the post.
        /// </summary>
        internal const string NAME = "Txt_Quick_Value";

        public string Text { get; set; } = "";
        public string UGET_CODE { get; set; } = "";
        public string DbName { get; set; } = "";
        public StreamContext Trans { get; set; }
        public WebOption XWebOption = new WebOption();

        internal void Render(HtmlTextWriter w, ZZCaptions captions, string uidCode, string viewStatus)
        {
            XWebOption.Render(w, viewStatus);
            w.Write("<input type=\"text\" name=\"" + NAME + "\" value=\"" + AComponent.H(Text) + "\">");
            // Posts with status VIEW. WebCellsPanel.Process treats RETRIEVE;LOOKUP as a new search
            // and starts again at page 1.
            w.Write("<button type=\"button\" onclick=\"ZZPost('RETRIEVE;LOOKUP','VIEW')\">" + AComponent.H(captions.Caption(uidCode, "btn_LOOKUP")) + "</button>");
        }
    }

    /// <summary>
    /// Toolbar buttons (ZZBTNS rows); those whose VIEW_STATUS lists the view status are shown.
    /// </summary>
    public class WebBTNS
    {
        /// <summary>
        /// Holds ZZBTNS rows. Within each button code they are in ORDINAL order, and the codes
        /// follow the order given in BTNS_CODE.
        /// </summary>
        public List<VContexts> Buttons = new List<VContexts>();

        internal void Render(HtmlTextWriter w, ZZCaptions captions, string uidCode, string viewStatus)
        {
            // A button shows only when its VIEW_STATUS lists the view status, so a button whose
            // VIEW_STATUS is empty never shows.
            foreach (VContexts button in Buttons.FindAll(b => AComponent.Lists(b["VIEW_STATUS"], viewStatus)))
            {
                // Posts the row's EVENT_ARGS with its EVENT_STATUS. The label is the caption of
                // LABEL_ID, or the id itself when no caption exists.
                w.Write("<button type=\"button\" onclick=\"ZZPost('" + AComponent.H(button["EVENT_ARGS"]) + "','" + AComponent.H(button["EVENT_STATUS"]) + "')\">"
                    + AComponent.H(captions.Caption(uidCode, button["LABEL_ID"])) + "</button> ");
            }
        }
    }

    /// <summary>
    /// Loads the buttons of the ";"-list BTNS_CODE in class BTN_CLASS_CODE that the record's
    /// DATA_STATUS_CODE allows.
    /// </summary>
    public class ZZBTNS : BLogic
    {
        public string BTNS_CODE { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string BTN_CLASS_CODE { get; set; } = "";
        public string DATA_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public WebBTNS XWebBTNS = new WebBTNS();

        public void Process()
        {
            // A new WebBTNS is made on each call, so calling Process again replaces the buttons
            // instead of adding to them.
            XWebBTNS = new WebBTNS();
            // Empty segments are skipped, so "MAIN;;EDIT" queries MAIN and then EDIT.
            foreach (string btnsCode in BTNS_CODE.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                foreach (VContexts button in ZZGeneral.XRows(Trans, "SELECT * FROM ZZBTNS WHERE BTNS_CODE = @p0 AND BTN_CLASS_CODE = @p1 ORDER BY ORDINAL", btnsCode, BTN_CLASS_CODE))
                {
                    // A row with an empty DATA_STATUS_CODE fits every record status. Any other
                    // value must equal the record's status exactly.
                    if (button["DATA_STATUS_CODE"] == "" || button["DATA_STATUS_CODE"] == DATA_STATUS_CODE) XWebBTNS.Buttons.Add(button);
                }
            }
        }
    }

    /// <summary>
    /// The toolbar: the BASIC class of buttons.
    /// </summary>
    public class dbToolbar : ZZBTNS
    {
        public dbToolbar()
        {
            // Only the initial value is set here. BTN_CLASS_CODE can still be changed before
            // Process runs.
            BTN_CLASS_CODE = "BASIC";
        }
    }

    public class dbTab : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public WebPanels Panels = new WebPanels();

        public void Create()
        {
            // A new WebPanels means its stored values start empty until Window.OnInit sets its
            // Text from the posted ZZPanels field.
            Panels = new WebPanels();
            Panels.Tabs = ZZGeneral.XRows(Trans, "SELECT * FROM ZZTAB WHERE UID_CODE = @p0 ORDER BY TAB_CODE", UID_CODE);
        }
    }

    public class XOption : BLogic
    {
        public string UID_CODE { get; set; } = "";
    }

    public class XDepend : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public List<VContexts> Depends = new List<VContexts>();

        public void Process()
        {
            // XForm.AddXDepend uses these rows, reading CONTROL_NAME and EVENT_ARGS from each one.
            Depends = ZZGeneral.XRows(Trans, "SELECT * FROM ZZXDEPEND WHERE UID_CODE = @p0", UID_CODE);
        }
    }

    /// <summary>
    /// The custom fields (class defined fields) of a screen.
    /// </summary>
    public class ZZCDF : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public List<VContexts> ZZCDFS = new List<VContexts>();

        public void Process()
        {
            ZZCDFS = ZZGeneral.XRows(Trans, "SELECT * FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE);
        }
    }

    /// <summary>
    /// The list of a screen: the rows of USQL_CODE, PageSize a page (VIEW_STATUS keeps the page),
    /// the Pointer_Value row marked; a row click posts RETRIEVE;PICKUP with the row's PK_DATA.
    /// </summary>
    public class WebCellsPanel
    {
        /// <summary>
        /// Search requests are queued as kind, columns and text until Process, because the
        /// statement they apply to is only built there.
        /// </summary>
        private List<string[]> _Where = new List<string[]>();
        private Wxf _Wxf = new Wxf();
        /// <summary>
        /// True when a row exists beyond the current page. Render shows the next-page button only
        /// then.
        /// </summary>
        private bool _More;
        private string _ZZLiveBlock = "";

        public string ZZMUKI_EDITION { get; set; } = "";
        public string Name { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string USQL_CODE { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string DbName { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string Pointer_Value { get; set; } = "";
        public bool IsRender { get; set; }
        public bool WxfLook_Up { get; set; }
        public int PageSize { get; set; }
        public StreamContext Trans { get; set; }
        public VContexts VIEW_STATUS = new VContexts();

        public void OnInit(HttpContext objHttpContext)
        {
            // Reads the hidden field Name_Page that Render writes. A missing field is "", which
            // getInteger reads as 0.
            VIEW_STATUS["PAGE"] = ZZGeneral.XRequest(Name + "_Page");
            _ZZLiveBlock = ZZGeneral.XRequest("ZZLiveBlock");
        }

        public void AddXWhereClause(string kind, string columns, string text)
        {
            _Where.Add(new string[] { kind, columns, text });
        }

        public void Process()
        {
            // A lookup always restarts at page 1. Otherwise the page is at least 1: a posted ""
            // becomes 1, and "3" stays 3.
            int page = ZZEventArgs == "RETRIEVE;LOOKUP" ? 1 : Math.Max(1, VIEW_STATUS.getInteger("PAGE"));
            // The value is written back before the status check, so Render shows the clamped page
            // even when no rows are read.
            VIEW_STATUS["PAGE"] = page.ToString();
            if (AComponent.Lists(STATUS_CODE, VIEW_STATUS_CODE) == false) return;

            ZZSQLStatement objSQL = new ZZSQLStatement();
            objSQL.Trans = Trans;
            objSQL.UID_CODE = UID_CODE;
            objSQL.ZZLiveBlock = _ZZLiveBlock;
            // Without the ACCESS right, Process leaves the statement with no FROM, and Make then
            // sets SQLStatement to "".
            objSQL.Process(USQL_CODE);
            // Search clauses are added after the security clauses. AddXWhereClause ignores columns
            // the statement does not select.
            foreach (string[] where in _Where) objSQL.oZZQLite.AddXWhereClause(where[0], where[1], where[2]);
            objSQL.oZZQLite.Make();

            QueryRows objCmd = new QueryRows(Trans);
            objCmd.CommandText = objSQL.oZZQLite.SQLStatement;
            // This is the count of rows the loop below needs. For example, page 2 with PageSize 10
            // gives 21: rows 0–9 are skipped, rows 10–19 are shown, and row 20 only signals that
            // more rows exist.
            objCmd.Top = page * PageSize + 1;
            objCmd.Open();

            _Wxf.XDeclareStart();
            // Parallel to AttributeMappings: true where ZZCOLUMN marks the column as part of the
            // key. A column missing from ZZCOLUMN counts as not a key.
            List<bool> keys = new List<bool>();
            ZZCOLUMN zzColumn = new ZZCOLUMN();
            zzColumn.Trans = Trans;
            foreach (AttributeMapping am in objSQL.oZZQLite.AttributeMappings)
            {
                _Wxf.XDeclare(am);
                zzColumn.getDefault(am.TableName, am.ColumnName);
                keys.Add(zzColumn.PK_COLUMN_BIT);
            }
            _Wxf.XDeclareFinal();

            for (int row = 0; objCmd.EOF == false; row++, objCmd.MoveNext())
            {
                if (row < (page - 1) * PageSize) continue;
                // Reaching index page*PageSize means a row exists past this page. The loop stops
                // there and sets _More.
                _More = row == page * PageSize;
                if (_More) break;
                _Wxf.AddNew();
                List<string> pkData = new List<string>();
                for (int i = 0; i < keys.Count; i++)
                {
                    // Values are copied by position, so the i-th selected column fills the i-th
                    // declared column. Make builds the SELECT in the same order as
                    // AttributeMappings.
                    _Wxf[_Wxf.Columns[i].Name] = objCmd[i];
                    // Each key column becomes Base64 of "COLUMN=value", joined by "|" below. This
                    // is the form that Spliter with DecodeBase64 reads back. A row without key
                    // columns gets an empty PK_DATA.
                    if (keys[i]) pkData.Add(ZZGeneral.Base64Encoder(_Wxf.Columns[i].ColumnName + "=" + objCmd[i]));
                }
                _Wxf.PK_DATA = string.Join("|", pkData);
                _Wxf.Update();
            }
            objCmd.Close();
        }

        internal void Render(HtmlTextWriter w, ZZCaptions captions)
        {
            // Nothing is written unless IsRender is set and STATUS_CODE lists the view status.
            if (IsRender == false || AComponent.Lists(STATUS_CODE, VIEW_STATUS_CODE) == false) return;
            w.Write("<table class=\"list\"><tr>");
            foreach (AttributeMapping am in _Wxf.Columns) w.Write("<th>" + AComponent.H(captions.Caption(UID_CODE, "lbl_" + am.ColumnName)) + "</th>");
            w.Write("</tr>");
            foreach (VContexts row in _Wxf.Rows)
            {
                // A click posts RETRIEVE;PICKUP with the row's PK_DATA as the event option. The
                // row matching Pointer_Value gets the marked class.
                w.Write("<tr onclick=\"ZZPost('RETRIEVE;PICKUP','VIEW','" + AComponent.H(row["PK_DATA"]) + "')\"" + (row["PK_DATA"] == Pointer_Value ? " class=\"marked\"" : "") + ">");
                foreach (AttributeMapping am in _Wxf.Columns) w.Write("<td>" + AComponent.H(row[am.Name]) + "</td>");
                w.Write("</tr>");
            }
            w.Write("</table>");
            int page = VIEW_STATUS.getInteger("PAGE");
            // Each paging button writes the new page into the hidden Name_Page field before
            // posting RETRIEVE. OnInit reads that field back on the next request.
            string pageField = "document.forms[0]." + Name + "_Page.value=";
            if (page > 1) w.Write("<button type=\"button\" onclick=\"" + pageField + (page - 1) + ";ZZPost('RETRIEVE','VIEW')\">&lt;</button>");
            w.Write(" " + page + " ");
            if (_More) w.Write("<button type=\"button\" onclick=\"" + pageField + (page + 1) + ";ZZPost('RETRIEVE','VIEW')\">&gt;</button>");
            // Carries the current page, so a plain RETRIEVE post stays on the same page.
            AComponent.Hidden(w, Name + "_Page", page.ToString());
        }
    }
}
