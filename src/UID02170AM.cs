/*
 * Business logic for the UID02170A panel, which reads and maintains VENTPTM rows keyed by
 * VENTP_CODE with one name field, VENTP_NAME01. After the base properties Trans, ZZLiveBlock and
 * ZZLOGON_ID are set, Initialize must run, because it hands them to the helper objects and loads
 * data rights for VENTPTM. Each data operation first asks _DocsPermission for the program right it
 * needs. Failures are reported by adding LogisticException entries to the entity's Exceptions list
 * and returning the same entity, not by throwing. Search fills a grid from query QID02170A,
 * Retrieves steps through single records ordered by VENTP_CODE, and AddNew, Update and Delete
 * write through Trans.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Reflection;

using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

using Ixlelin.Entity;

using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
	/*
	 * UID02170A - 運輸供應商檔
	 */
	public class UID02170AM : BLogic
	{
		/// <summary>
		/// Tag passed to ZZTrace.Debug so trace lines from this class can be told apart.
		/// </summary>
		const string ZFILE_NAME    = "UID02170AM";
		const string IXLELIN_EDITION = "MIN";

		/// <summary>
		/// Overwritten by Update and Delete on every call; Retrieves declares its own local with
		/// the same name instead.
		/// </summary>
		private CriteriaRetrieve objRetrieveEntity; 
		private List<EntityObject> objEntityContainer;
		/// <summary>
		/// Reassigned by Retrieves, Update and Delete, so it only holds the condition of the latest
		/// call.
		/// </summary>
		private Condition objCondition;
		/// <summary>
		/// Supplies per-column defaults for Default; the constructor gives it the program code.
		/// </summary>
		private ZZDefault objDefault = new ZZDefault();
	    /// <summary>
	    /// Row-level rights on VENTPTM: it adds restrictions to retrieve, update and delete
	    /// conditions and supplies the security codes stamped on new rows.
	    /// </summary>
	    private ZZDataPermission _DataPermission = new ZZDataPermission();
		/// <summary>
		/// Program-level rights, checked with the actions ACCESS, ADDNEW, UPDATE and DELETE.
		/// </summary>
		private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
		/// <summary>
		/// Read only for the ZZOrderByAsc switch that sets the navigation direction in Retrieves.
		/// </summary>
		private ZZSetting _Setting = new ZZSetting();
		/// <summary>
		/// Formats the ZADD_DATE and ZCHG_DATE values into the display strings on the entity.
		/// </summary>
		private XConvert _Convert = new XConvert();

		public UID02170AM()
		{
			// 程式代號
			objDefault.UID_CODE = "UID02170A";
		}
		/// <summary>
		/// The helpers created in the field initializers have no transaction or logon of their own,
		/// so this must be called before any other method here.
		/// </summary>
		public void		Initialize()
		{
			objDefault.ZZLiveBlock	= this.ZZLiveBlock;
			objDefault.Trans		= this.Trans;
			objDefault.ZZLOGON_ID		= this.ZZLOGON_ID;

			_Convert.ZZLiveBlock	= this.ZZLiveBlock;
			_Convert.Trans			= this.Trans;

			_DataPermission.ZZLiveBlock = this.ZZLiveBlock;
			_DataPermission.Trans		= this.Trans;
			_DataPermission.TABLE_NAME	= "VENTPTM";
			_DataPermission.ZZLOGON_ID	= this.ZZLOGON_ID;
			// Loads the access rights once; AddNew sets the table again and reloads them just
			// before it reads ACCESS_AUTH.
			_DataPermission.DataAccessRight();

			_DocsPermission.ZZLiveBlock = this.ZZLiveBlock;
			_DocsPermission.Trans		= this.Trans;

			_Setting.ZZLOGON_ID	= this.ZZLOGON_ID;
			_Setting.Trans			= this.Trans;
		}
		/// <summary>
		/// Verify single data...
		/// </summary>
		/// 
		public UID02170AE Verify( UID02170AE _Entity )
		{
			// The code is trimmed before the check, so a code of only blanks counts as missing,
			// and the trimmed value stays on the entity that AddNew and Update store.
			_Entity.VENTP_CODE = _Entity.VENTP_CODE.Trim();
			if( Util.IsNullOrEmpty(_Entity.VENTP_CODE) == true){
				// Error Code = "DataMiss" : 資料不完整
			  _Entity.Exceptions.Add( new LogisticException("VENTP_CODE", "DataMiss", "") ); 
			}
			// The name is checked but not trimmed, so blanks in it pass and are saved as entered.
			if( Util.IsNullOrEmpty(_Entity.VENTP_NAME01) == true){
				// Error Code = "DataMiss" : 資料不完整
			  _Entity.Exceptions.Add( new LogisticException("VENTP_NAME01", "DataMiss", "") ); 
			}

			// Both checks always run, so an entity missing both fields comes back with two
			// DataMiss entries on the same instance it was given.
			return _Entity;
		}

		/// <summary>
		/// Verify multiple data...
		/// </summary>
		/// 
		public List<UID02170AE> Verify( List<UID02170AE> _Entitys )
		{
			// The result holds the same entity objects in input order; an empty list gives an
			// empty result.
			List<UID02170AE> _Results = new List<UID02170AE>();

			foreach( UID02170AE _Entity in _Entitys ){
				_Results.Add( Verify(_Entity) );
			}

			return _Results;
		}

		/// <summary>
		/// Setting default value for single data...
		/// </summary>
		/// 
		public UID02170AE Default( UID02170AE _Entity )
		{
		  // getDefault gets the column name and the current value and returns what is stored back
		  // on the entity.
		  _Entity.VENTP_CODE = objDefault.getDefault("VENTP_CODE", _Entity.VENTP_CODE);
		  _Entity.VENTP_NAME01 = objDefault.getDefault("VENTP_NAME01", _Entity.VENTP_NAME01);

			return _Entity;
		}

		/// <summary>
		/// Setting default value for multiple data...
		/// </summary>
		/// 
		public List<UID02170AE> Default( List<UID02170AE> _Entitys )
		{
			List<UID02170AE> _Results = new List<UID02170AE>();

			foreach( UID02170AE _Entity in _Entitys ){
				_Results.Add( Default(_Entity) );
			}

			return _Results;
		}

		///<summary>Search for browse...</summary>
		/// 
		public UID02170AE Search(XEventArgs objEventArgs, UID02170AE _Entity)
		{
			if( _DocsPermission.AccessRight("UID02170A", ZZLOGON_ID, "ACCESS") == false ){
				_Entity.Exceptions.Add( new LogisticException("UID02170A", "NotAccessRight", "") ); return _Entity;
			}

			ZZSQLStatement objSQL = new ZZSQLStatement();
				objSQL.Trans		= this.Trans;
				objSQL.UID_CODE		= "UID02170A";

				objSQL.ZZLiveBlock	= this.ZZLiveBlock;
				// The SQL, and the reader below, are restricted to one row more than the requested
				// Top.
				objSQL.Restrict = objEventArgs.Top + 1;
				// Process loads the statement for query QID02170A into objSQL.oZZQLite, which the
				// next lines filter and build.
				objSQL.Process("QID02170A");

			ZZQLite objZZQLite = objSQL.oZZQLite;
					// The three filter pairs come from the event data as field T1..T3 with value
					// V1..V3.
					objZZQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);
					objZZQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);
					objZZQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);
			// Make builds SQLStatement from the base query plus the filters added above.
			objZZQLite.Make();

			QueryRows objCmd = new QueryRows(Trans);
			objCmd.CommandText = objZZQLite.SQLStatement;
			objCmd.Top = objSQL.Restrict;
			objCmd.Open();

			Wxf oWxf = new Wxf();
			// The grid's columns are declared in mapping order, and declaration must be closed by
			// XDeclareFinal before the first AddNew.
			oWxf.XDeclareStart();
			foreach( AttributeMapping am in objZZQLite.AttributeMappings ) {
				AttributeMapping item = am;
			    oWxf.XDeclare(item);
			}
			oWxf.XDeclareFinal();

			ZZCOLUMN zzColumn = new ZZCOLUMN();
			zzColumn.Trans = Trans;

			string PK_DATA;
			while( objCmd.EOF == false ){
				PK_DATA = "";
				oWxf.AddNew();

				Object colValue;
				int Index=0;
				// Reader columns are read by position while grid cells are set by name, so the
				// query's select order must match the order of AttributeMappings.
				foreach( AttributeMapping am in objZZQLite.AttributeMappings ) {
					AttributeMapping item = am;
					colValue = objCmd[Index];
					oWxf[item.Name] = colValue;

					// Looks up column metadata for this table and column, which sets PK_COLUMN_BIT
					// for the check below.
					zzColumn.getDefault(item.TableName, item.ColumnName);
					// Check PK_COLUMN_BIT is true...
					if( zzColumn.PK_COLUMN_BIT == true ){
						if(PK_DATA != "") PK_DATA += "|";
						// Each key column becomes Base64 of "COLUMN=value", and several key
						// columns are joined with "|"; for example key VENTP_CODE with value A01
						// is encoded from the text "VENTP_CODE=A01".
						PK_DATA += ZZGeneral.Base64Encoder(item.ColumnName + "=" + colValue );
					}
					Index++;
				}

				oWxf.PK_DATA = PK_DATA;
				// Update commits the row opened by AddNew together with its PK_DATA before the
				// reader moves on.
				oWxf.Update();

				objCmd.MoveNext();
			}

			objCmd.Close();

			_Entity.Wxf = oWxf;
			return _Entity;
		}  

		/// <summary>
		/// Retrieves values for single data..for Detail Panel
		/// </summary>
		/// 
		public UID02170AE Retrieves(XEventArgs objEventArgs, UID02170AE _Entity)
		{	
			System.Collections.Generic.List<UID02170AE> _Results = new System.Collections.Generic.List<UID02170AE>();

			if( _DocsPermission.AccessRight("UID02170A", ZZLOGON_ID, "ACCESS") == false ){
				_Entity.Exceptions.Add( new LogisticException("UID02170A", "NotAccessRight", "") ); return (_Entity);
			}

			// Set Search Limit...
			CriteriaRetrieve objRetrieveEntity = new CriteriaRetrieve(typeof(VENTPTMEntity));
			// Caps the number of rows read; only the first is used further down.
			objRetrieveEntity.Top = objEventArgs.Top;

			// Build an basic search condition...
			objCondition = objRetrieveEntity.NewCondition();

			// The switch decides what "forward" means: ascending by VENTP_CODE when YES, which is
			// also the default.
			bool isOrderByAsc = _Setting.getBoolean("ZZOrderByAsc", "YES");
			switch( objEventArgs.UDEF_CODE ){
				case "FIRST"	: objRetrieveEntity.OrderBy( "VENTP_CODE", (isOrderByAsc) ); break;
				// LAST sorts opposite to the configured direction, so the first row returned is
				// the last record.
				case "LAST"		: objRetrieveEntity.OrderBy( "VENTP_CODE", (!isOrderByAsc) ); break;

				case "NEXT" :
					// A non-empty P_DATA replaces VENTP_CODE as the position to move on from. For
					// example, ascending with code B gives VENTP_CODE > B ordered ascending, so
					// the first row is the next code.
					if( _Entity.P_DATA == "" ){
						if( isOrderByAsc == true ){	objCondition.GreaterThan("VENTP_CODE", _Entity.VENTP_CODE ); 
						}else{										objCondition.LessThan("VENTP_CODE", _Entity.VENTP_CODE ); 
						}
					}else{
						if( isOrderByAsc == true ){	objCondition.GreaterThan("VENTP_CODE", _Entity.P_DATA );
						}else{										objCondition.LessThan("VENTP_CODE", _Entity.P_DATA ); 
						}
					}

					objRetrieveEntity.OrderBy( "VENTP_CODE", isOrderByAsc );
				break;
        
				case "PREV" :
					if( isOrderByAsc == true ){	objCondition.LessThan("VENTP_CODE", _Entity.VENTP_CODE ); 
					}else{										objCondition.GreaterThan("VENTP_CODE", _Entity.VENTP_CODE ); 
					}
					// PREV also sorts against the configured direction, so the nearest earlier
					// record comes first.
					objRetrieveEntity.OrderBy( "VENTP_CODE", (!isOrderByAsc) );
				break;
        
				// CANCEL adds no condition, so it reads from the start of the configured order.
				case "CANCEL":
					objRetrieveEntity.OrderBy( "VENTP_CODE", isOrderByAsc );

				break;

				case "LOOKUP":
					ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
					ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);
					String LOOKUP_COLUMN_NAME = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
					String LOOKUP_DATA = objEventArgs.Data["LOOKUP_DATA"];
					LOOKUP_COLUMN_NAME = LOOKUP_COLUMN_NAME + ";";
					String [] ArrayColumnName = LOOKUP_COLUMN_NAME.Split(';');

					// The appended ";" makes the last split element always an empty string, so a
					// single name with no separator still yields its column plus one empty entry.
					// Empty entries pass this filter; only non-empty names that, without their table
					// prefix, are not public properties of VENTPTMEntity (case-insensitive) are skipped.
					for(int i=0; i<ArrayColumnName.Length; i++) {
						String tmpColumn = ArrayColumnName[i];
						if( tmpColumn != "" && IsEntityColumn(tmpColumn) == false ){
							ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME skipped...[" + tmpColumn);
							continue;
						}
						// With more than one entry in the event data each column gets its own
						// sub-condition from NewCondition; otherwise every column is added
						// straight to the base condition.
						if( objEventArgs.Data.Count > 1 ){ // multi column lookup with Equal
							Condition objColumnCondition = objCondition.NewCondition();
							objColumnCondition.Expression(tmpColumn, LOOKUP_DATA);
						}
						else{ // multi column lookup default
							objCondition.Expression(tmpColumn, LOOKUP_DATA);
						}
					}
					objRetrieveEntity.OrderBy( "VENTP_CODE", isOrderByAsc );
				break;

				case "ACTIVETAB":
					// An empty code adds no filter here, so the first record in the configured
					// order is returned.
					if( _Entity.VENTP_CODE != "" )	objCondition.Equals("VENTP_CODE", _Entity.VENTP_CODE );
					objRetrieveEntity.OrderBy( "VENTP_CODE", isOrderByAsc );

				break;
        
				default :
					if( _Entity.VENTP_CODE != "" )	objCondition.Equals("VENTP_CODE", _Entity.VENTP_CODE );
					objRetrieveEntity.OrderBy( "VENTP_CODE", isOrderByAsc );
				break;       
			}

			// Data-permission restrictions are added to the same condition after the navigation
			// criteria, so both apply to the query.
			_DataPermission.AccessCondition(objCondition);
      

			List<VENTPTMEntity> objEntityContainer = Trans.RetrieveEntitys<VENTPTMEntity>( objRetrieveEntity );
			ZZTrace.Debug(ZFILE_NAME, "...123456...[" + objEntityContainer.Count );
			// Check retrieved record count=0 then responsed 'xxxBOF'...
			if( objEntityContainer.Count == 0 && objEventArgs.UDEF_CODE=="NEXT" ){
				// Error Code = "DataEOF" : 資料讀取已結束
				_Entity.Exceptions.Add( new LogisticException("VENTP_CODE", "DataEOF", "DataEOF") ); 
				return (_Entity);
			}
			else if( objEntityContainer.Count == 0 && objEventArgs.UDEF_CODE=="PREV" ){
				// Error Code = "DataBOF" : 資料讀取已開頭
				_Entity.Exceptions.Add( new LogisticException("VENTP_CODE", "DataBOF", "DataBOF") ); 
				return (_Entity);
			}
			// Check retrieved record count=0 then responsed 'Blank'...
			else if( objEntityContainer.Count == 0 && ( objEventArgs.UDEF_CODE=="FIRST" || objEventArgs.UDEF_CODE=="LAST" ) ){
				// Error Code = "DataBlank" : 查無資料
				_Entity.Exceptions.Add( new LogisticException("VENTP_CODE", "DataBlank", "DataBlank") ); 
				return (_Entity);
			}


			// LOOKUP and ACTIVETAB with no row return the entity as it came, with no exception; of
			// the other codes only CANCEL marks it Verified.
			if( objEntityContainer.Count == 0 && objEventArgs.UDEF_CODE=="LOOKUP" ){
			}
			else if( objEntityContainer.Count == 0 && objEventArgs.UDEF_CODE=="ACTIVETAB" ){
			}	
			else if( objEntityContainer.Count == 0 ){
				if( objEventArgs.UDEF_CODE == "CANCEL" )	_Entity.DATA_STATUS_CODE = "Verified";	// Goto DisplayMode
			}
			else{
				// Only the first row is used; because of the ordering chosen above it is the
				// nearest record in the requested direction.
				VENTPTMEntity objEntity = (VENTPTMEntity)objEntityContainer[0];

				ZZTrace.IXLELIN_DEBUG_LOG = true;
				_Entity.VENTP_CODE = objEntity.VENTP_CODE;
				_Entity.VENTP_NAME01 = objEntity.VENTP_NAME01;
				// Audit and security fields go to the U-prefixed display properties, and dates
				// become strings.
				_Entity.UZADD_DATE = _Convert.ToDateTimeString( objEntity.ZADD_DATE );
				_Entity.UZADD_USER = objEntity.ZADD_USER;
				_Entity.UZCHG_DATE = _Convert.ToDateTimeString( objEntity.ZCHG_DATE );
				_Entity.UZCHG_USER = objEntity.ZCHG_USER;
				_Entity.USECURITY_CODE1 = objEntity.ZSECURITY_CODE1;
				_Entity.USECURITY_CODE2 = objEntity.ZSECURITY_CODE2;
				_Entity.USECURITY_CODE3 = objEntity.ZSECURITY_CODE3;
				_Entity.USECURITY_CODE4 = objEntity.ZSECURITY_CODE4;
				_Entity.USECURITY_CODE5 = objEntity.ZSECURITY_CODE5;
				_Entity.USECURITY_CODE6 = objEntity.ZSECURITY_CODE6;


				// Goto DisplayMode
				_Entity.DATA_STATUS_CODE = "Verified";

			}
			return (_Entity);
		}

		/// <summary>
		/// Add New for single data...
		/// </summary>
		/// 
		public UID02170AE AddNew( UID02170AE _Entity )
		{
			System.Collections.Generic.List<UID02170AE> _Results = new System.Collections.Generic.List<UID02170AE>();

			if( _DocsPermission.AccessRight("UID02170A", ZZLOGON_ID, "ADDNEW") == false ){
				_Entity.Exceptions.Add( new LogisticException("UID02170A", "NotAddnewRight", "") ); return _Entity;
			}

			// The action code is set before Verify, so it is on the entity even if validation
			// fails.
			_Entity.ATVT_CODE = "ADDNEW";

			_Entity = Verify(_Entity);          

			// Any exception stops the add, including entries already on the entity when it was
			// passed in.
			if( _Entity.Exceptions.Count > 0 ){ return _Entity; }

			VENTPTMEntity objEntity = new VENTPTMEntity();
			ZZHDKeyLib zzHDKeyLib = new ZZHDKeyLib();
	            zzHDKeyLib.Trans		= this.Trans;

			objEntity.VENTP_CODE = _Entity.VENTP_CODE; 
	        Trans.RetrieveEntity(objEntity);

	        // Verified after the key lookup means a row with this code already exists; the code is
	        // put in the message.
	        if ( objEntity.Verified == true ){
				// Error Code = "DataExist" : 資料已存在
				_Entity.Exceptions.Add( new LogisticException("VENTP_CODE", "DataExist", _Entity.VENTP_CODE) ); 
				return _Entity;
	        }

			objEntity.ZADD_DATE = DateTime.Now;
			objEntity.ZADD_USER = ZZLOGON_ID;

			_DataPermission.TABLE_NAME		= "VENTPTM";
			// The rights are reloaded for VENTPTM so that ACCESS_AUTH gives the security codes and
			// right for the new row.
			_DataPermission.DataAccessRight();

			objEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
			objEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
			objEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
			objEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
			objEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
			objEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
			objEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");


			_Entity.UZADD_DATE = _Convert.ToDateTimeString( objEntity.ZADD_DATE );
			_Entity.UZADD_USER = objEntity.ZADD_USER;
			// On a new row the change stamps were never set, so whatever the entity's defaults are
			// is copied back.
			_Entity.UZCHG_DATE = _Convert.ToDateTimeString( objEntity.ZCHG_DATE );
			_Entity.UZCHG_USER = objEntity.ZCHG_USER;
			_Entity.USECURITY_CODE1 = objEntity.ZSECURITY_CODE1;
			_Entity.USECURITY_CODE2 = objEntity.ZSECURITY_CODE2;
			_Entity.USECURITY_CODE3 = objEntity.ZSECURITY_CODE3;
			_Entity.USECURITY_CODE4 = objEntity.ZSECURITY_CODE4;
			_Entity.USECURITY_CODE5 = objEntity.ZSECURITY_CODE5;
			_Entity.USECURITY_CODE6 = objEntity.ZSECURITY_CODE6;

			objEntity.VENTP_CODE = _Entity.VENTP_CODE; 
			objEntity.VENTP_NAME01 = _Entity.VENTP_NAME01;
			// Code and name are set last, just before SaveChanges writes the new row.
			Trans.SaveChanges(objEntity);

			_Entity.DATA_STATUS_CODE = "Verified";

			return _Entity;
		}

		/// <summary>
		/// Update exist data...
		/// </summary>
		///
		public UID02170AE Update( UID02170AE _Entity )
		{
			System.Collections.Generic.List<UID02170AE> _Results = new System.Collections.Generic.List<UID02170AE>();

			if( _DocsPermission.AccessRight("UID02170A", ZZLOGON_ID, "UPDATE") == false ){
				_Entity.Exceptions.Add( new LogisticException("UID02170A", "NotUpdateRight", "") ); return _Entity;
			}

			_Entity.ATVT_CODE = "UPDATE";

			// An empty code is flagged here and again by Verify, so it ends with two DataMiss
			// entries.
			if( _Entity.VENTP_CODE == "" ){
			  _Entity.Exceptions.Add( new LogisticException("VENTP_CODE", "DataMiss", "") ); 
			}

			_Entity = Verify(_Entity);          

			if( _Entity.Exceptions.Count > 0 ){ return _Entity; }

			objRetrieveEntity = new CriteriaRetrieve( typeof(VENTPTMEntity) );
			objCondition = objRetrieveEntity.NewCondition();
			// The lookup is by exact code, and the data-permission helper then adds its update
			// restrictions to this condition.
			objCondition.Equals("VENTP_CODE", _Entity.VENTP_CODE );
			// DataPermission Control...
			_DataPermission.UpdateCondition(objCondition);

			// A null result and an unverified result both end in DataNotFd with nothing saved.
			EntityObject anEntityObject = Trans.RetrieveEntity( objRetrieveEntity );
			if( anEntityObject != null ){
				VENTPTMEntity objEntity = (VENTPTMEntity)anEntityObject;
				if( objEntity.Verified == true ){
					objEntity.ZCHG_DATE = DateTime.Now;
					objEntity.ZCHG_USER = ZZLOGON_ID;

					// The code is the one the row was found by, so only the name and change stamps
					// actually change; the add stamps are kept.
					objEntity.VENTP_CODE = _Entity.VENTP_CODE; 
					objEntity.VENTP_NAME01 = _Entity.VENTP_NAME01;
					Trans.SaveChanges(objEntity);

					// Values are copied back after saving so the display shows the stored change
					// stamps.
					_Entity.UZADD_DATE = _Convert.ToDateTimeString( objEntity.ZADD_DATE );
					_Entity.UZADD_USER = objEntity.ZADD_USER;
					_Entity.UZCHG_DATE = _Convert.ToDateTimeString( objEntity.ZCHG_DATE );
					_Entity.UZCHG_USER = objEntity.ZCHG_USER;
					_Entity.USECURITY_CODE1 = objEntity.ZSECURITY_CODE1;
					_Entity.USECURITY_CODE2 = objEntity.ZSECURITY_CODE2;
					_Entity.USECURITY_CODE3 = objEntity.ZSECURITY_CODE3;
					_Entity.USECURITY_CODE4 = objEntity.ZSECURITY_CODE4;
					_Entity.USECURITY_CODE5 = objEntity.ZSECURITY_CODE5;
					_Entity.USECURITY_CODE6 = objEntity.ZSECURITY_CODE6;

					_Entity.DATA_STATUS_CODE = "Verified";

				}else{
					// Error Code = "DataNotFd" : 欲更改的資料不存在
					_Entity.Exceptions.Add( new LogisticException("VENTP_CODE", "DataNotFd", "") ); 
				}
			}else{
				// Error Code = "DataNotFd" : 欲更改的資料不存在
				_Entity.Exceptions.Add( new LogisticException("VENTP_CODE", "DataNotFd", "") ); 
			}

			return _Entity;
		}

		/// <summary>
		/// Delete exist data...
		/// </summary>
		/// 
		public UID02170AE Delete( UID02170AE _Entity )
		{
			System.Collections.Generic.List<UID02170AE> _Results = new System.Collections.Generic.List<UID02170AE>();

			if( _DocsPermission.AccessRight("UID02170A", ZZLOGON_ID, "DELETE") == false ){
				_Entity.Exceptions.Add( new LogisticException("UID02170A", "NotDeleteRight", "") ); return _Entity;
			}

			_Entity.ATVT_CODE = "DELETE";

			// Delete skips Verify and returns at once on an empty code, so a missing name never
			// blocks a delete.
			if( _Entity.VENTP_CODE == "" ){
			  _Entity.Exceptions.Add( new LogisticException("VENTP_CODE", "DataMiss", "") );
			  return _Entity; 
			}

			objRetrieveEntity = new CriteriaRetrieve( typeof(VENTPTMEntity) );
			objCondition = objRetrieveEntity.NewCondition();
			objCondition.Equals("VENTP_CODE", _Entity.VENTP_CODE );
			// DataPermission Control...
            _DataPermission.DeleteCondition(objCondition);

			EntityObject anEntityObject = Trans.RetrieveEntity( objRetrieveEntity );
			if( anEntityObject != null ){
			  // check the delete data can be found in the database
			  if( anEntityObject.Verified == true ){
				  // On success the entity comes back with no new exception and its
				  // DATA_STATUS_CODE unchanged.
				  Trans.DeleteEntity(anEntityObject);
			  }
			  else {
				   // Error Code = "DataNotFd" : 欲更改的資料不存在	
				   _Entity.Exceptions.Add(new LogisticException("VENTP_CODE", "DataNotFd", ""));
				   return _Entity;
			  }
			}
			else{
				// Error Code = "DataNotFd" : 欲更改的資料不存在
				_Entity.Exceptions.Add( new LogisticException("VENTP_CODE", "DataNotFd", "") ); 
			}

			return _Entity;
		}

		/// <summary>
		/// UserDefine...
		/// </summary>
		/// 
		public UID02170AE UserDefine( XEventArgs cMethod, UID02170AE _Entity )
		{
			// No user-defined action is handled; the entity is returned unchanged.
			return (_Entity);
		}

		/// <summary>
		/// For "VENTPTM.VENTP_NAME01" the last dot is at index 7, so the property name starts at 8;
		/// with no dot LastIndexOf gives -1 and the whole string is used.
		/// </summary>
		private static bool IsEntityColumn( string columnName )
		{
			// Matching ignores case and the table prefix, so "ventp_code" and "VENTPTM.VENTP_CODE" are
			// accepted as lookup columns.
			return typeof(VENTPTMEntity).GetProperty( columnName.Substring( columnName.LastIndexOf('.') + 1 ),
				BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase ) != null;
		}




  }
}
