/*
 * Brings the application's SQL Server schema up to the version this build expects. The static
 * constructor registers an ordered list of changes, each tagged with a major/minor version; all
 * but one are T-SQL scripts, and the 4.18 change calls PasswordMd5. Upgrade reads the stored
 * version from the first Database_Identifier row, runs the changes newer than it in version order
 * inside the data context's transaction, and then stamps that row with Version_Major and
 * Version_Minor. A forced upgrade instead walks every change, commits each one separately and
 * carries on past failures, but still skips one-time changes the database already has.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Linq;
using System.Linq.Expressions;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
namespace DBHandler
{
    public class DBMaintainer
    {
        /// <summary>
        /// Target schema version. Keep it equal to the highest version registered in the static
        /// constructor. Upgrade compares the stored version against the packed Version built from
        /// these fields, and stamps the identifier row with them after a successful run.
        /// </summary>
        private static short _version_Major;
        private static short _version_Minor;
        public static int Version_Major { get { return _version_Major; } }
        public static int Version_Minor { get { return _version_Minor; } }

        /// <summary>
        /// Current database version.
        /// </summary>
        public static int Version
        {
            get
            {
                // Packs major into the high 16 bits and minor into the low bits so that a single
                // integer comparison orders versions. For 4.36 this gives 4 * 65536 + 36 = 262180.
                // Because the minor is a short, it stays below 65536 and cannot spill into the
                // major part.
                return (_version_Major << 16) + _version_Minor;
            }
        }

       
        /// <summary>
        /// Holds every registered change in registration order. Upgrade sorts the list by Version
        /// with Enumerable.OrderBy, which is a stable sort, so changes with the same version still
        /// run in the order they are added below.
        /// </summary>
        static List<IDatabaseChange> _databaseChanges;
        /// <summary>
        /// Runs once, before the first use of the class, so the list is complete before Upgrade
        /// reads it. Within one version, add scripts in dependency order: create a table before
        /// adding its primary key, and add the primary key before any foreign key that points at
        /// it.
        /// </summary>
        static DBMaintainer()
        {
            _version_Major = 4;
            _version_Minor = 36;


            _databaseChanges = new List<IDatabaseChange>();

            _databaseChanges.Add(new DatabaseScript(4, 0,
                @"ALTER TABLE Database_Identifier ADD Version_Major int NULL,Version_Minor int NULL"));

            // The Image_SID column must exist before the next script adds the foreign key on it,
            // so these two scripts keep this order.
            _databaseChanges.Add(new DatabaseScript(4, 0,
                @"ALTER TABLE Category ADD Type int NULL,Image_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 0,
                    "ALTER TABLE Category ADD CONSTRAINT FK_Category_File FOREIGN KEY ( Image_SID) REFERENCES [File] ( SID ) ON UPDATE  NO ACTION ON DELETE  NO ACTION"));


            // Because the new column is NOT NULL with a named default, SQL Server fills existing
            // Part_Macro rows with 0 when the column is added.
            _databaseChanges.Add(new DatabaseScript(4, 1,
                @"ALTER TABLE Part_Macro ADD DatasourceType int NOT NULL CONSTRAINT DF_Part_Macro_DatasourceType DEFAULT 0"));


            _databaseChanges.Add(new DatabaseScript(4, 2,
                @"ALTER TABLE Part_Macro ADD LabelTemplate_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 2,
                @"ALTER TABLE Part_Macro ADD CONSTRAINT FK_Part_Macro_File_LabelTemplate_SID FOREIGN KEY ( LabelTemplate_SID) REFERENCES [File] ( SID ) ON UPDATE  NO ACTION ON DELETE  NO ACTION"));


            _databaseChanges.Add(new DatabaseScript(4, 3,
                @"ALTER TABLE Transaction_Data ADD Cause varchar(800) NULL"));

            _databaseChanges.Add(new DatabaseScript(4, 3,
                @"ALTER TABLE Variable ADD IsAcknowledged bit NULL,AcknowledgeTime datetime NULL,ToleranceAlarm bit NULL,ControlAlarm bit NULL,OutTolerance bit NULL,OutControl bit NULL"));

            _databaseChanges.Add(new DatabaseScript(4, 4,
                @"ALTER TABLE Part_Macro ADD VariableSet_SID int NULL, Query_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 4,
                @"ALTER TABLE Part_Macro ADD CONSTRAINT FK_Part_Macro_VariableSet FOREIGN KEY ( VariableSet_SID ) REFERENCES VariableSet ( SID ) ON UPDATE  NO ACTION ON DELETE  NO ACTION"));
            _databaseChanges.Add(new DatabaseScript(4, 4,
                @"ALTER TABLE Part_Macro ADD CONSTRAINT FK_Part_Macro_Query FOREIGN KEY ( Query_SID ) REFERENCES Query ( SID ) ON UPDATE  NO ACTION ON DELETE  NO ACTION"));
            // Creates Cause without a key. The following script adds PK_Cause, which the
            // Transaction_Data and Variable foreign keys below require, so that script must stay
            // ahead of them.
            _databaseChanges.Add(new DatabaseScript(4, 5, @"CREATE TABLE Cause ( SID int NOT NULL IDENTITY (1, 1), Text nvarchar(800) NULL )"));

            _databaseChanges.Add(new DatabaseScript(4, 5, @"ALTER TABLE Cause ADD CONSTRAINT PK_Cause PRIMARY KEY CLUSTERED ( SID ) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]"));

            _databaseChanges.Add(new DatabaseScript(4, 5,
                @"ALTER TABLE Transaction_Data ADD Cause_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 5,
                @"ALTER TABLE Transaction_Data ADD CONSTRAINT FK_Transaction_Data_Cause FOREIGN KEY ( Cause_SID ) REFERENCES Cause ( SID ) ON UPDATE  NO ACTION  ON DELETE  NO ACTION"));

            _databaseChanges.Add(new DatabaseScript(4, 5,
                @"ALTER TABLE Variable ADD Cause_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 5,
                @"ALTER TABLE Variable ADD CONSTRAINT FK_Variable_Cause FOREIGN KEY ( Cause_SID ) REFERENCES Cause ( SID ) ON UPDATE  NO ACTION  ON DELETE  NO ACTION"));

            _databaseChanges.Add(new DatabaseScript(4, 6,
              @"ALTER TABLE Transaction_Data ADD Max_Value float NULL, Min_Value float NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 7,
            @"ALTER TABLE Variable_Statistics ADD IXCL float(53) NULL,SXCL float(53) NULL"));

            // All three new Part columns are nullable, so existing rows get NULL and no default is
            // needed.
            _databaseChanges.Add(new DatabaseScript(4, 8,
          @"ALTER TABLE Part ADD Part_UID nvarchar(80) NULL,SerialNumber nvarchar(80) NULL,RevisionNumber nvarchar(80) NULL"));

            // Twelve scripts, one per control-limit column, turn stored zeros into NULL. IXCL and
            // SXCL only exist from 4.7, so these scripts must sort after that change.
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET IXUCL = null where IXUCL=0"));
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET IXCL = null where IXCL=0"));
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET IXLCL = null where IXLCL=0"));
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET IRUCL = null where IRUCL=0"));
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET IRCL = null where IRCL=0"));
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET IRLCL = null where IRLCL=0"));
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET SXUCL = null where SXUCL=0"));
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET SXCL = null where SXCL=0"));
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET SXLCL = null where SXLCL=0"));
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET SRLCL = null where SRLCL=0"));
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET SRCL = null where SRCL=0"));
            _databaseChanges.Add(new DatabaseScript(4, 9,
         @"UPDATE Variable_Statistics SET SRUCL = null where SRUCL=0"));

            // Rebuilds Part_Dim_Feat_Ext as a copy. Every foreign key on the old table is dropped
            // first, because a table cannot be dropped while its own constraints reference it by
            // these names, and the names are reused on the new table.
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext DROP CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature"));
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext DROP CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature1"));
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext DROP CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature2"));
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext DROP CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature3"));

            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext DROP CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Dim_Feat"));

            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext DROP CONSTRAINT FK_Part_Alignment_Dim_Feat_Part_Alignment"));

            // The new table has the same six columns, and only Dim_Feat_SID is NOT NULL. Its key
            // and foreign keys are added after the rename.
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"CREATE TABLE Tmp_Part_Dim_Feat_Ext(Dim_Feat_SID int NOT NULL,Alignment_SID int NULL,Feature1_SID int NULL,Feature2_SID int NULL,Feature3_SID int NULL,Feature4_SID int NULL)"));

            // Copies every row before the old table is dropped. If this insert failed in a
            // non-forced upgrade, the whole transaction would roll back, so the DROP below would
            // not take effect.
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"INSERT INTO Tmp_Part_Dim_Feat_Ext (Dim_Feat_SID, Alignment_SID, Feature1_SID, Feature2_SID, Feature3_SID, Feature4_SID) SELECT Dim_Feat_SID, Alignment_SID, Feature1_SID, Feature2_SID, Feature3_SID, Feature4_SID FROM Part_Dim_Feat_Ext"));

            _databaseChanges.Add(new DatabaseScript(4, 10,
@"DROP TABLE Part_Dim_Feat_Ext"));

            // Renames the copy to the original name. This works only because the old table was
            // dropped in the previous script.
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"EXECUTE sp_rename N'Tmp_Part_Dim_Feat_Ext', N'Part_Dim_Feat_Ext', 'OBJECT' "));

            // Re-adds the primary key and the foreign keys under their old names, which are free
            // again now that the old table and its constraints are gone.
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext ADD CONSTRAINT PK_Part_Dim_Feat_Ext PRIMARY KEY CLUSTERED (Dim_Feat_SID) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]"));

            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext ADD CONSTRAINT FK_Part_Alignment_Dim_Feat_Part_Alignment FOREIGN KEY (Alignment_SID) REFERENCES Part_Alignment(SID) ON UPDATE  NO ACTION ON DELETE  NO ACTION "));

            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext ADD CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Dim_Feat FOREIGN KEY (Dim_Feat_SID) REFERENCES Part_Dim_Feat(SID) ON UPDATE  NO ACTION ON DELETE  NO ACTION "));

            // WITH NOCHECK adds the key without validating the rows already copied in. The
            // following NOCHECK CONSTRAINT then disables it, so later inserts are not checked
            // either. The same pair is repeated for Feature2_SID to Feature4_SID.
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext WITH NOCHECK ADD CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature FOREIGN KEY(Feature1_SID) REFERENCES Part_Feature(SID) ON UPDATE  NO ACTION ON DELETE  NO ACTION "));
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext NOCHECK CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature"));

            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext WITH NOCHECK ADD CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature1 FOREIGN KEY(Feature2_SID) REFERENCES Part_Feature(SID) ON UPDATE  NO ACTION ON DELETE  NO ACTION "));
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext NOCHECK CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature1"));

            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext WITH NOCHECK ADD CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature2 FOREIGN KEY(Feature3_SID) REFERENCES Part_Feature(SID) ON UPDATE  NO ACTION ON DELETE  NO ACTION "));
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext NOCHECK CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature2"));

            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext WITH NOCHECK ADD CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature3 FOREIGN KEY(Feature4_SID) REFERENCES Part_Feature(SID) ON UPDATE  NO ACTION ON DELETE  NO ACTION "));
            _databaseChanges.Add(new DatabaseScript(4, 10,
@"ALTER TABLE Part_Dim_Feat_Ext NOCHECK CONSTRAINT FK_Part_Dim_Feat_Ext_Part_Feature3"));


            _databaseChanges.Add(new DatabaseScript(4, 11, @"ALTER TABLE Transaction_Data ADD CopDeviations_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 11, @"ALTER TABLE Transaction_Data ADD CONSTRAINT FK_Transaction_Data_File FOREIGN KEY(CopDeviations_SID) REFERENCES [File](SID) ON UPDATE  NO ACTION ON DELETE  NO ACTION"));

            _databaseChanges.Add(new DatabaseScript(4,12,
@"ALTER TABLE Variable_Statistics ADD Name nvarchar(80) NULL"));

            // Drops IX_Variable_Statistics by name. If a database lacks this constraint, the
            // script fails, which aborts a normal upgrade and is skipped in a forced one.
            _databaseChanges.Add(new DatabaseScript(4, 13,
@"ALTER TABLE Variable_Statistics DROP CONSTRAINT IX_Variable_Statistics"));

            // The child table is created before Part_AutoDelivery_WebReport, whose foreign key
            // references its SID.
            _databaseChanges.Add(new DatabaseScript(4, 14,
@"CREATE TABLE [Part_AutoDelivery]([SID] [int] IDENTITY(1,1) NOT NULL,[Part_SID] [int] NOT NULL,[EmailTo] [varchar](800) NULL,[EmailCC] [varchar](800) NULL,[Subject] [varchar](800) NULL,[Header] [varchar](8000) NULL,[RequireAttachment] [bit] NOT NULL,[RequireOutOfTolInfo] [bit] NOT NULL,CONSTRAINT [PK_Part_WebReport_AutoDelivery] PRIMARY KEY CLUSTERED ([SID] ASC))"));
            // WITH CHECK validates existing rows when the key is added, and the following CHECK
            // CONSTRAINT keeps it enforced. On a table created just above, there are no rows to
            // validate yet.
            _databaseChanges.Add(new DatabaseScript(4, 14,
@"ALTER TABLE [Part_AutoDelivery]  WITH CHECK ADD  CONSTRAINT [FK_Part_WebReport_AutoDelivery_Part] FOREIGN KEY([Part_SID]) REFERENCES [Part] ([SID])"));
            _databaseChanges.Add(new DatabaseScript(4, 14,
@"ALTER TABLE [Part_AutoDelivery] CHECK CONSTRAINT [FK_Part_WebReport_AutoDelivery_Part]"));
            // The composite primary key lets each auto-delivery be linked to a given web report
            // only once.
            _databaseChanges.Add(new DatabaseScript(4, 14,
@"CREATE TABLE [Part_AutoDelivery_WebReport]([Part_AutoDelivery_SID] [int] NOT NULL,[Part_WebReport_SID] [int] NOT NULL,CONSTRAINT [PK_Part_AutoDelivery_WebReport] PRIMARY KEY CLUSTERED ([Part_AutoDelivery_SID] ASC,[Part_WebReport_SID] ASC))"));
            _databaseChanges.Add(new DatabaseScript(4, 14,
@"ALTER TABLE [Part_AutoDelivery_WebReport]  WITH CHECK ADD  CONSTRAINT [FK_Part_AutoDelivery_WebReport_Part_AutoDelivery] FOREIGN KEY([Part_AutoDelivery_SID]) REFERENCES [Part_AutoDelivery] ([SID])"));
            _databaseChanges.Add(new DatabaseScript(4, 14,
@"ALTER TABLE [Part_AutoDelivery_WebReport] CHECK CONSTRAINT [FK_Part_AutoDelivery_WebReport_Part_AutoDelivery]"));
            _databaseChanges.Add(new DatabaseScript(4, 14,
@"ALTER TABLE [Part_AutoDelivery_WebReport]  WITH CHECK ADD  CONSTRAINT [FK_Part_AutoDelivery_WebReport_Part_WebReport] FOREIGN KEY([Part_WebReport_SID]) REFERENCES [Part_WebReport] ([SID])"));
            _databaseChanges.Add(new DatabaseScript(4, 14,
@"ALTER TABLE [Part_AutoDelivery_WebReport] CHECK CONSTRAINT [FK_Part_AutoDelivery_WebReport_Part_WebReport]"));

            // The NOT NULL column with default 0 gives existing Part_AutoDelivery rows a value of
            // 0 when it is added.
            _databaseChanges.Add(new DatabaseScript(4, 15,
@"ALTER TABLE Part_AutoDelivery ADD RequireEmailNotification bit NOT NULL CONSTRAINT DF_Part_AutoDelivery_RequireEmailNotification DEFAULT 0"));

            // The theoretical and measured point and vector columns are nullable, so each foreign
            // key below only constrains the rows that set them.
            _databaseChanges.Add(new DatabaseScript(4, 16,
@"CREATE TABLE [Part_Feature_Hit]([SID] [int] IDENTITY(1,1) NOT NULL,[Part_Feature_SID] [int] NOT NULL,[TheoPoint_SID] [int] NULL,[TheoVector_SID] [int] NULL,[MeasPoint_SID] [int] NULL,[MeasVector_SID] [int] NULL,[LearnMode] [varchar](80) NULL,[UseTheoVector] [bit] NOT NULL,CONSTRAINT [PK_Part_Feature_Hit] PRIMARY KEY CLUSTERED ([SID] ASC)) ON [PRIMARY]"));
            _databaseChanges.Add(new DatabaseScript(4, 16,
@"ALTER TABLE [Part_Feature_Hit]  WITH CHECK ADD  CONSTRAINT [FK_Part_Feature_Hit_Part_Feature] FOREIGN KEY([Part_Feature_SID]) REFERENCES [Part_Feature] ([SID])"));
            _databaseChanges.Add(new DatabaseScript(4, 16,
@"ALTER TABLE [Part_Feature_Hit]  WITH CHECK ADD  CONSTRAINT [FK_Part_Feature_Hit_Point3D] FOREIGN KEY([TheoPoint_SID]) REFERENCES [Point3D] ([SID])"));
            _databaseChanges.Add(new DatabaseScript(4, 16,
@"ALTER TABLE [Part_Feature_Hit]  WITH CHECK ADD  CONSTRAINT [FK_Part_Feature_Hit_Point3D1] FOREIGN KEY([MeasPoint_SID]) REFERENCES [Point3D] ([SID])"));
            _databaseChanges.Add(new DatabaseScript(4, 16,
@"ALTER TABLE [Part_Feature_Hit]  WITH CHECK ADD  CONSTRAINT [FK_Part_Feature_Hit_Vector3D] FOREIGN KEY([TheoVector_SID]) REFERENCES [Vector3D] ([SID])"));
            _databaseChanges.Add(new DatabaseScript(4, 16,
@"ALTER TABLE [Part_Feature_Hit]  WITH CHECK ADD  CONSTRAINT [FK_Part_Feature_Hit_Vector3D1] FOREIGN KEY([MeasVector_SID]) REFERENCES [Vector3D] ([SID])"));


            // Part_Feature_Hit must already exist from 4.16; sorting by version guarantees that
            // order.
            _databaseChanges.Add(new DatabaseScript(4, 17,
@"ALTER TABLE Part_Feature_Hit ADD Transaction_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 17,
@"ALTER TABLE Part_Feature_Hit ADD CONSTRAINT FK_Part_Feature_Hit_Transaction FOREIGN KEY(Transaction_SID) REFERENCES [Transaction](SID) ON UPDATE  NO ACTION ON DELETE  NO ACTION"));


            // Runs PasswordMd5, which replaces every password with a hash of its current value. It
            // is flagged one-time because running it again would hash the stored hashes, and a
            // forced upgrade therefore skips it once the database version has reached 4.18.
            _databaseChanges.Add(new DatabaseFunction(4, 18,
PasswordMd5) { OnlyCouldBeExecutedOneTime = true });

            _databaseChanges.Add(new DatabaseScript(4, 19,
@"CREATE TABLE [Log]([SID] [int] IDENTITY(1,1) NOT NULL,[DT] [datetime] NOT NULL,[PC] [varchar](200) NOT NULL,[User_SID] [int] NOT NULL,[User_Code] [varchar](50) NOT NULL,[User_Name] [varchar](150) NOT NULL,[Operation] [varchar](500) NOT NULL,CONSTRAINT [PK_Log] PRIMARY KEY CLUSTERED ([SID] ASC)) ON [PRIMARY]"));


            // IsDefault is NOT NULL with DEFAULT 1, so existing nominal rows become default ones.
            // The default constraint gets a name generated by SQL Server.
            _databaseChanges.Add(new DatabaseScript(4, 20,
@"ALTER TABLE Variable_Nominals ADD Name varchar(80) NULL,IsDefault bit NOT NULL DEFAULT 1"));


            _databaseChanges.Add(new DatabaseScript(4, 21,
@"ALTER TABLE Variable_Nominals DROP CONSTRAINT IX_Variable_Nominals"));

            _databaseChanges.Add(new DatabaseScript(4, 22,
@"ALTER TABLE Part_Feature_Hit ADD HitIndex int NULL"));

            _databaseChanges.Add(new DatabaseScript(4, 23,
@"ALTER TABLE Part_Alignment ADD CommandIndex int NULL"));

            _databaseChanges.Add(new DatabaseScript(4, 23,
@"ALTER TABLE Part_Dim_Feat ADD CommandIndex int NULL"));

            _databaseChanges.Add(new DatabaseScript(4, 23,
@"ALTER TABLE Part_Feature ADD CommandIndex int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 23,
@"ALTER TABLE Part_Trace_Name ADD CommandIndex int NULL"));


            // Four steps change the collation of Trace_Value.Trace_Value while keeping its data:
            // rename the old column aside, add a new column with the case- and accent-sensitive
            // collation, copy the values across, then drop the old column. The order matters,
            // because dropping before copying would lose the values.
            _databaseChanges.Add(new DatabaseScript(4, 24,
@"EXECUTE sp_rename N'Trace_Value.Trace_Value', N'Tmp_Trace_Value1', 'COLUMN'"));
            _databaseChanges.Add(new DatabaseScript(4, 24,
@"ALTER TABLE Trace_Value add Trace_Value nvarchar(40) COLLATE Chinese_PRC_CS_AS NULL"));
            // There is no WHERE clause, so every row is copied, including NULLs.
            _databaseChanges.Add(new DatabaseScript(4, 24, "update Trace_Value set Trace_Value=Tmp_Trace_Value1"));
            _databaseChanges.Add(new DatabaseScript(4, 24,
@"ALTER TABLE Trace_Value Drop COLUMN  Tmp_Trace_Value1"));

            _databaseChanges.Add(new DatabaseScript(4, 25,
@"CREATE TABLE [Part_Dim_Feat_Profile]([SID] [int] IDENTITY(1,1) NOT NULL,[Transaction_SID] [int] NOT NULL,[Part_Dim_Feat_SID] [int] NOT NULL,[TheoPoint_SID] [int] NULL,[TheoVector_SID] [int] NULL,[MeasPoint_SID] [int] NULL,[MeasVector_SID] [int] NULL,[Deviation] [float] NULL,[ProfileIndex] [int] NULL,CONSTRAINT [PK_Part_Dim_Feat_Profile] PRIMARY KEY CLUSTERED ([SID] ASC)) ON [PRIMARY]"));
            _databaseChanges.Add(new DatabaseScript(4, 25,
@"ALTER TABLE [Part_Dim_Feat_Profile] WITH CHECK ADD CONSTRAINT FK_Part_Dim_Feat_Profile_Transaction FOREIGN KEY(Transaction_SID) REFERENCES [Transaction](SID)"));
            _databaseChanges.Add(new DatabaseScript(4, 25,
@"ALTER TABLE [Part_Dim_Feat_Profile]  WITH CHECK ADD  CONSTRAINT [FK_Part_Dim_Feat_Profile_Part_Dim_Feat] FOREIGN KEY([Part_Dim_Feat_SID]) REFERENCES [Part_Dim_Feat] ([SID])"));
            _databaseChanges.Add(new DatabaseScript(4, 25,
@"ALTER TABLE [Part_Dim_Feat_Profile]  WITH CHECK ADD  CONSTRAINT [FK_Part_Dim_Feat_Profile_Point3D] FOREIGN KEY([TheoPoint_SID]) REFERENCES [Point3D] ([SID])"));
            _databaseChanges.Add(new DatabaseScript(4, 25,
@"ALTER TABLE [Part_Dim_Feat_Profile]  WITH CHECK ADD  CONSTRAINT [FK_Part_Dim_Feat_Profile_Point3D1] FOREIGN KEY([MeasPoint_SID]) REFERENCES [Point3D] ([SID])"));
            _databaseChanges.Add(new DatabaseScript(4, 25,
@"ALTER TABLE [Part_Dim_Feat_Profile]  WITH CHECK ADD  CONSTRAINT [FK_Part_Dim_Feat_Profile_Vector3D] FOREIGN KEY([TheoVector_SID]) REFERENCES [Vector3D] ([SID])"));
            _databaseChanges.Add(new DatabaseScript(4, 25,
@"ALTER TABLE [Part_Dim_Feat_Profile]  WITH CHECK ADD  CONSTRAINT [FK_Part_Dim_Feat_Profile_Vector3D1] FOREIGN KEY([MeasVector_SID]) REFERENCES [Vector3D] ([SID])"));

            _databaseChanges.Add(new DatabaseScript(4, 26,
@"ALTER TABLE Part_Ext ADD GaugeHandFile_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 26,
@"ALTER TABLE Part_Ext ADD CONSTRAINT FK_Part_Ext_File3 FOREIGN KEY(GaugeHandFile_SID) REFERENCES [File](SID)"));

            _databaseChanges.Add(new DatabaseScript(4, 26,
@"ALTER TABLE Variable ADD GaugeHandFile_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 26,
@"ALTER TABLE Variable ADD CONSTRAINT FK_Variable_File FOREIGN KEY(GaugeHandFile_SID) REFERENCES [File](SID)"));


            _databaseChanges.Add(new DatabaseScript(4, 27,
@"ALTER TABLE Part_Feature_Ext ADD LeaderlineEndPoint_SID int NULL,LeaderlineEndVector_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 27,
@"ALTER TABLE Part_Feature_Ext ADD CONSTRAINT FK_Part_Feature_Ext_Point3D3 FOREIGN KEY(LeaderlineEndPoint_SID) REFERENCES Point3D(SID)"));
            _databaseChanges.Add(new DatabaseScript(4, 27,
@"ALTER TABLE Part_Feature_Ext ADD CONSTRAINT FK_Part_Feature_Ext_Vector3D1 FOREIGN KEY(LeaderlineEndVector_SID) REFERENCES Vector3D(SID)"));


            // The key and foreign keys are added in separate scripts after the table exists.
            // Category_SID is nullable, so the seeding script below can insert rows without a
            // category.
            _databaseChanges.Add(new DatabaseScript(4, 28,
@"CREATE TABLE User_Category(SID int NOT NULL IDENTITY (1, 1),User_SID int NOT NULL,Category_SID int NULL)"));
            _databaseChanges.Add(new DatabaseScript(4, 28,
@"ALTER TABLE User_Category ADD CONSTRAINT PK_User_Category PRIMARY KEY CLUSTERED (SID)"));
            _databaseChanges.Add(new DatabaseScript(4, 28,
@"ALTER TABLE User_Category ADD CONSTRAINT FK_User_Category_User FOREIGN KEY(User_SID) REFERENCES [User](SID)"));
            _databaseChanges.Add(new DatabaseScript(4, 28,
@"ALTER TABLE User_Category ADD CONSTRAINT FK_User_Category_Category FOREIGN KEY(Category_SID) REFERENCES Category(SID)"));
            // Seeds one row per user whose Code is not 'Administrator', with Category_SID left
            // NULL. It is one-time because a second run would insert duplicate rows: the only key
            // is the identity SID.
            _databaseChanges.Add(new DatabaseScript(4, 28,
@"insert User_Category(User_SID) select SID from [User] where Code != 'Administrator'")
{ OnlyCouldBeExecutedOneTime = true });

            _databaseChanges.Add(new DatabaseScript(4, 29,
@"ALTER TABLE [User] ADD PasswordOptions int NULL,PasswordChangedTime datetime NULL,PasswordExpiring int NULL,PasswordExpiringUnit int NULL"));

            _databaseChanges.Add(new DatabaseScript(4, 30,
@"ALTER TABLE Variable ADD GaugeID nvarchar(80) NULL"));


            _databaseChanges.Add(new DatabaseScript(4, 31,
@"ALTER TABLE Variable ADD ValueSourceType int NULL,GaugeMeasurementGroupID int NULL,ValueType int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 31,
@"ALTER TABLE Part ADD GaugeMeasurementSampleSize int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 31,
@"ALTER TABLE Transaction_Data ADD GaugeID nvarchar(80) NULL,GaugeOperator int NULL"));
            // GaugeOperator is an int referencing [User].SID, so it holds a user key rather than a
            // name. The name goes in GaugeOperatorName from 4.32.
            _databaseChanges.Add(new DatabaseScript(4, 31,
@"ALTER TABLE Transaction_Data ADD CONSTRAINT FK_Transaction_Data_User FOREIGN KEY(GaugeOperator) REFERENCES [User](SID)"));
            _databaseChanges.Add(new DatabaseScript(4, 31,
@"ALTER TABLE [Transaction] ADD State int NULL,Cause_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 31,
@"ALTER TABLE [Transaction] ADD CONSTRAINT FK_Transaction_Cause FOREIGN KEY(Cause_SID) REFERENCES Cause(SID)"));
            _databaseChanges.Add(new DatabaseScript(4, 32,
@"ALTER TABLE Transaction_Data ADD GaugeOperatorName nvarchar(80) NULL"));
            // Transaction_Lot must exist before [Transaction] can get its Lot_SID foreign key
            // later in this version.
            _databaseChanges.Add(new DatabaseScript(4, 33,
@"CREATE TABLE [Transaction_Lot]([SID] [int] IDENTITY(1,1) NOT NULL,[Part_SID] [int] NOT NULL,[LotNumber] [nvarchar](80) NOT NULL,[LotSize] [int] NOT NULL,[DateCreated] [datetime] NOT NULL,CONSTRAINT [PK_Transaction_Lot] PRIMARY KEY CLUSTERED([SID] ASC)) ON [PRIMARY]"));

            _databaseChanges.Add(new DatabaseScript(4, 33,
@"ALTER TABLE [Transaction_Lot] ADD CONSTRAINT [FK_Transaction_Lot_Part]  FOREIGN KEY([Part_SID]) REFERENCES [Part] ([SID])"));

            // The column is added before the constraint that references it, in a separate script
            // from LotIndex and SessionID.
            _databaseChanges.Add(new DatabaseScript(4, 33,
@"ALTER TABLE [Transaction] ADD Lot_SID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 33,
@"ALTER TABLE [Transaction] ADD LotIndex int NULL,SessionID int NULL"));
            _databaseChanges.Add(new DatabaseScript(4, 33,
@"ALTER TABLE [Transaction] ADD CONSTRAINT FK_Transaction_Transaction_Lot FOREIGN KEY(Lot_SID) REFERENCES Transaction_Lot(SID)"));

            _databaseChanges.Add(new DatabaseScript(4, 34,
@"ALTER TABLE Variable ADD SkipMeasure int NULL"));

            _databaseChanges.Add(new DatabaseScript(4, 35,
@"ALTER TABLE [User] ADD Status int NULL"));

            // The primary keys of OptionSet and OptionValue have no explicit name, so SQL Server
            // generates one. A later script could not drop them by a fixed name.
            _databaseChanges.Add(new DatabaseScript(4, 36,
@"CREATE TABLE [OptionSet]([SID] [int] IDENTITY(1,1) NOT NULL,[Name] [nvarchar](80) NOT NULL,[Type] [int] NULL,[Description] [nvarchar](500) NULL,PRIMARY KEY CLUSTERED ([SID] ASC))"));
            _databaseChanges.Add(new DatabaseScript(4, 36,
@"CREATE TABLE [OptionValue]([SID] [int] IDENTITY(1,1) NOT NULL,[OptionSet_SID] [int] NOT NULL,[Name] [nvarchar](80) NOT NULL,[ValueInt] [int] NULL,[ValueBool] [bit] NULL,[ValueString] [nvarchar](80) NULL,[ValueDouble] [float] NULL,PRIMARY KEY CLUSTERED ([SID] ASC))"));
            // Added after both tables exist. OptionSet_SID is NOT NULL, so every option value must
            // belong to an option set.
            _databaseChanges.Add(new DatabaseScript(4, 36,
@"ALTER TABLE [OptionValue]  ADD  CONSTRAINT [FK_OptionValue_OptionSet] FOREIGN KEY([OptionSet_SID]) REFERENCES [OptionSet] ([SID])"));
        }
        /// <summary>
        /// Upgrade database to latest version by executing the registered database changes newer than the database version.
        /// </summary>
        /// <param name="DB">Data context of the database to upgrade.</param>
        /// <param name="isForceToUpgrade">Force to upgrade, ignore database version; changes that could only be executed one time are still skipped when the database already has their version.</param>
        /// <returns>Is upgraded success.</returns>
        public static bool Upgrade(DataPageDataContext DB,bool isForceToUpgrade)
        {
            // Saves the caller's transaction so that every exit path can put it back on the data
            // context after this method has used its own transactions.
            System.Data.Common.DbTransaction t_backupTransaction = DB.Transaction;
            try
            {
                // Takes the first identifier row. If there is none, the database is treated as
                // predating version tracking, and a row is created after the changes run.
                Database_Identifier dbIdentifier = DB.Database_Identifiers.FirstOrDefault();
                // 196608 equals 3 << 16. It is below the current Version of 262180, so a database
                // without an identifier row never takes the early exit below.
                int dbVersion = dbIdentifier == null ? 196608 : dbIdentifier.Version;

                // In a normal upgrade, a database already at or above Version is refused. A forced
                // upgrade skips this check and runs even when the versions match.
                if (!isForceToUpgrade && dbVersion >= Version)
                {
                    //Same version, no need to upgrage
                    string sMessage = DPApplication.GetAppResource(@"strDBUpgradeErr");
                    // Reports the localized resource message through ExceptionHandler and then
                    // returns false without opening a transaction.
                    ExceptionHandler.ThrowException(sMessage, true);
                    return false;
                }

                // Every change below runs on this transaction. In a normal upgrade it is the only
                // one, so all changes commit or roll back together.
                DB.Transaction = DB.Connection.BeginTransaction();

                int nExcutedNum = 0;
                // A forced upgrade takes every change; otherwise only changes with Version greater
                // than the stored one. For example, with a stored version of 4.33, the 4.34, 4.35
                // and 4.36 scripts run, in that order.
                var changes = isForceToUpgrade ? from p in _databaseChanges orderby p.Version select p
                    : from p in _databaseChanges where p.Version > dbVersion orderby p.Version select p;

                foreach (IDatabaseChange pdbc in changes)
                {
                    // Runs the change unless all three hold: the upgrade is forced, the change is
                    // one-time, and the database already has its version. In a normal upgrade the
                    // filter above already guarantees dbVersion < pdbc.Version, so every selected
                    // change runs.
                    if (!isForceToUpgrade || !pdbc.OnlyCouldBeExecutedOneTime || dbVersion<pdbc.Version)
                    {
                        if (!pdbc.Execute(DB))
                        {
                            // Undoes this transaction. In a normal upgrade, that discards every
                            // change applied so far in this run. In a forced upgrade, it discards
                            // only the failing change, because earlier ones were committed one by
                            // one.
                            DB.Transaction.Rollback();

                            // In a forced upgrade, the failure is cleared and a fresh transaction
                            // is opened so that the next change can run. The stored version is
                            // still rewritten at the end.
                            if (isForceToUpgrade)
                            {
                                // clear exception
                                ExceptionHandler.ClearAllExceptions();

                                //Update DB after error anyway
                                DB.Transaction = DB.Connection.BeginTransaction();
                                continue;
                            }
                            else
                            {
                                // In a normal upgrade, the first failure ends the run: the
                                // caller's transaction is restored and the identifier row keeps
                                // its old version.
                                DB.Transaction = t_backupTransaction;
                                return false;
                            }
                        }
                        else
                        {
                            // In a forced upgrade, each successful change is committed at once, so
                            // a later failure cannot undo it, and a new transaction is opened for
                            // the next change.
                            if (isForceToUpgrade)
                            {
                                DB.Transaction.Commit();
                                DB.Transaction = DB.Connection.BeginTransaction();
                            }
                            else
                            {
                                // Only normal upgrades count the executed changes. Their work
                                // stays uncommitted until after the loop.
                                nExcutedNum++;
                            }
                        }
                    }
                }

                // Commits the transaction still open. In a normal upgrade, that commits every
                // change at once. In a forced upgrade, it is the fresh transaction opened after
                // the last change, which may be empty.
                DB.Transaction.Commit();
                // The caller's transaction is restored before the version is saved, so the
                // SubmitChanges below does not run on the upgrade transaction. If it throws, the
                // catch returns false with the schema changes already committed.
                DB.Transaction = t_backupTransaction;

                //save current db version
                if (dbIdentifier == null)
                {
                    // A missing identifier row is created with SID 1, a new GUID as the unique ID
                    // and fixed name values. Audit_Trail is off.
                    dbIdentifier = new Database_Identifier();
                    dbIdentifier.SID = 1;
                    dbIdentifier.Database_Unique_ID = Guid.NewGuid().ToString();
                    dbIdentifier.Database_Name = "DatapagePlus";
                    dbIdentifier.Company_Name = "Example Company";
                    dbIdentifier.Audit_Trail = false;
                    DB.Database_Identifiers.InsertOnSubmit(dbIdentifier);
                }
                // Always stamps the build's target version, even after a forced upgrade in which
                // some changes failed, or on a database that was at a higher version.
                dbIdentifier.Version_Major = Version_Major;
                dbIdentifier.Version_Minor = Version_Minor;
                DB.SubmitChanges();

                return true;
            }
            catch (Exception ex)
            {
                // Reports the exception through ExceptionHandler and restores the caller's
                // transaction. Any upgrade transaction left open at that point is not committed
                // here.
                ExceptionHandler.ThrowException(ex);
                DB.Transaction = t_backupTransaction;
                return false;
            }
        }

        /// <summary>
        /// Replaces each user's stored Password with the string form of its MD5 hash. Its signature
        /// matches the delegate passed to the 4.18 change, and it runs on whatever transaction the
        /// data context currently holds, which during Upgrade is the upgrade transaction.
        /// </summary>
        public static bool PasswordMd5(DataPageDataContext DB)
        {
            try
            {
                // Projects only SID and Password into an anonymous type, so no User entities are
                // tracked. All writes go through ExecuteCommand.
                var vlUser = from t in DB.Users select new { t.SID, t.Password};
                foreach (var t in vlUser)
                {
                    // ExecuteCommand turns {0} and {1} into command parameters, so the hash string
                    // and SID are passed as values rather than spliced into the SQL text. Each row
                    // is hashed from the Password value read by the query above.
                    DB.ExecuteCommand(@"Update [User] set Password={0} where SID={1}", DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromString(t.Password)), t.SID);
                }

                // The loop left no tracked changes, so this call has nothing of its own to send.
                // The password updates were already issued by ExecuteCommand.
                DB.SubmitChanges();
                return true;
            }
            catch (Exception ex)
            {
                // Reports the failure through ExceptionHandler and returns false. Rows updated
                // before the failure are not reverted here; that is left to the enclosing
                // transaction, if there is one.
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }
    }
}
