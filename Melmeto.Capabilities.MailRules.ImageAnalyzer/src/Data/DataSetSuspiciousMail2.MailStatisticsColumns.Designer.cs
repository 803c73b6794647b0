#pragma warning disable 1591

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("DataSetSuspiciousMail2")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
    public partial class DataSetSuspiciousMail2 : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        [global::System.Serializable()]
        public partial class MailStatisticsDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnID = new global::System.Data.DataColumn("ID", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnID);
                this.columnSender = new global::System.Data.DataColumn("Sender", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSender);
                this.columnTodayCleanImagesSentInternal = new global::System.Data.DataColumn("TodayCleanImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTodayCleanImagesSentInternal);
                this.columnTodayCleanImagesSentExternal = new global::System.Data.DataColumn("TodayCleanImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTodayCleanImagesSentExternal);
                this.columnTodayCleanImagesReceivedInternal = new global::System.Data.DataColumn("TodayCleanImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTodayCleanImagesReceivedInternal);
                this.columnTodayCleanImagesReceivedExternal = new global::System.Data.DataColumn("TodayCleanImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTodayCleanImagesReceivedExternal);
                this.columnTodaySuspectImagesSentInternal = new global::System.Data.DataColumn("TodaySuspectImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTodaySuspectImagesSentInternal);
                this.columnTodaySuspectImagesSentExternal = new global::System.Data.DataColumn("TodaySuspectImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTodaySuspectImagesSentExternal);
                this.columnTodaySuspectImagesReceivedInternal = new global::System.Data.DataColumn("TodaySuspectImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTodaySuspectImagesReceivedInternal);
                this.columnTodaySuspectImagesReceivedExternal = new global::System.Data.DataColumn("TodaySuspectImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTodaySuspectImagesReceivedExternal);
                this.columnYesterdayCleanImagesSentInternal = new global::System.Data.DataColumn("YesterdayCleanImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnYesterdayCleanImagesSentInternal);
                this.columnYesterdayCleanImagesSentExternal = new global::System.Data.DataColumn("YesterdayCleanImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnYesterdayCleanImagesSentExternal);
                this.columnYesterdayCleanImagesReceivedInternal = new global::System.Data.DataColumn("YesterdayCleanImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnYesterdayCleanImagesReceivedInternal);
                this.columnYesterdayCleanImagesReceivedExternal = new global::System.Data.DataColumn("YesterdayCleanImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnYesterdayCleanImagesReceivedExternal);
                this.columnYesterdaySuspectImagesSentInternal = new global::System.Data.DataColumn("YesterdaySuspectImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnYesterdaySuspectImagesSentInternal);
                this.columnYesterdaySuspectImagesSentExternal = new global::System.Data.DataColumn("YesterdaySuspectImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnYesterdaySuspectImagesSentExternal);
                this.columnYesterdaySuspectImagesReceivedInternal = new global::System.Data.DataColumn("YesterdaySuspectImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnYesterdaySuspectImagesReceivedInternal);
                this.columnYesterdaySuspectImagesReceivedExternal = new global::System.Data.DataColumn("YesterdaySuspectImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnYesterdaySuspectImagesReceivedExternal);
                this.columnThisWeekCleanImagesSentInternal = new global::System.Data.DataColumn("ThisWeekCleanImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisWeekCleanImagesSentInternal);
                this.columnThisWeekCleanImagesSentExternal = new global::System.Data.DataColumn("ThisWeekCleanImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisWeekCleanImagesSentExternal);
                this.columnThisWeekCleanImagesReceivedInternal = new global::System.Data.DataColumn("ThisWeekCleanImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisWeekCleanImagesReceivedInternal);
                this.columnThisWeekCleanImagesReceivedExternal = new global::System.Data.DataColumn("ThisWeekCleanImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisWeekCleanImagesReceivedExternal);
                this.columnThisWeekSuspectImagesSentInternal = new global::System.Data.DataColumn("ThisWeekSuspectImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisWeekSuspectImagesSentInternal);
                this.columnThisWeekSuspectImagesSentExternal = new global::System.Data.DataColumn("ThisWeekSuspectImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisWeekSuspectImagesSentExternal);
                this.columnThisWeekSuspectImagesReceivedInternal = new global::System.Data.DataColumn("ThisWeekSuspectImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisWeekSuspectImagesReceivedInternal);
                this.columnThisWeekSuspectImagesReceivedExternal = new global::System.Data.DataColumn("ThisWeekSuspectImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisWeekSuspectImagesReceivedExternal);
                this.columnLastWeekCleanImagesSentInternal = new global::System.Data.DataColumn("LastWeekCleanImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastWeekCleanImagesSentInternal);
                this.columnLastWeekCleanImagesSentExternal = new global::System.Data.DataColumn("LastWeekCleanImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastWeekCleanImagesSentExternal);
                this.columnLastWeekCleanImagesReceivedInternal = new global::System.Data.DataColumn("LastWeekCleanImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastWeekCleanImagesReceivedInternal);
                this.columnLastWeekCleanImagesReceivedExternal = new global::System.Data.DataColumn("LastWeekCleanImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastWeekCleanImagesReceivedExternal);
                this.columnLastWeekSuspectImagesSentInternal = new global::System.Data.DataColumn("LastWeekSuspectImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastWeekSuspectImagesSentInternal);
                this.columnLastWeekSuspectImagesSentExternal = new global::System.Data.DataColumn("LastWeekSuspectImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastWeekSuspectImagesSentExternal);
                this.columnLastWeekSuspectImagesReceivedInternal = new global::System.Data.DataColumn("LastWeekSuspectImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastWeekSuspectImagesReceivedInternal);
                this.columnLastWeekSuspectImagesReceivedExternal = new global::System.Data.DataColumn("LastWeekSuspectImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastWeekSuspectImagesReceivedExternal);
                this.columnThisMonthCleanImagesSentInternal = new global::System.Data.DataColumn("ThisMonthCleanImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisMonthCleanImagesSentInternal);
                this.columnThisMonthCleanImagesSentExternal = new global::System.Data.DataColumn("ThisMonthCleanImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisMonthCleanImagesSentExternal);
                this.columnThisMonthCleanImagesReceivedInternal = new global::System.Data.DataColumn("ThisMonthCleanImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisMonthCleanImagesReceivedInternal);
                this.columnThisMonthCleanImagesReceivedExternal = new global::System.Data.DataColumn("ThisMonthCleanImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisMonthCleanImagesReceivedExternal);
                this.columnThisMonthSuspectImagesSentInternal = new global::System.Data.DataColumn("ThisMonthSuspectImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisMonthSuspectImagesSentInternal);
                this.columnThisMonthSuspectImagesSentExternal = new global::System.Data.DataColumn("ThisMonthSuspectImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisMonthSuspectImagesSentExternal);
                this.columnThisMonthSuspectImagesReceivedInternal = new global::System.Data.DataColumn("ThisMonthSuspectImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisMonthSuspectImagesReceivedInternal);
                this.columnThisMonthSuspectImagesReceivedExternal = new global::System.Data.DataColumn("ThisMonthSuspectImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisMonthSuspectImagesReceivedExternal);
                this.columnLastMonthCleanImagesSentInternal = new global::System.Data.DataColumn("LastMonthCleanImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastMonthCleanImagesSentInternal);
                this.columnLastMonthCleanImagesSentExternal = new global::System.Data.DataColumn("LastMonthCleanImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastMonthCleanImagesSentExternal);
                this.columnLastMonthCleanImagesReceivedInternal = new global::System.Data.DataColumn("LastMonthCleanImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastMonthCleanImagesReceivedInternal);
                this.columnLastMonthCleanImagesReceivedExternal = new global::System.Data.DataColumn("LastMonthCleanImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastMonthCleanImagesReceivedExternal);
                this.columnLastMonthSuspectImagesSentInternal = new global::System.Data.DataColumn("LastMonthSuspectImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastMonthSuspectImagesSentInternal);
                this.columnLastMonthSuspectImagesSentExternal = new global::System.Data.DataColumn("LastMonthSuspectImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastMonthSuspectImagesSentExternal);
                this.columnLastMonthSuspectImagesReceivedInternal = new global::System.Data.DataColumn("LastMonthSuspectImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastMonthSuspectImagesReceivedInternal);
                this.columnLastMonthSuspectImagesReceivedExternal = new global::System.Data.DataColumn("LastMonthSuspectImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastMonthSuspectImagesReceivedExternal);
                this.columnThisQuarterCleanImagesSentInternal = new global::System.Data.DataColumn("ThisQuarterCleanImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisQuarterCleanImagesSentInternal);
                this.columnThisQuarterCleanImagesSentExternal = new global::System.Data.DataColumn("ThisQuarterCleanImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisQuarterCleanImagesSentExternal);
                this.columnThisQuarterCleanImagesReceivedInternal = new global::System.Data.DataColumn("ThisQuarterCleanImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisQuarterCleanImagesReceivedInternal);
                this.columnThisQuarterCleanImagesReceivedExternal = new global::System.Data.DataColumn("ThisQuarterCleanImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisQuarterCleanImagesReceivedExternal);
                this.columnThisQuarterSuspectImagesSentInternal = new global::System.Data.DataColumn("ThisQuarterSuspectImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisQuarterSuspectImagesSentInternal);
                this.columnThisQuarterSuspectImagesSentExternal = new global::System.Data.DataColumn("ThisQuarterSuspectImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisQuarterSuspectImagesSentExternal);
                this.columnThisQuarterSuspectImagesReceivedInternal = new global::System.Data.DataColumn("ThisQuarterSuspectImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisQuarterSuspectImagesReceivedInternal);
                this.columnThisQuarterSuspectImagesReceivedExternal = new global::System.Data.DataColumn("ThisQuarterSuspectImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisQuarterSuspectImagesReceivedExternal);
                this.columnLastQuarterCleanImagesSentInternal = new global::System.Data.DataColumn("LastQuarterCleanImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastQuarterCleanImagesSentInternal);
                this.columnLastQuarterCleanImagesSentExternal = new global::System.Data.DataColumn("LastQuarterCleanImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastQuarterCleanImagesSentExternal);
                this.columnLastQuarterCleanImagesReceivedInternal = new global::System.Data.DataColumn("LastQuarterCleanImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastQuarterCleanImagesReceivedInternal);
                this.columnLastQuarterCleanImagesReceivedExternal = new global::System.Data.DataColumn("LastQuarterCleanImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastQuarterCleanImagesReceivedExternal);
                this.columnLastQuarterSuspectImagesSentInternal = new global::System.Data.DataColumn("LastQuarterSuspectImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastQuarterSuspectImagesSentInternal);
                this.columnLastQuarterSuspectImagesSentExternal = new global::System.Data.DataColumn("LastQuarterSuspectImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastQuarterSuspectImagesSentExternal);
                this.columnLastQuarterSuspectImagesReceivedInternal = new global::System.Data.DataColumn("LastQuarterSuspectImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastQuarterSuspectImagesReceivedInternal);
                this.columnLastQuarterSuspectImagesReceivedExternal = new global::System.Data.DataColumn("LastQuarterSuspectImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastQuarterSuspectImagesReceivedExternal);
                this.columnThisYearCleanImagesSentInternal = new global::System.Data.DataColumn("ThisYearCleanImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisYearCleanImagesSentInternal);
                this.columnThisYearCleanImagesSentExternal = new global::System.Data.DataColumn("ThisYearCleanImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisYearCleanImagesSentExternal);
                this.columnThisYearCleanImagesReceivedInternal = new global::System.Data.DataColumn("ThisYearCleanImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisYearCleanImagesReceivedInternal);
                this.columnThisYearCleanImagesReceivedExternal = new global::System.Data.DataColumn("ThisYearCleanImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisYearCleanImagesReceivedExternal);
                this.columnThisYearSuspectImagesSentInternal = new global::System.Data.DataColumn("ThisYearSuspectImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisYearSuspectImagesSentInternal);
                this.columnThisYearSuspectImagesSentExternal = new global::System.Data.DataColumn("ThisYearSuspectImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisYearSuspectImagesSentExternal);
                this.columnThisYearSuspectImagesReceivedInternal = new global::System.Data.DataColumn("ThisYearSuspectImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisYearSuspectImagesReceivedInternal);
                this.columnThisYearSuspectImagesReceivedExternal = new global::System.Data.DataColumn("ThisYearSuspectImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnThisYearSuspectImagesReceivedExternal);
                this.columnLastYearCleanImagesSentInternal = new global::System.Data.DataColumn("LastYearCleanImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastYearCleanImagesSentInternal);
                this.columnLastYearCleanImagesSentExternal = new global::System.Data.DataColumn("LastYearCleanImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastYearCleanImagesSentExternal);
                this.columnLastYearCleanImagesReceivedInternal = new global::System.Data.DataColumn("LastYearCleanImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastYearCleanImagesReceivedInternal);
                this.columnLastYearCleanImagesReceivedExternal = new global::System.Data.DataColumn("LastYearCleanImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastYearCleanImagesReceivedExternal);
                this.columnLastYearSuspectImagesSentInternal = new global::System.Data.DataColumn("LastYearSuspectImagesSentInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastYearSuspectImagesSentInternal);
                this.columnLastYearSuspectImagesSentExternal = new global::System.Data.DataColumn("LastYearSuspectImagesSentExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastYearSuspectImagesSentExternal);
                this.columnLastYearSuspectImagesReceivedInternal = new global::System.Data.DataColumn("LastYearSuspectImagesReceivedInternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastYearSuspectImagesReceivedInternal);
                this.columnLastYearSuspectImagesReceivedExternal = new global::System.Data.DataColumn("LastYearSuspectImagesReceivedExternal", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastYearSuspectImagesReceivedExternal);
                this.columnTotalCleanImagesSentInternal = new global::System.Data.DataColumn("TotalCleanImagesSentInternal", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTotalCleanImagesSentInternal);
                this.columnTotalCleanImagesSentExternal = new global::System.Data.DataColumn("TotalCleanImagesSentExternal", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTotalCleanImagesSentExternal);
                this.columnTotalCleanImagesReceivedInternal = new global::System.Data.DataColumn("TotalCleanImagesReceivedInternal", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTotalCleanImagesReceivedInternal);
                this.columnTotalCleanImagesReceivedExternal = new global::System.Data.DataColumn("TotalCleanImagesReceivedExternal", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTotalCleanImagesReceivedExternal);
                this.columnTotalSuspectImagesSentInternal = new global::System.Data.DataColumn("TotalSuspectImagesSentInternal", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTotalSuspectImagesSentInternal);
                this.columnTotalSuspectImagesSentExternal = new global::System.Data.DataColumn("TotalSuspectImagesSentExternal", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTotalSuspectImagesSentExternal);
                this.columnTotalSuspectImagesReceivedInternal = new global::System.Data.DataColumn("TotalSuspectImagesReceivedInternal", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTotalSuspectImagesReceivedInternal);
                this.columnTotalSuspectImagesReceivedExternal = new global::System.Data.DataColumn("TotalSuspectImagesReceivedExternal", typeof(long), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTotalSuspectImagesReceivedExternal);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnID}, true));
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint2", new global::System.Data.DataColumn[] {
                                this.columnSender}, false));
                this.columnID.AutoIncrement = true;
                this.columnID.AutoIncrementSeed = -1;
                this.columnID.AutoIncrementStep = -1;
                this.columnID.AllowDBNull = false;
                this.columnID.Unique = true;
                this.columnSender.AllowDBNull = false;
                this.columnSender.Unique = true;
                this.columnSender.MaxLength = 100;
                this.columnTodayCleanImagesSentInternal.AllowDBNull = false;
                this.columnTodayCleanImagesSentExternal.AllowDBNull = false;
                this.columnTodayCleanImagesReceivedInternal.AllowDBNull = false;
                this.columnTodayCleanImagesReceivedExternal.AllowDBNull = false;
                this.columnTodaySuspectImagesSentInternal.AllowDBNull = false;
                this.columnTodaySuspectImagesSentExternal.AllowDBNull = false;
                this.columnTodaySuspectImagesReceivedInternal.AllowDBNull = false;
                this.columnTodaySuspectImagesReceivedExternal.AllowDBNull = false;
                this.columnYesterdayCleanImagesSentInternal.AllowDBNull = false;
                this.columnYesterdayCleanImagesSentExternal.AllowDBNull = false;
                this.columnYesterdayCleanImagesReceivedInternal.AllowDBNull = false;
                this.columnYesterdayCleanImagesReceivedExternal.AllowDBNull = false;
                this.columnYesterdaySuspectImagesSentInternal.AllowDBNull = false;
                this.columnYesterdaySuspectImagesSentExternal.AllowDBNull = false;
                this.columnYesterdaySuspectImagesReceivedInternal.AllowDBNull = false;
                this.columnYesterdaySuspectImagesReceivedExternal.AllowDBNull = false;
                this.columnThisWeekCleanImagesSentInternal.AllowDBNull = false;
                this.columnThisWeekCleanImagesSentExternal.AllowDBNull = false;
                this.columnThisWeekCleanImagesReceivedInternal.AllowDBNull = false;
                this.columnThisWeekCleanImagesReceivedExternal.AllowDBNull = false;
                this.columnThisWeekSuspectImagesSentInternal.AllowDBNull = false;
                this.columnThisWeekSuspectImagesSentExternal.AllowDBNull = false;
                this.columnThisWeekSuspectImagesReceivedInternal.AllowDBNull = false;
                this.columnThisWeekSuspectImagesReceivedExternal.AllowDBNull = false;
                this.columnLastWeekCleanImagesSentInternal.AllowDBNull = false;
                this.columnLastWeekCleanImagesSentExternal.AllowDBNull = false;
                this.columnLastWeekCleanImagesReceivedInternal.AllowDBNull = false;
                this.columnLastWeekCleanImagesReceivedExternal.AllowDBNull = false;
                this.columnLastWeekSuspectImagesSentInternal.AllowDBNull = false;
                this.columnLastWeekSuspectImagesSentExternal.AllowDBNull = false;
                this.columnLastWeekSuspectImagesReceivedInternal.AllowDBNull = false;
                this.columnLastWeekSuspectImagesReceivedExternal.AllowDBNull = false;
                this.columnThisMonthCleanImagesSentInternal.AllowDBNull = false;
                this.columnThisMonthCleanImagesSentExternal.AllowDBNull = false;
                this.columnThisMonthCleanImagesReceivedInternal.AllowDBNull = false;
                this.columnThisMonthCleanImagesReceivedExternal.AllowDBNull = false;
                this.columnThisMonthSuspectImagesSentInternal.AllowDBNull = false;
                this.columnThisMonthSuspectImagesSentExternal.AllowDBNull = false;
                this.columnThisMonthSuspectImagesReceivedInternal.AllowDBNull = false;
                this.columnThisMonthSuspectImagesReceivedExternal.AllowDBNull = false;
                this.columnLastMonthCleanImagesSentInternal.AllowDBNull = false;
                this.columnLastMonthCleanImagesSentExternal.AllowDBNull = false;
                this.columnLastMonthCleanImagesReceivedInternal.AllowDBNull = false;
                this.columnLastMonthCleanImagesReceivedExternal.AllowDBNull = false;
                this.columnLastMonthSuspectImagesSentInternal.AllowDBNull = false;
                this.columnLastMonthSuspectImagesSentExternal.AllowDBNull = false;
                this.columnLastMonthSuspectImagesReceivedInternal.AllowDBNull = false;
                this.columnLastMonthSuspectImagesReceivedExternal.AllowDBNull = false;
                this.columnThisQuarterCleanImagesSentInternal.AllowDBNull = false;
                this.columnThisQuarterCleanImagesSentExternal.AllowDBNull = false;
                this.columnThisQuarterCleanImagesReceivedInternal.AllowDBNull = false;
                this.columnThisQuarterCleanImagesReceivedExternal.AllowDBNull = false;
                this.columnThisQuarterSuspectImagesSentInternal.AllowDBNull = false;
                this.columnThisQuarterSuspectImagesSentExternal.AllowDBNull = false;
                this.columnThisQuarterSuspectImagesReceivedInternal.AllowDBNull = false;
                this.columnThisQuarterSuspectImagesReceivedExternal.AllowDBNull = false;
                this.columnLastQuarterCleanImagesSentInternal.AllowDBNull = false;
                this.columnLastQuarterCleanImagesSentExternal.AllowDBNull = false;
                this.columnLastQuarterCleanImagesReceivedInternal.AllowDBNull = false;
                this.columnLastQuarterCleanImagesReceivedExternal.AllowDBNull = false;
                this.columnLastQuarterSuspectImagesSentInternal.AllowDBNull = false;
                this.columnLastQuarterSuspectImagesSentExternal.AllowDBNull = false;
                this.columnLastQuarterSuspectImagesReceivedInternal.AllowDBNull = false;
                this.columnLastQuarterSuspectImagesReceivedExternal.AllowDBNull = false;
                this.columnThisYearCleanImagesSentInternal.AllowDBNull = false;
                this.columnThisYearCleanImagesSentExternal.AllowDBNull = false;
                this.columnThisYearCleanImagesReceivedInternal.AllowDBNull = false;
                this.columnThisYearCleanImagesReceivedExternal.AllowDBNull = false;
                this.columnThisYearSuspectImagesSentInternal.AllowDBNull = false;
                this.columnThisYearSuspectImagesSentExternal.AllowDBNull = false;
                this.columnThisYearSuspectImagesReceivedInternal.AllowDBNull = false;
                this.columnThisYearSuspectImagesReceivedExternal.AllowDBNull = false;
                this.columnLastYearCleanImagesSentInternal.AllowDBNull = false;
                this.columnLastYearCleanImagesSentExternal.AllowDBNull = false;
                this.columnLastYearCleanImagesReceivedInternal.AllowDBNull = false;
                this.columnLastYearCleanImagesReceivedExternal.AllowDBNull = false;
                this.columnLastYearSuspectImagesSentInternal.AllowDBNull = false;
                this.columnLastYearSuspectImagesSentExternal.AllowDBNull = false;
                this.columnLastYearSuspectImagesReceivedInternal.AllowDBNull = false;
                this.columnLastYearSuspectImagesReceivedExternal.AllowDBNull = false;
                this.columnTotalCleanImagesSentInternal.AllowDBNull = false;
                this.columnTotalCleanImagesSentExternal.AllowDBNull = false;
                this.columnTotalCleanImagesReceivedInternal.AllowDBNull = false;
                this.columnTotalCleanImagesReceivedExternal.AllowDBNull = false;
                this.columnTotalSuspectImagesSentInternal.AllowDBNull = false;
                this.columnTotalSuspectImagesSentExternal.AllowDBNull = false;
                this.columnTotalSuspectImagesReceivedInternal.AllowDBNull = false;
                this.columnTotalSuspectImagesReceivedExternal.AllowDBNull = false;
            }
        }
    }
}

#pragma warning restore 1591
