/*
 * Builds and renders one web screen: a form with a code field of up to 8 characters and a name
 * field, plus a paged list of records with quick search. OnInit has to run before any other call,
 * because it binds the status store to the request, opens the StreamContext, reads the logon
 * values and builds every control. setValue copies posted text into the entity and getValue copies
 * the entity back into the controls. Render then builds the toolbar, writes the view status back
 * into the status store, applies the quick-search filter to the list and has the window write the
 * HTML.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;

using Dot.StreamObject;

namespace Ixlelin.UserPanel {
  /// <summary>
  /// The controls are kept as fields so that the same instances set up in OnInit are later read by
  /// setValue and filled by getValue and Render.
  /// </summary>
  public class UID02170AV {
    /// <summary>
    /// Used as the source tag in the ZZTrace calls.
    /// </summary>
    private const string ZFILE_NAME = "UID02170AV";
    /// <summary>
    /// Handed to the cells panel as its edition in OnInit.
    /// </summary>
    private const string IXLELIN_EDITION = "MIN";

    /// <summary>
    /// Both oXForm and Trans stay null until OnInit creates them, and Render passes Trans to the
    /// toolbar builders and the window, so OnInit must come first.
    /// </summary>
    private XForm oXForm;
    private Dot.StreamObject.StreamContext Trans;

    /// <summary>
    /// This starting instance is replaced in OnInit by the panels that dbTab builds.
    /// </summary>
    private WebPanels objWebPanels = new WebPanels();
    private XEventArgs objXEventArgs = new XEventArgs();
    
    /// <summary>
    /// Its Trans is set in OnInit before AccessRight is asked about the security captions.
    /// </summary>
    private ZZDocsPermission _DocsPermission = new ZZDocsPermission();

    //見人家設定，自定義的資料 2014-07-28
    private XStatus _STATUS_DATA = new XStatus();
    /// <summary>
    /// The lookup holds the quick-search text and the option holds the chosen column; both are
    /// exposed as ZZLookup and ZZWebOption.
    /// </summary>
    private WebLookup _WebLookup = new WebLookup();
    private WebOption _WebOption = new WebOption();

    /// <summary>
    /// Collects the panels, lookup, form, list and toolbar, and does the final Render.
    /// </summary>
    private Window oWindow = new Window();
    private WebBTNS objWebBTNS = new WebBTNS();
    private WebCellsPanel _WebCellsPanel = new WebCellsPanel();  //新增的

    /// <summary>
    /// These six captions, with the right, stage and add/change captions below, are attached to the
    /// form only when AccessRight allows it, but getValue fills their text either way.
    /// </summary>
    private WebCaption objVENTPTM_USECURITY_CODE1 = new WebCaption();
    private WebCaption objVENTPTM_USECURITY_CODE2 = new WebCaption();
    private WebCaption objVENTPTM_USECURITY_CODE3 = new WebCaption();
    private WebCaption objVENTPTM_USECURITY_CODE4 = new WebCaption();
    private WebCaption objVENTPTM_USECURITY_CODE5 = new WebCaption();
    private WebCaption objVENTPTM_USECURITY_CODE6 = new WebCaption();


    private WebCaption objVENTPTM_UZADD_DATE = new WebCaption();
    private WebCaption objVENTPTM_UZADD_USER = new WebCaption();

    private WebCaption objVENTPTM_UZCHG_DATE = new WebCaption();
    private WebCaption objVENTPTM_UZCHG_USER = new WebCaption();

    private WebCaption objVENTPTM_USECURITY_RIGHT = new WebCaption();
    private WebCaption objVENTPTM_USTAGE_CODE = new WebCaption();


    /// <summary>
    /// A hidden field that is added to the form with Index 102002.
    /// </summary>
    private WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();

    /// <summary>
    /// Shows the fixed screen code and is attached outside the permission check.
    /// </summary>
    private WebCaption objVENTPTM_XUID_CODE = new WebCaption();

    //CDF(Class Define Field)用的
    private System.Collections.Generic.List<AComponent> _ZZCDFElect = new System.Collections.Generic.List<AComponent>();


    //異常集(客戶端、資料庫、程式當掉)
    public System.Collections.Generic.List<LogisticException> Exceptions = new System.Collections.Generic.List<LogisticException>();


    private string _ATVT_CODE = "";

    /// <summary>
    /// Reassigned to the same value in OnInit; it is the key for the captions, the permissions, the
    /// panels and the list.
    /// </summary>
    private string UID_CODE = "UID02170A";  //畫面代號
    private string _DbName = "";
    private string _DATA_STATUS_CODE = "NONE";
    private string _LOGON_LANG = "";

    private string _ZZLiveBlock = "";
    private string _ZZEventOpts = "";
    private string _ZZVIEW_STATUS_CODE = "";
    private string _ZZVIEW_STAGEU_CODE = "";
    private string _ZZEventStatus = "";
    private string _ZZEventStage = "";
    private string _ZZEventArgs = "";

    private string _ZZLOGON_ID = "";

    private XConvert _Convert = new XConvert();

    private ZZCaptions _Captions = new ZZCaptions();
    private UID02170AE _UID02170AEntity = new UID02170AE();

    private WebTextBox objVENTPTM_VENTP_CODE = new WebTextBox();
    private WebTextBox objVENTPTM_VENTP_NAME01 = new WebTextBox();



    //建構
    public UID02170AV() {
    }

    //form value to Entity
    public void setValue() {
      // Takes the posted text first. On a first request, a non-empty lnk_VENTPTM_VENTP_CODE
      // request value overrides it. Example: the box is empty and the request carries A001, so the
      // entity gets A001.
      _UID02170AEntity.VENTP_CODE = _Convert.ToString(this.objVENTPTM_VENTP_CODE.Text);

      // An empty IsPostBack value in the status store is treated as a first load.
      if (_STATUS_DATA["IsPostBack"] == "") {                   //不是PostBack 時
        if (ZZGeneral.XRequest("lnk_VENTPTM_VENTP_CODE") != "") {             //從IDX 開啟
          _UID02170AEntity.VENTP_CODE = ZZGeneral.XRequest("lnk_VENTPTM_VENTP_CODE");
        }
      }

      _UID02170AEntity.VENTP_NAME01 = _Convert.ToString(this.objVENTPTM_VENTP_NAME01.Text);
    }

    //Entity to form value
    public void getValue() {
      // Also writes the code into the "UID02170A"/"XVENTP_CODE" panel slot, so the panels see the
      // current key.
      objWebPanels["UID02170A", "XVENTP_CODE"] = _Convert.ToString(_UID02170AEntity.VENTP_CODE);

      this.objVENTPTM_VENTP_CODE.Text = _Convert.ToString(_UID02170AEntity.VENTP_CODE);
      this.objVENTPTM_VENTP_NAME01.Text = _Convert.ToString(_UID02170AEntity.VENTP_NAME01);
      
      // The security and audit values are assigned as they are, without going through _Convert.
      this.objVENTPTM_USECURITY_CODE1.Text = _UID02170AEntity.USECURITY_CODE1;
      this.objVENTPTM_USECURITY_CODE2.Text = _UID02170AEntity.USECURITY_CODE2;
      this.objVENTPTM_USECURITY_CODE3.Text = _UID02170AEntity.USECURITY_CODE3;
      this.objVENTPTM_USECURITY_CODE4.Text = _UID02170AEntity.USECURITY_CODE4;
      this.objVENTPTM_USECURITY_CODE5.Text = _UID02170AEntity.USECURITY_CODE5;
      this.objVENTPTM_USECURITY_CODE6.Text = _UID02170AEntity.USECURITY_CODE6;

      this.objVENTPTM_USECURITY_RIGHT.Text = _UID02170AEntity.USECURITY_RIGHT.ToString();
      this.objVENTPTM_UZADD_DATE.Text = _UID02170AEntity.UZADD_DATE;
      this.objVENTPTM_UZADD_USER.Text = _UID02170AEntity.UZADD_USER;
      this.objVENTPTM_UZCHG_DATE.Text = _UID02170AEntity.UZCHG_DATE;
      this.objVENTPTM_UZCHG_USER.Text = _UID02170AEntity.UZCHG_USER;

      

    }

    /// <summary>
    /// Order matters: status store, then the StreamContext, then the live-session values, then
    /// captions, then controls, and last the window's own OnInit.
    /// </summary>
    public void OnInit(HttpContext objHttpContext) {
      UID_CODE = "UID02170A";
      // Assigned through the DbName property; the StreamContext, the captions, the lookup and the
      // form all read it below.
      DbName = ZZGeneral.DbName();

      // Must come before the reads below, since every value from the status store depends on this
      // binding.
      this._STATUS_DATA.OnInit(objHttpContext);

    _STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
    // Writes the screen and query codes into the status store before anything else reads it.
    _STATUS_DATA["ZZUSQL_CODE"] = "QID02170A";

    this.ZZEventOpts = _STATUS_DATA["ZZEventOpts"];

    this.ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
    this.LOGON_LANG = _STATUS_DATA["LOGON_LANG"];      
    this.ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
    this.ZZEventStage = _STATUS_DATA["ZZEventStage"];
    this.ZZEventArgs = _STATUS_DATA["ZZEventArgs"];

    this.ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
    this.ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];
      
    
    //連線字串
    this.Trans = new StreamContext(DbName);

    //Trans 初始設定
    ZZTrace.Debug(ZFILE_NAME,"...123456...---"+ ZZLiveBlock);
    // The DbName is set on the shared instance before it is indexed by the live block.
    XLiveManagement objXLiveManagement = XLiveManagement.getInstance();
    objXLiveManagement.DbName = DbName;
    // LOGON_LANG from the status store wins, and the live block's language is used only when that
    // value is empty.
    this.ZZLOGON_ID = objXLiveManagement[ZZLiveBlock].getValue("LOGON_ID");
    if (LOGON_LANG == "") {
      this.LOGON_LANG = objXLiveManagement[ZZLiveBlock].getValue("LOGON_LANG");
    }

    _Convert.ZZLiveBlock = ZZLiveBlock;
    _Convert.Trans = Trans;
    // The captions object is replaced and given DbName before LoadCaption runs; every later
    // Caption call depends on that load.
    _Captions = new ZZCaptions();
    _Captions.DbName = DbName;
    this._DocsPermission.Trans = Trans;

    dbTab datTab01 = new dbTab();

    datTab01.UID_CODE = this.UID_CODE;
    datTab01.Trans = Trans;    //2015-05-27

    // Create runs only after UID_CODE and Trans are set, and the panels it builds replace the
    // field's instance.
    datTab01.Create();

    this.objWebPanels = datTab01.Panels;

    oWindow.AddPanels(this.objWebPanels);

    oWindow.Trans = Trans;
    oWindow.ZZLiveBlock = ZZLiveBlock;
    oWindow.LOGON_LANG = LOGON_LANG;

    ZZSetting ZS = new ZZSetting();
    ZS.Trans = Trans;      //2015-05-27


    //lbl_Caption  Form 上面共用的 Lookup
    _Captions.LoadCaption();

    // The option starts as VIEW and is switched to HIDDEN only when the any-column setting is on.
    _WebOption.Name = "Txt_Quick_Field";
    _WebOption.STATUS_CODE = "VIEW";
    _WebOption.VIEW_STATUS_CODE = "VIEW";

    // The setting defaults to "YES". When it is true, an any-column entry is added before the two
    // named columns.
    Boolean intZZLOOKUP_ANY_COLUMN = ZS.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES");
    if (intZZLOOKUP_ANY_COLUMN){
        _WebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE,"lbl_ZZLOOKUP_ANY_COLUMN"));
            _WebOption.STATUS_CODE = "HIDDEN";
            _WebOption.VIEW_STAGEU_CODE = "HIDDEN";
    }
    

    // These table.column keys are the same two that Render lists for an any-column search.
    _WebOption.Add("VENTPTM.VENTP_CODE", _Captions.Caption(UID_CODE, "lbl_VENTP_CODE"));
    _WebOption.Add("VENTPTM.VENTP_NAME01", _Captions.Caption(UID_CODE, "lbl_VENTP_NAME01"));    

    
    // The lookup gets the query code, the connection and this option list before it is added to
    // the window.
    this._WebLookup.UGET_CODE = "QDD02170A";    
    this._WebLookup.Trans = Trans;
    this._WebLookup.DbName = this.DbName;

    this._WebLookup.XWebOption = this._WebOption;

    oWindow.AddLookUp(this._WebLookup);

    XOption datOption = new XOption();
    datOption.UID_CODE = UID_CODE;
    datOption.Trans = Trans;

    // Processed only after all fields exist, and then attached to the form.
    XDepend datXDepend = new XDepend();
    datXDepend.UID_CODE = UID_CODE;
    datXDepend.Trans = Trans;

    ZZCDF datZZCDF = new ZZCDF();
    datZZCDF.UID_CODE = this.UID_CODE;
    datZZCDF.Trans = Trans;

    oXForm = new XForm();

    oXForm.UID_CODE = this.UID_CODE;
    oXForm.DbName = this.DbName;


    // The code is editable only in ADDNEW and is required.
    this.objVENTPTM_VENTP_CODE.Name = "Txt_VENTPTM_VENTP_CODE";
    this.objVENTPTM_VENTP_CODE.OnBlurEvents = "";
    this.objVENTPTM_VENTP_CODE.Length = 8;
    this.objVENTPTM_VENTP_CODE.Height = 0;

    this.objVENTPTM_VENTP_CODE.Decimal_Point = 0;
    this.objVENTPTM_VENTP_CODE.STATUS_CODE = "ADDNEW"; 
    this.objVENTPTM_VENTP_CODE.Compulsory = true;

    this.objVENTPTM_VENTP_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_VENTP_CODE");
    this.objVENTPTM_VENTP_CODE.COLSPAN = 1;
    this.objVENTPTM_VENTP_CODE.ROWSPAN = 1;
    // The fixed Index values are 102000 for the code, 102002 for the hidden box and 103000 for the
    // name. Dynamic fields take ORDINAL from their own rows.
    this.objVENTPTM_VENTP_CODE.Index = 102000;
    this.objVENTPTM_VENTP_CODE.NEW_LINE = true;
    this.objVENTPTM_VENTP_CODE.NEW_CELL = true;
    this.objVENTPTM_VENTP_CODE.LINE_REVEAL = false;

    oXForm.AddObject(this.objVENTPTM_VENTP_CODE);    

    this.objVENTPTM_VENTP_NAME01.Name = "Txt_VENTPTM_VENTP_NAME01";
    this.objVENTPTM_VENTP_NAME01.OnBlurEvents = "";
    this.objVENTPTM_VENTP_NAME01.Length = 40;
    this.objVENTPTM_VENTP_NAME01.Height = 0;

    this.objVENTPTM_VENTP_NAME01.Decimal_Point = 0;
    // The comma-separated status list makes the name editable in both ADDNEW and UPDATE.
    this.objVENTPTM_VENTP_NAME01.STATUS_CODE = "ADDNEW,UPDATE";
    this.objVENTPTM_VENTP_NAME01.Compulsory = true;

    this.objVENTPTM_VENTP_NAME01.Caption = _Captions.Caption(UID_CODE, "lbl_VENTP_NAME01");
    this.objVENTPTM_VENTP_NAME01.COLSPAN = 1;
    this.objVENTPTM_VENTP_NAME01.ROWSPAN = 1;
    this.objVENTPTM_VENTP_NAME01.Index = 103000;
    this.objVENTPTM_VENTP_NAME01.NEW_LINE = true;
    this.objVENTPTM_VENTP_NAME01.NEW_CELL = true;
    this.objVENTPTM_VENTP_NAME01.LINE_REVEAL = false;

    oXForm.AddObject(this.objVENTPTM_VENTP_NAME01);

    // Fills ZZCDFS, which the loop below turns into controls.
    datZZCDF.Process();

    // The control type comes from CDF_TP_CODE: "D" gives a date box, "L" a check box and "N" a
    // float box. Any other value, including an empty one, gives a text box.
    foreach (VContexts objZZUDF in datZZCDF.ZZCDFS) {
            AComponent objWebControl;

      if (objZZUDF.getValue("CDF_TP_CODE") == "D") {
        objWebControl = new WebDateBox();
      } else if (objZZUDF.getValue("CDF_TP_CODE") == "L") {
        objWebControl = new WebCheckBox();
      } else if (objZZUDF.getValue("CDF_TP_CODE") == "N") {
        objWebControl = new WebFloatBox();
      } else {
        objWebControl = new WebTextBox();
      }

      // For example, CDF_CODE "A1" gives the control name "Txt_CDF_A1".
      objWebControl.Name = "Txt_CDF_" + objZZUDF.getValue("CDF_CODE");
      objWebControl.Length = objZZUDF.getInteger("CDF_LENGTH");
      objWebControl.Height = 1;
      objWebControl.Decimal_Point = objZZUDF.getInteger("DECIMAL_POINT");
      objWebControl.STATUS_CODE = objZZUDF.getValue("STATUS_CODE");
      // A field is required exactly when its column is not nullable.
      objWebControl.Compulsory = !objZZUDF.getBoolean("COLUMN_NULLABLE");

      // A non-empty LABEL_ID is looked up as a caption; otherwise the raw CDF_NAME01 is shown.
      if (objZZUDF.getValue("LABEL_ID") != "") {
        objWebControl.Caption = _Captions.Caption(UID_CODE, objZZUDF.getValue("LABEL_ID"));
      } else {
        objWebControl.Caption = objZZUDF.getValue("CDF_NAME01");
      }

      objWebControl.COLSPAN = 1;
      objWebControl.ROWSPAN = 1;
      objWebControl.Index = objZZUDF.getInteger("ORDINAL");
      objWebControl.NEW_LINE = true;
      objWebControl.NEW_CELL = true;
      objWebControl.LINE_REVEAL = false;


      //保留原物件以便重設
      this._ZZCDFElect.Add(objWebControl);

      // Each dynamic control goes both into _ZZCDFElect and onto the form.
      oXForm.AddObject(objWebControl);
    }



    // Only when the logon id has SECURITY_CODE access for this screen are these captions attached
    // through AuthObject. Otherwise they exist but are not on the form.
    if (_DocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "SECURITY_CODE")){
          // NEW_LINE is set on the first of each pair, so the captions lay out two per line. The
          // stage caption follows the right caption on the same line.
          objVENTPTM_USECURITY_CODE1.NEW_LINE = true;
        objVENTPTM_USECURITY_CODE1.Name = "Txt_VENTPTM_USECURITY_CODE1";
        objVENTPTM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE1");
        oXForm.AuthObject(objVENTPTM_USECURITY_CODE1);

        objVENTPTM_USECURITY_CODE2.Name = "Txt_VENTPTM_USECURITY_CODE2";
        objVENTPTM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE2");
        oXForm.AuthObject(objVENTPTM_USECURITY_CODE2);

        objVENTPTM_USECURITY_CODE3.NEW_LINE = true;
        objVENTPTM_USECURITY_CODE3.Name = "Txt_VENTPTM_USECURITY_CODE3";
        objVENTPTM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE3");
        oXForm.AuthObject(objVENTPTM_USECURITY_CODE3);

        objVENTPTM_USECURITY_CODE4.Name = "Txt_VENTPTM_USECURITY_CODE4";
        objVENTPTM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE4");
        oXForm.AuthObject(objVENTPTM_USECURITY_CODE4);

        objVENTPTM_USECURITY_CODE5.NEW_LINE = true;
        objVENTPTM_USECURITY_CODE5.Name = "Txt_VENTPTM_USECURITY_CODE5";
        objVENTPTM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE5");
        oXForm.AuthObject(objVENTPTM_USECURITY_CODE5);

        objVENTPTM_USECURITY_CODE6.Name = "Txt_VENTPTM_USECURITY_CODE6";
        objVENTPTM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE6");
        oXForm.AuthObject(objVENTPTM_USECURITY_CODE6);

        objVENTPTM_USECURITY_RIGHT.NEW_LINE = true;
        objVENTPTM_USECURITY_RIGHT.Name = "Txt_VENTPTM_USECURITY_RIGHT";
        objVENTPTM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_RIGHT");
        oXForm.AuthObject(objVENTPTM_USECURITY_RIGHT);

        objVENTPTM_USTAGE_CODE.NEW_LINE = false;
        objVENTPTM_USTAGE_CODE.Name = "Txt_VENTPTM_USTAGE_CODE";
        objVENTPTM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE,"lbl_USTAGE_CODE");
        oXForm.AuthObject(objVENTPTM_USTAGE_CODE);

        objVENTPTM_UZADD_DATE.NEW_LINE = true;
        objVENTPTM_UZADD_DATE.Name = "Txt_VENTPTM_UZADD_DATE";
        objVENTPTM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE,"lbl_UZADD_DATE");
        oXForm.AuthObject(objVENTPTM_UZADD_DATE);

        objVENTPTM_UZADD_USER.Name = "Txt_VENTPTM_UZADD_USER";
        objVENTPTM_UZADD_USER.Caption = _Captions.Caption(UID_CODE,"lbl_UZADD_USER");
        oXForm.AuthObject(objVENTPTM_UZADD_USER);

        objVENTPTM_UZCHG_DATE.NEW_LINE = true;
        objVENTPTM_UZCHG_DATE.Name = "Txt_VENTPTM_UZCHG_DATE";
        objVENTPTM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE,"lbl_UZCHG_DATE");
        oXForm.AuthObject(objVENTPTM_UZCHG_DATE);

        objVENTPTM_UZCHG_USER.Name = "Txt_VENTPTM_UZCHG_USER";
        objVENTPTM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE,"lbl_UZCHG_USER");
        oXForm.AuthObject(objVENTPTM_UZCHG_USER);




    }//認證結束

    //設定 WebHideBox
    objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
    objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UXDIR_CODE");
    objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
    objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
    objDATA_VFS_UXDIR_CODE.Index = 102002;
    // The HIDDEN status keeps this box on the form without showing it.
    objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
    oXForm.AddObject(objDATA_VFS_UXDIR_CODE);


    objVENTPTM_XUID_CODE.NEW_LINE = true;
    objVENTPTM_XUID_CODE.Name = "Txt_VENTPTM_XUID_CODE";
    objVENTPTM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
    objVENTPTM_XUID_CODE.Text = "UID02170A";
    // Attached outside the permission block, so the screen code caption is added on every OnInit.
    oXForm.AuthObject(objVENTPTM_XUID_CODE);

    // The returned caption is not used.
    _Captions.Caption(UID_CODE, "lbl_XUID_CODE");

    // Dependencies are processed and attached after every field has been added, so they can refer
    // to the dynamic fields as well.
    datXDepend.Process();
    oXForm.AddXDepend(datXDepend.Depends);

    //加入 WebForm 子物件
    oWindow.AddWebForm(oXForm);


    //WebCellsPanel(加入範圍為 VIEW 模式)
    this._WebCellsPanel.ZZMUKI_EDITION = UID02170AV.IXLELIN_EDITION;
    // Set up for VIEW mode with 15 rows per page. WxfLook_Up is set only after the panel's own
    // OnInit.
    this._WebCellsPanel.Name = "Wxf";
    this._WebCellsPanel.UID_CODE = UID_CODE;
    this._WebCellsPanel.USQL_CODE = "QID02170A";
    this._WebCellsPanel.STATUS_CODE = "VIEW";
    this._WebCellsPanel.IsRender = true;
    this._WebCellsPanel.DbName = this.DbName;
    this._WebCellsPanel.PageSize = 15;
    this._WebCellsPanel.OnInit(objHttpContext);
    this._WebCellsPanel.WxfLook_Up = true;

    // USQL_CODE was just set to a non-empty value, so the list panel is added here. Render repeats
    // this check before filtering.
    if (this._WebCellsPanel.USQL_CODE != "") {
      oWindow.AddWxfPanel(this._WebCellsPanel);
    }


    oWindow.DbName = this.DbName;
    oWindow.OnInit(objHttpContext);
      }
    /// <summary>
    /// Needs OnInit and any Entity or lookup assignments to come first, because the toolbar and the
    /// list read them here.
    /// </summary>
    public void Render(System.Web.UI.HtmlTextWriter objTextWriter) {
      // The view status comes from the cells panel, and the stage from the value read in OnInit.
      objWebPanels.setValue(UID_CODE, "view_status", this._WebCellsPanel.VIEW_STATUS);
      objWebPanels[UID_CODE, "stage"] = this.ZZVIEW_STAGEU_CODE; 
      
      //WebBTNS
      //顯示按鈕
      dbToolbar datTBTNS = new dbToolbar();
      // The basic toolbar is the one added to the window.
      datTBTNS.BTNS_CODE = "BASIC;";
      datTBTNS.UID_CODE = UID_CODE;      //2015-05-27
      datTBTNS.Trans = Trans;      //2015-05-27

      // Which buttons appear depends on the entity's DATA_STATUS_CODE, so the entity must be set
      // before Render.
      datTBTNS.DATA_STATUS_CODE = this._UID02170AEntity.DATA_STATUS_CODE;
      datTBTNS.Process();
      objWebBTNS = datTBTNS.XWebBTNS;

      ZZBTNS datBTNS = new ZZBTNS();
      datBTNS.BTNS_CODE = "UID02170A_FUNS;Basic_VFS";
      datBTNS.UID_CODE = UID_CODE;
      datBTNS.BTN_CLASS_CODE = "FUNS";
      datBTNS.Trans = Trans;      //2015-05-27
      datBTNS.DATA_STATUS_CODE = this._UID02170AEntity.DATA_STATUS_CODE;
      datBTNS.Process();

      ZZBTNS datADVANCE = new ZZBTNS();
      datADVANCE.BTNS_CODE = "ADVANCE;UID02170A";
      datADVANCE.UID_CODE = UID_CODE;
      datADVANCE.BTN_CLASS_CODE = "PRINT";
      datADVANCE.VIEW_STAGEU_CODE = this.ZZVIEW_STAGEU_CODE;
      datADVANCE.Trans = Trans;      //2015-05-27
      datADVANCE.DATA_STATUS_CODE = this._UID02170AEntity.DATA_STATUS_CODE;
      datADVANCE.Process();

      oWindow.AddToolBar(objWebBTNS);

      // The stage caption shows the current stage, whether or not it was attached to the form.
      this.objVENTPTM_USTAGE_CODE.Text = this.ZZVIEW_STAGEU_CODE;
      
      //現行畫面狀態
      _STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
      // The view values are written back so that the next request's OnInit can read them.
      this._STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;

      oWindow.VIEW_STATUS_CODE = this.ZZVIEW_STATUS_CODE;
      oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
      this._WebCellsPanel.Trans = this.Trans;
      this._WebCellsPanel.VIEW_STATUS_CODE = this.ZZVIEW_STATUS_CODE;
      this._WebCellsPanel.VIEW_STAGEU_CODE = this.ZZVIEW_STAGEU_CODE;

      this._WebCellsPanel.ZZEventArgs = this.ZZEventArgs;
      // The list is pointed at the entity's PK_DATA.
      this._WebCellsPanel.Pointer_Value = this._UID02170AEntity.PK_DATA;

      if (_WebCellsPanel.USQL_CODE != "") {
        //Set WebOption & QuickField
          if (_WebOption.Text != "" && _WebLookup.Text != "") {
              // The built value is ";VENTPTM.VENTP_CODE;VENTPTM.VENTP_NAME01", the same columns
              // offered in the option list.
              String ZZLOOKUP_ANY_COLUMN_value = ";VENTPTM.VENTP_CODE";
            ZZLOOKUP_ANY_COLUMN_value += ";VENTPTM.VENTP_NAME01";
              // Logged at Error level each time a filter is about to be added.
              ZZTrace.Error(ZFILE_NAME, "lookup_xxxxxx" + _WebOption.Text);
              
              // Option text containing ";" is passed on as a column list. Exactly
              // "ZZLOOKUP_ANY_COLUMN" expands to both columns. Any other value is one column with
              // an empty label. Example: option "VENTPTM.VENTP_NAME01" with search "abc" gives
              // AddXWhereClause("", "VENTPTM.VENTP_NAME01", "abc").
              if (_WebOption.Text.IndexOf(";") >= 0){
                    _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
              } else if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN") {
                _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", ZZLOOKUP_ANY_COLUMN_value, _WebLookup.Text);
              } else {
                _WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
              }
            }
      }

      // The list is processed only after its filter and pointer are set.
      _WebCellsPanel.Process();

      // The window gets the status store, the connection and the exceptions just before it writes
      // the page.
      oWindow.WindowsStatus = _STATUS_DATA;
      oWindow.UID_CODE = "UID02170A";
      oWindow.Template = "";
      oWindow.Trans = Trans;
      oWindow.Exceptions = Exceptions;
      oWindow.Render(objTextWriter);
    }

    #region "Getter and Setter"

    /// <summary>
    /// Replacing the entity changes what getValue shows and what Render passes to the toolbars and
    /// the list pointer.
    /// </summary>
    public UID02170AE Entity {
      get {return this._UID02170AEntity; }
      set { this._UID02170AEntity = value;}
    }

    /// <summary>
    /// Sets the quick-search text that Render turns into a list filter.
    /// </summary>
    public string ZZLookup {
      get { return _WebLookup.Text; }
      set { this._WebLookup.Text = value; }
    }

    /// <summary>
    /// Sets the chosen column that Render checks for ";" or for ZZLOOKUP_ANY_COLUMN.
    /// </summary>
    public string ZZWebOption {
      get { return _WebOption.Text; }
      set { this._WebOption.Text = value; }
    }    

    /// <summary>
    /// OnInit replaces these panels, so a value set before OnInit is lost.
    /// </summary>
    public WebPanels ZZPanels {
      get { return this.objWebPanels; }
      set { this.objWebPanels = value; } 
    }    

    public string DbName {
      get { return _DbName; }
      set { _DbName = value; }
    }

    /// <summary>
    /// Filled from the status store in OnInit and used to index the live-session data.
    /// </summary>
    public string ZZLiveBlock {
      get { return _ZZLiveBlock; }
      set { _ZZLiveBlock = value; }
    }

    public string ZZLOGON_ID {
      get { return _ZZLOGON_ID; }
      set { _ZZLOGON_ID = value; }
    }
        
    public string ZZEventOpts {
      get { return _ZZEventOpts; }
      set { _ZZEventOpts = value; }
    }


    /// <summary>
    /// Read in OnInit and written back to the status store in Render.
    /// </summary>
    public string ZZVIEW_STATUS_CODE {
      get { return _ZZVIEW_STATUS_CODE; }
      set { _ZZVIEW_STATUS_CODE = value; }
    }

    public string ZZVIEW_STAGEU_CODE {
      get { return _ZZVIEW_STAGEU_CODE; }
      set {_ZZVIEW_STAGEU_CODE = value; }
    }

    public string ZZEventStatus {
      get { return _ZZEventStatus; }
      set { _ZZEventStatus = value; }
    }    

    public string ZZEventStage {
      get { return _ZZEventStage; }
      set { _ZZEventStage = value;}
    }

    public string ZZEventArgs {
      get { return _ZZEventArgs; }
      set { _ZZEventArgs = value; }
    }

    public string LOGON_LANG {
      get { return _LOGON_LANG; }
      set { _LOGON_LANG = value; }
    }

    public string ATVT_CODE {
      get { return _ATVT_CODE; }
      set { _ATVT_CODE = value; }
    } 

    /// <summary>
    /// Starts as "NONE". The toolbars in Render read the entity's own DATA_STATUS_CODE, not this
    /// one.
    /// </summary>
    public string DATA_STATUS_CODE {
      get { return _DATA_STATUS_CODE; }
      set { _DATA_STATUS_CODE = value; }
    }

    #endregion
  }
}
