/*
 * A row of table VENTPTM in which every property carries an AttributeMapping naming the column of
 * the same name. Strings start as "" rather than null, the two DateTime columns start at
 * DateTime.MinValue and ZSECURITY_RIGHT starts at 0, so an entity that nothing has been assigned
 * to holds those values.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>
    /// A row of VENTPTM, the transport suppliers; VENTP_CODE is the key.
    /// </summary>
    public class VENTPTMEntity : EntityObject
    {
        /// <summary>
        /// As the only PrimaryKey property, it alone selects the row when an entity is read,
        /// updated or deleted by key.
        /// </summary>
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "VENTP_CODE", PrimaryKey = true)]
        public string VENTP_CODE { get; set; } = "";
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "VENTP_NAME01")]
        public string VENTP_NAME01 { get; set; } = "";
        /// <summary>
        /// Left unset, this stays DateTime.MinValue, which XConvert.ToDateTimeString turns into ""
        /// rather than a year-one date.
        /// </summary>
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE { get; set; }
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "ZADD_USER")]
        public string ZADD_USER { get; set; } = "";
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE { get; set; }
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER { get; set; } = "";
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1 { get; set; } = "";
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2 { get; set; } = "";
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3 { get; set; } = "";
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4 { get; set; } = "";
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5 { get; set; } = "";
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6 { get; set; } = "";
        [AttributeMapping(TableName = "VENTPTM", ColumnName = "ZSECURITY_RIGHT")]
        public int ZSECURITY_RIGHT { get; set; }
    }
}
