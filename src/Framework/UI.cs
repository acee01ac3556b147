/*
 * Serves every page request and writes the resulting page. XHandler maps the request path to a
 * screen class by name and calls OnInit, Process and Render in that order. BaseAction.Process
 * sends the posted ZZEventArgs to virtual event methods. Window holds the parts a screen gives it:
 * panels, lookup, form, list and toolbar. Its OnInit fills them from the request, and its Render
 * writes the HTML together with the client-side ZZPost function that every button uses. XStatus
 * and WebPanels carry the status values and per-screen values from one request to the next in
 * hidden fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;

namespace Ixlelin.Framework.UI
{
    /// <summary>
    /// The handler of every page: /NAME.aspx creates Ixlelin.UserPanel.NAMEUI and runs it.
    /// </summary>
    public class XHandler : IHttpHandler
    {
        /// <summary>
        /// False, so ASP.NET creates a new handler for each request rather than reusing one.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // The directory and extension are dropped: "/sales/Order.aspx" gives "Order", and the
            // class created is Ixlelin.UserPanel.OrderUI.
            string pageName = Path.GetFileNameWithoutExtension(context.Request.Path);
            // With throwOnError true, a missing type throws instead of returning null. A type that
            // is not a BaseAction fails at the cast.
            BaseAction action = (BaseAction)Activator.CreateInstance(Type.GetType("Ixlelin.UserPanel." + pageName + "UI", true));
            context.Response.ContentType = "text/html";
            // OnInit must read the request before Process acts on it, and Render comes last so it
            // shows the result.
            action.OnInit(context);
            action.Process();
            action.Render(new HtmlTextWriter(context.Response.Output));
        }
    }

    /// <summary>
    /// A screen's request handler: Process dispatches ZZEventArgs ("ACTION;CODE") to the On* events.
    /// </summary>
    public class BaseAction
    {
        public StreamContext Trans { get; set; }
        public string DbName { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string ZZVIEW_STATUS_CODE { get; set; } = "";

        public virtual void OnInit(HttpContext objHttpContext) { }
        public virtual void Render(HtmlTextWriter objTextWriter) { }
        public virtual void OnRetrieve(string cDefined_Code) { }
        public virtual void OnDefault() { }
        public virtual void OnAddNew() { }
        public virtual void OnUpdate() { }
        public virtual void OnDelete() { }
        public virtual void OnUserDef(string cAction_Code, string cDefined_Code) { }

        public virtual void Process()
        {
            // The appended ";" makes sure args[1] exists: "SAVE" gives "SAVE" and "".
            // "RETRIEVE;LOOKUP" gives "RETRIEVE", "LOOKUP" and a trailing "" that is not used.
            string[] args = (ZZEventArgs + ";").Split(';');
            switch (args[0])
            {
                // An empty ZZEventArgs, as on a first request, is handled as RETRIEVE with an
                // empty code.
                case "":
                case "RETRIEVE": OnRetrieve(args[1]); break;
                case "DEFAULT": OnDefault(); break;
                case "SAVE":
                    // The view status chooses between add and update. In any other status, SAVE
                    // calls no event.
                    if (ZZVIEW_STATUS_CODE == "ADDNEW") OnAddNew();
                    else if (ZZVIEW_STATUS_CODE == "UPDATE") OnUpdate();
                    break;
                case "DELETE": OnDelete(); break;
                // Any other action goes to OnUserDef with its action and code.
                default: OnUserDef(args[0], args[1]); break;
            }
        }
    }

    /// <summary>
    /// The page's status values, read from the request; Window writes them back as hidden fields.
    /// </summary>
    public class XStatus : VContexts
    {
        /// <summary>
        /// Each of these names gets a key in OnInit even when it was not posted, so Window.Render
        /// writes every one of them back as a hidden field.
        /// </summary>
        private static string[] _Names = { "ZZLiveBlock", "LOGON_LANG", "ZZEventArgs", "ZZEventOpts", "ZZEventStatus", "ZZEventStage",
            "ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE", "IsPostBack", "ZZXUID_CODE", "ZZUSQL_CODE" };

        public void OnInit(HttpContext objHttpContext)
        {
            foreach (string name in _Names) this[name] = ZZGeneral.XRequest(name);
        }
    }

    /// <summary>
    /// Values kept per screen between requests (in the hidden field ZZPanels), and the screen's tabs.
    /// </summary>
    public class WebPanels
    {
        private VContexts _Values = new VContexts();
        public List<VContexts> Tabs = new List<VContexts>();

        /// <summary>
        /// The screen code and key are combined: ("SO", "FILTER") is stored as "SO.FILTER".
        /// </summary>
        public string this[string uidCode, string key]
        {
            get { return _Values[uidCode + "." + key]; }
            set { _Values[uidCode + "." + key] = value; }
        }

        /// <summary>
        /// A nested set of values is kept as one encoded string. A key never set decodes to an
        /// empty VContexts.
        /// </summary>
        public VContexts getVContexts(string uidCode, string key)
        {
            return Decode(this[uidCode, key]);
        }

        public void setValue(string uidCode, string key, VContexts values)
        {
            // The nested values are encoded with Base64 here, so their "|" and "=" do not clash
            // with the outer encoding in Text, which encodes each entry again.
            this[uidCode, key] = values.Encode();
        }

        internal string Text
        {
            get { return _Values.Encode(); }
            set { _Values = Decode(value); }
        }

        private static VContexts Decode(string text)
        {
            // Each part must be valid Base64, or Convert.FromBase64String throws. An empty text
            // yields no values.
            Spliter spliter = new Spliter(text);
            spliter.DecodeBase64 = true;
            spliter.Split();
            return spliter;
        }
    }

    /// <summary>
    /// The page: OnInit loads the posted values into its parts, Render writes it.
    /// </summary>
    public class Window
    {
        private WebPanels _Panels = new WebPanels();
        /// <summary>
        /// Has no default value. OnInit and Render both use it, so AddLookUp must be called before
        /// either of them.
        /// </summary>
        private WebLookup _Lookup;
        private XForm _Form = new XForm();
        /// <summary>
        /// Optional. Render writes the list only when AddWxfPanel has set it.
        /// </summary>
        private WebCellsPanel _WxfPanel;
        private WebBTNS _ToolBar = new WebBTNS();
        private string _Path = "";

        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string LOGON_LANG { get; set; } = "";
        public string DbName { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string Template { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public XStatus WindowsStatus = new XStatus();
        public List<LogisticException> Exceptions = new List<LogisticException>();

        public void AddPanels(WebPanels panels) { _Panels = panels; }
        public void AddLookUp(WebLookup lookup) { _Lookup = lookup; }
        public void AddWebForm(XForm form) { _Form = form; }
        public void AddWxfPanel(WebCellsPanel panel) { _WxfPanel = panel; }
        public void AddToolBar(WebBTNS toolBar) { _ToolBar = toolBar; }

        public void OnInit(HttpContext objHttpContext)
        {
            _Path = objHttpContext.Request.Path;
            // Each form control's Text is replaced by the posted value, or by "" when its field
            // was not posted. The form must therefore be added before OnInit.
            foreach (AComponent control in _Form.Controls) control.Text = ZZGeneral.XRequest(control.Name);
            _Lookup.Text = ZZGeneral.XRequest(WebLookup.NAME);
            _Lookup.XWebOption.Text = ZZGeneral.XRequest(_Lookup.XWebOption.Name);
            _Panels.Text = ZZGeneral.XRequest("ZZPanels");
        }

        public void Render(HtmlTextWriter w)
        {
            // Captions are loaded from DbName on every render, with one query covering all
            // screens.
            ZZCaptions captions = new ZZCaptions();
            captions.DbName = DbName;
            captions.LoadCaption();
            w.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + AComponent.H(captions.Caption(UID_CODE, "lbl_" + UID_CODE)) + "</title>");
            // ZZPost sets the event arguments, the event status (the current view status when none
            // is given) and the option, and then submits. It relies on the hidden fields written
            // from WindowsStatus below.
            w.Write("<script>function ZZPost(a,s,o){var f=document.forms[0];f.ZZEventArgs.value=a;f.ZZEventStatus.value=(s==null?f.ZZVIEW_STATUS_CODE.value:s);f.ZZEventOpts.value=o||'';f.submit();}</script>");
            w.Write("<style>.marked{background:#ddf}.error{color:#c00}tr[onclick]{cursor:pointer}</style></head><body>");
            w.Write("<form method=\"post\" action=\"" + AComponent.H(_Path) + "\"><div class=\"tabs\">");
            foreach (VContexts tab in _Panels.Tabs)
            {
                // Each tab link posts RETRIEVE;ACTIVETAB with status VIEW. "return false" stops
                // the "#" link from navigating.
                w.Write("<a href=\"#\" onclick=\"ZZPost('RETRIEVE;ACTIVETAB','VIEW');return false\">" + AComponent.H(captions.Caption(UID_CODE, tab["LABEL_ID"])) + "</a> ");
            }
            w.Write("</div><div class=\"toolbar\">");
            _ToolBar.Render(w, captions, UID_CODE, VIEW_STATUS_CODE);
            _Lookup.Render(w, captions, UID_CODE, VIEW_STATUS_CODE);
            w.Write("</div><ul class=\"error\">");
            foreach (LogisticException ex in Exceptions)
            {
                // The line is the field or screen caption, then the caption of the error code,
                // then Refx. The whole line is encoded as one piece of text.
                w.Write("<li>" + AComponent.H(captions.Caption(UID_CODE, "lbl_" + ex.Name) + ": " + captions.Caption(UID_CODE, ex.Logistic) + " " + ex.Refx) + "</li>");
            }
            w.Write("</ul>");
            _Form.Render(w, VIEW_STATUS_CODE);
            if (_WxfPanel != null) _WxfPanel.Render(w, captions);
            foreach (string name in WindowsStatus.Keys)
            {
                // The ZZEvent fields are written empty, so an event posts only once unless ZZPost
                // sets them again. IsPostBack is always "1", and the other values are written back
                // as read.
                AComponent.Hidden(w, name, name.StartsWith("ZZEvent") ? "" : name == "IsPostBack" ? "1" : WindowsStatus[name]);
            }
            // Sends the per-screen values back to the browser, so the next OnInit can restore
            // them.
            AComponent.Hidden(w, "ZZPanels", _Panels.Text);
            w.Write("</form></body></html>");
        }
    }

    /// <summary>
    /// The form's controls, ordered by Index, and the security captions (AuthObject) below them.
    /// </summary>
    public class XForm
    {
        internal List<AComponent> Controls = new List<AComponent>();
        private List<AComponent> _Auths = new List<AComponent>();

        public string UID_CODE { get; set; } = "";
        public string DbName { get; set; } = "";

        public void AddObject(AComponent control) { Controls.Add(control); }
        public void AuthObject(WebCaption caption) { _Auths.Add(caption); }

        /// <summary>
        /// Each ZZXDEPEND row makes its control post EVENT_ARGS when it loses the focus.
        /// </summary>
        public void AddXDepend(List<VContexts> depends)
        {
            foreach (VContexts depend in depends)
            {
                // Matches by exact Name, and every control with that name is affected. A later row
                // for the same control replaces an earlier row's event.
                foreach (AComponent control in Controls.FindAll(c => c.Name == depend["CONTROL_NAME"])) control.OnBlurEvents = depend["EVENT_ARGS"];
            }
        }

        internal void Render(HtmlTextWriter w, string viewStatus)
        {
            // OrderBy is stable, so controls with equal Index keep the order they were added in.
            // The auth captions follow in their own table, in add order.
            Table(w, "form", Controls.OrderBy(c => c.Index), viewStatus);
            Table(w, "auth", _Auths, viewStatus);
        }

        private static void Table(HtmlTextWriter w, string cssClass, IEnumerable<AComponent> controls, string viewStatus)
        {
            w.Write("<table class=\"" + cssClass + "\"><tr>");
            bool first = true;
            foreach (AComponent control in controls)
            {
                // A hidden control does not count as the first control, so a NEW_LINE on the first
                // visible control does not open an empty row.
                if (control.STATUS_CODE == "HIDDEN")
                {
                    AComponent.Hidden(w, control.Name, control.Text);
                    continue;
                }
                // For controls A, B (with NEW_LINE) and C, A fills the first row, and B and C
                // share the second row.
                if (control.NEW_LINE && !first) w.Write("</tr><tr>");
                first = false;
                control.Render(w, viewStatus);
            }
            w.Write("</tr></table>");
        }
    }
}
