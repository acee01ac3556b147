using System;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// Controller for a single-record screen keyed by VENTP_CODE. Each handler passes the view's
    /// entity to the model, and copies the model's result back into the view only when the model
    /// reports success. Every handler ends by copying the result's exceptions to the view.
    /// </summary>
    public class UID02170AUI:BaseAction
    {
        /// <summary>
        /// Tag passed as the source name on every ZZTrace call in this class.
        /// </summary>
        private const string ZFILE_NAME = "UID02170AC";
        private const string IXLELIN_EDITION = "MIN";
        /// <summary>
        /// Argument bag filled by OnRetrieve and OnUserDef before each model call. Because it is a
        /// field, entries set by one call stay in it for later calls on the same instance.
        /// </summary>
        private XEventArgs _XEventArgs = new XEventArgs();

        /// <summary>
        /// Model object. Process gives it the transaction and live block and calls Initialize on it
        /// before calling base.Process.
        /// </summary>
        private UID02170AM _UID02170AM = new UID02170AM();
        private WebLookup objWebLookup = new WebLookup();
        private WebOption objWebOption = new WebOption();
        /// <summary>
        /// Only its VIEW_STATUS is set, in the ACTIVETAB branch of OnRetrieve.
        /// </summary>
        private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
        private ZZCaptions _Captions = new ZZCaptions();
        /// <summary>
        /// View object that holds the posted state, the current entity and its exceptions. OnInit
        /// reads from it, the handlers write back to it, and Render draws it.
        /// </summary>
        private UID02170AV _UID02170AV = new UID02170AV();

        public UID02170AUI()
        {
        }

        #region override BaseAction
        /// <summary>
        /// cDefined_Code chooses how the query input is prepared. LOOKUP builds search arguments,
        /// PICKUP decodes a posted key and ACTIVETAB restores saved panel state. Any other code,
        /// such as "NEXT" from OnDelete, goes to the model with the entity as it stands.
        /// </summary>
        public override void OnRetrieve(string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            // The PICKUP and ACTIVETAB branches write the key into poEntity, which is the entity
            // that Retrieves receives.
            UID02170AE poEntity = _UID02170AV.Entity;
            //------------------------------------
            if (cDefined_Code == "LOOKUP")
            {
                // An empty ZZWebOption means no column was chosen; the else branch then searches
                // on VENTP_CODE.
                if (_UID02170AV.ZZWebOption != "")
                {
                    // A named column is passed through as the lookup column and saved in the panel
                    // state, so ACTIVETAB can restore it later.
                    if (_UID02170AV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
                    {
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02170AV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02170AV.ZZWebOption;
                        //傳遞狀態值
                        _UID02170AV.ZZPanels["UID02170A", "lookup"] = _UID02170AV.ZZLookup;
                        _UID02170AV.ZZPanels["UID02170A", "column"] = _UID02170AV.ZZWebOption;
                    }
                    else
                    {
                        // ZZLOOKUP_ANY_COLUMN is expanded into a ';'-prefixed column list; after
                        // both appends the string is ";VENTPTM.VENTP_CODE;VENTPTM.VENTP_NAME01".
                        string lookupStr = "";
                        lookupStr = lookupStr + ";VENTPTM.VENTP_CODE";
                        lookupStr = lookupStr + ";VENTPTM.VENTP_NAME01";
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02170AV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = lookupStr;
                        _UID02170AV.ZZPanels["UID02170A", "lookup"] = _UID02170AV.ZZLookup;
                        // The panel state keeps the marker, not the expanded list. A restored tab
                        // therefore comes back as ZZLOOKUP_ANY_COLUMN and is expanded again on the
                        // next lookup.
                        _UID02170AV.ZZPanels["UID02170A", "column"] = "ZZLOOKUP_ANY_COLUMN";

                    }

                }
                else
                {
                    _XEventArgs.Data["LOOKUP_DATA"] = _UID02170AV.ZZLookup;
                    // Default search column. The panel state below still stores the empty
                    // ZZWebOption, not "VENTP_CODE".
                    _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "VENTP_CODE";
                    //傳遞狀態值
                    _UID02170AV.ZZPanels["UID02170A", "lookup"] = _UID02170AV.ZZLookup;
                    _UID02170AV.ZZPanels["UID02170A", "column"] = _UID02170AV.ZZWebOption;
                }

            }
            else if (cDefined_Code == "PICKUP")
            {
                //===處理由Combo（$p_menu）click回傳過來的資料及$p_tree
                Spliter oSpliter = new Spliter(_UID02170AV.ZZEventOpts);
                // All three settings must be made before Split() is called, because the indexer
                // below reads what Split produced.
                oSpliter.Separator = '|';
                oSpliter.Separatorb = '=';
                oSpliter.DecodeBase64 = true;
                oSpliter.Split();
                // Only the VENTP_CODE pair is used; any other pairs in ZZEventOpts are ignored
                // here.
                poEntity.VENTP_CODE = oSpliter["VENTP_CODE"];
            }
            else if (cDefined_Code == "ACTIVETAB")
            {

                // Reads back the lookup, column and stage values stored under the "UID02170A"
                // panel, so the view matches the tab being reactivated.
                _UID02170AV.ZZLookup = _UID02170AV.ZZPanels["UID02170A", "lookup"];
                _UID02170AV.ZZWebOption = _UID02170AV.ZZPanels["UID02170A", "column"];
                _UID02170AV.ZZEventStage = _UID02170AV.ZZPanels["UID02170A", "stage"];
                oWebWxfPanel.VIEW_STATUS = _UID02170AV.ZZPanels.getVContexts("UID02170A", "view_status");
                //===依『UID02170A.VENTP_CODEXXXValue』值回傳給Input物件的value值
                poEntity.VENTP_CODE = _UID02170AV.ZZPanels["UID02170A", "XVENTP_CODE"];
            }
            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 ");
            // One call serves every code; _XEventArgs carries UDEF_CODE, plus the search data for
            // LOOKUP, so the model can tell the cases apart.
            UID02170AE result = _UID02170AM.Retrieves(_XEventArgs, poEntity);
            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + result.DATA_STATUS_CODE);
            foreach (LogisticException ex in result.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + ex.Name + " - " + ex.Logistic + " - " + ex.Refx);
            }
            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + result.Exceptions.Count);
            ZZTrace.Debug(ZFILE_NAME, result.VENTP_CODE);
            // Both branches do the same work. The view adopts the result only when
            // DATA_STATUS_CODE is "Verified"; an entity starts as "Unproven" until the model
            // changes it.
            if (cDefined_Code == "LOOKUP")
            {
                if (result.DATA_STATUS_CODE == "Verified")
                {
                    _UID02170AV.Entity = result;
                    _UID02170AV.ZZVIEW_STATUS_CODE = _UID02170AV.ZZEventStatus;
                    _UID02170AV.ZZVIEW_STAGEU_CODE = _UID02170AV.ZZEventStage;
                }
            }
            else
            {
                if (result.DATA_STATUS_CODE == "Verified")
                {
                    _UID02170AV.Entity = result;
                    _UID02170AV.ZZVIEW_STATUS_CODE = _UID02170AV.ZZEventStatus;
                    _UID02170AV.ZZVIEW_STAGEU_CODE = _UID02170AV.ZZEventStage;
                }
            }
            // Exceptions reach the view whether or not the record was adopted, so the page can
            // show why a retrieve failed.
            _UID02170AV.Exceptions = result.Exceptions;
        }

        /// <summary>
        /// Commits only when the model returned no exceptions. Otherwise the view keeps its entity,
        /// and Process still closes the context without a commit.
        /// </summary>
        public override void OnDefault()
        {
            UID02170AE result = _UID02170AM.Default(_UID02170AV.Entity);
            if (result.Exceptions.Count == 0)
            {
                // Trans is the context opened in Process, so this handler relies on being called
                // after Process has set it.
                Trans.Commit();
                _UID02170AV.Entity = result;
                _UID02170AV.ZZVIEW_STATUS_CODE = _UID02170AV.ZZEventStatus;
                _UID02170AV.ZZVIEW_STAGEU_CODE = _UID02170AV.ZZEventStage;
            }
            _UID02170AV.Exceptions = result.Exceptions;
        }

        public override void OnUpdate()
        {
            // Same pattern as OnDefault plus trace output: commit and adopt the result only when
            // the exception list is empty.
            UID02170AE result = _UID02170AM.Update(_UID02170AV.Entity);
            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + result.DATA_STATUS_CODE);
            foreach (LogisticException ex in result.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + ex.Name + " - " + ex.Logistic + " - " + ex.Refx);
            }
            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + result.Exceptions.Count);
            if (result.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02170AV.Entity = result;
                _UID02170AV.ZZVIEW_STATUS_CODE = _UID02170AV.ZZEventStatus;
                _UID02170AV.ZZVIEW_STAGEU_CODE = _UID02170AV.ZZEventStage;
            }
            _UID02170AV.Exceptions = result.Exceptions;
        }

        public override void OnAddNew()
        {
            UID02170AE result = _UID02170AM.AddNew(_UID02170AV.Entity);
            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + result.DATA_STATUS_CODE);
            foreach (LogisticException ex in result.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + ex.Name + " - " + ex.Logistic + " - " + ex.Refx);
            }
            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + result.Exceptions.Count);
            if (result.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02170AV.Entity = result;
                _UID02170AV.ZZVIEW_STATUS_CODE = _UID02170AV.ZZEventStatus;
                _UID02170AV.ZZVIEW_STAGEU_CODE = _UID02170AV.ZZEventStage;
            }
            _UID02170AV.Exceptions = result.Exceptions;
        }

        public override void OnDelete()
        {
            // After a successful delete, OnRetrieve("NEXT") loads another record into the view.
            // "NEXT" takes none of the special branches in OnRetrieve.
            UID02170AE result = _UID02170AM.Delete(_UID02170AV.Entity);
            if (result.Exceptions.Count == 0)
            {
                Trans.Commit();
                OnRetrieve("NEXT");
                _UID02170AV.ZZVIEW_STATUS_CODE = _UID02170AV.ZZEventStatus;
                _UID02170AV.ZZVIEW_STAGEU_CODE = _UID02170AV.ZZEventStage;
            }
            // On success this replaces the exceptions that OnRetrieve just stored with the
            // delete's empty list, so retrieve errors after a delete are not kept.
            _UID02170AV.Exceptions = result.Exceptions;
        }

        /// <summary>
        /// Sends the action code, defined code, current view status and sender name to UserDefine.
        /// Unlike the other write handlers, it makes no Commit call.
        /// </summary>
        public override void OnUserDef(string cAction_Code, string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            _XEventArgs.Events = cAction_Code;
            _XEventArgs.STATUS_CODE = _UID02170AV.ZZVIEW_STATUS_CODE;
            _XEventArgs.Sender = "UID02170A";
            UID02170AE result = _UID02170AM.UserDefine(_XEventArgs, _UID02170AV.Entity);
            if (result.Exceptions.Count == 0)
            {
                _UID02170AV.Entity = result;
                _UID02170AV.ZZVIEW_STATUS_CODE = _UID02170AV.ZZEventStatus;
                _UID02170AV.ZZVIEW_STAGEU_CODE = _UID02170AV.ZZEventStage;
                ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
            }
            _UID02170AV.Exceptions = result.Exceptions;
        }


        #endregion

        #region override BaseUI

        /// <summary>
        /// Trans and ZZLiveBlock are given to the model before Initialize, and all of this happens
        /// before base.Process. That way Trans exists when a handler calls Commit.
        /// </summary>
        public override void Process()
        {
            try
            {
                Trans = new StreamContext(DbName);
                Trans.Writeable = true;

                _UID02170AM.Trans = Trans;

                _UID02170AM.ZZLiveBlock = _UID02170AV.ZZLiveBlock;
                _UID02170AM.Initialize();

                base.Process();

                ZZTrace.Debug(ZFILE_NAME, "Process");
            }
            catch (LogisticException ex1)
            {
                // Business exceptions go to the view unchanged, and the context is rolled back. A
                // failure in RollBack is only logged, so the original error still reaches the
                // view.
                _UID02170AV.Exceptions.Add(ex1);
                ZZTrace.Error(ZFILE_NAME, ex1);
                try
                {
                    Trans.RollBack();
                }
                catch (Exception ex2)
                {
                    ZZTrace.Error(ZFILE_NAME, ex2);
                }
            }

            catch (Exception ex)
            {
                // Any other exception is shown to the user only as a generic SystemError entry,
                // while the real exception goes to the error trace.
                _UID02170AV.Exceptions.Add(new LogisticException("UID02170A", "SystemError", ""));
                ZZTrace.Error(ZFILE_NAME, ex);
                try
                {
                    Trans.RollBack();
                }
                catch
                {

                }
            }

            finally
            {
                // Close runs on every path: after a Commit, after a RollBack, or when neither
                // happened.
                Trans.Close();

                ZZTrace.Debug(ZFILE_NAME, "Finally");
            }
        }

        /// <summary>
        /// The view is initialised from the request first. The database name, event args, view
        /// status and logon id are then copied out of it, and setValue is called last.
        /// </summary>
        public override void OnInit(HttpContext objHttpContext)
        {
            _UID02170AV.OnInit(objHttpContext);
            DbName = _UID02170AV.DbName;
            DbName = _UID02170AV.DbName;

            ZZEventArgs = _UID02170AV.ZZEventArgs;
            ZZVIEW_STATUS_CODE = _UID02170AV.ZZVIEW_STATUS_CODE;

            _UID02170AM.ZZLOGON_ID  = _UID02170AV.ZZLOGON_ID;

            _UID02170AV.setValue();
        }

        /// <summary>
        /// getValue runs before Render, so the view is drawn from its current state.
        /// </summary>
        public override void Render(HtmlTextWriter objTextWriter)
        {
            _UID02170AV.getValue();
            _UID02170AV.Render(objTextWriter);
        }

        #endregion
    }
    #region UID02170AE

    /// <summary>
    /// Entity for one VENTPTM row, with VENTP_CODE and VENTP_NAME01 mapped through
    /// AttributeMapping. It also carries status, security and audit fields between the view and the
    /// model.
    /// </summary>
    public class UID02170AE : EntityObject
    {
        #region private field

        private string _VENTP_CODE = "";
        private string _VENTP_NAME01 = "";
        /// <summary>
        /// Public field rather than a property. Handlers check its Count to decide whether to
        /// commit.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();
        private string _DATA_ATVT_CODE = "";
        /// <summary>
        /// Starts as "Unproven". OnRetrieve adopts a result only after the model has set this to
        /// "Verified".
        /// </summary>
        private string _DATA_STATUS_CODE = "Unproven";
        private string _ATVT_CODE = "";
        private string _P_DATA = "";
        private Wxf _Wxf = new Wxf();
        
        private string _USECURITY_CODE1 = "";
        private string _USECURITY_CODE2 = "";
        private string _USECURITY_CODE3 = "";
        private string _USECURITY_CODE4 = "";
        private string _USECURITY_CODE5 = "";
        private string _USECURITY_CODE6 = "";
        /// <summary>
        /// Defaults to 50 when nothing sets it.
        /// </summary>
        private int _USECURITY_RIGHT = 50;
        private string _UZADD_DATE = "";
        private string _UZADD_USER = "";
        private string _UZCHG_DATE = "";
        private string _UZCHG_USER = "";

        #endregion

        #region public field attribute

        [AttributeMapping(TableName = "VENTPTM", ColumnName = "VENTP_CODE")]
        public string VENTP_CODE
        {
            get { return _VENTP_CODE; }
            set { _VENTP_CODE = value; }
        }

        [AttributeMapping(TableName = "VENTPTM", ColumnName = "VENTP_NAME01")]
        public string VENTP_NAME01
        {
            get { return _VENTP_NAME01; }
            set { _VENTP_NAME01 = value; }
        }


        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }
        public string DATA_ATVT_CODE
        {
            get { return _DATA_ATVT_CODE; }
            set { _DATA_ATVT_CODE = value; }
        }
        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }

        public string P_DATA
        {
            get { return _P_DATA; }
            set { _P_DATA = value; }
        }

        public Wxf Wxf
        {
            get { return _Wxf; }
            set { _Wxf = value; }
        }

        /// <summary>
        /// Base64 of "VENTP_CODE=" followed by the code; for code "A1" it is the Base64 of
        /// "VENTP_CODE=A1". It has no setter and follows VENTP_CODE.
        /// </summary>
        public string PK_DATA
        {
            get { return ZZGeneral.Base64Encoder("VENTP_CODE=" + VENTP_CODE); }
        }
        public string USECURITY_CODE1
        {
            get { return _USECURITY_CODE1; }
            set { _USECURITY_CODE1 = value; }
        }
        public string USECURITY_CODE2
        {
            get { return _USECURITY_CODE2; }
            set { _USECURITY_CODE2 = value; }
        }
        public string USECURITY_CODE3
        {
            get { return _USECURITY_CODE3; }
            set { _USECURITY_CODE3 = value; }
        }
        public string USECURITY_CODE4
        {
            get { return _USECURITY_CODE4; }
            set { _USECURITY_CODE4 = value; }
        }
        public string USECURITY_CODE5
        {
            get { return _USECURITY_CODE5; }
            set { _USECURITY_CODE5 = value; }
        }
        public string USECURITY_CODE6
        {
            get { return _USECURITY_CODE6; }
            set { _USECURITY_CODE6 = value; }
        }
        public int USECURITY_RIGHT
        {
            get { return _USECURITY_RIGHT; }
            set { _USECURITY_RIGHT = value; }
        }
        public string UZADD_DATE
        {
            get { return _UZADD_DATE; }
            set { _UZADD_DATE = value; }
        }
        public string UZADD_USER
        {
            get { return _UZADD_USER; }
            set { _UZADD_USER = value; }
        }
        public string UZCHG_DATE
        {
            get { return _UZCHG_DATE; }
            set { _UZCHG_DATE = value; }
        }
        public string UZCHG_USER
        {
            get { return _UZCHG_USER; }
            set { _UZCHG_USER = value; }
        }

        #endregion
    }

    #endregion

}
