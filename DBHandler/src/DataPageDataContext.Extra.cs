/*
 * Defines two LINQ to SQL entity classes that raise change notifications, keep both ends of their
 * associations in step, and read and write themselves through DPSerializerNode. Part_WebReport is
 * a named report owned by a Part, with child rows for macros, report groups and auto deliveries.
 * Its Save writes its scalar fields and the macros it links to. Its Load renames itself so the
 * name is unique within DataPageDataContext.Current.SelectedPart, attaches itself to that part,
 * and rebuilds its macro links. Part_Macro_ExtraPart is a row joining a Part_Macro to a Part, and
 * its serialization carries only its keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Data.SqlClient;
using System.Linq.Expressions;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
	/// <summary>
	/// Mapped to dbo.Part_WebReport; SID is the identity key, Part_SID points at Part, and the
	/// three child sets join on this SID.
	/// </summary>
	[Table(Name = "dbo.Part_WebReport")]
	public class Part_WebReport : INotifyPropertyChanging, INotifyPropertyChanged, ISerializableObject
	{
		/// <summary>
		/// One shared instance is passed with every PropertyChanging event, so listeners get an
		/// empty property name and cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _SID;

		private int _Part_SID;

		private string _Name;

		private int _ReportType;

		private System.Nullable<System.DateTime> _CreateDatetime;

		private System.Nullable<System.DateTime> _LastModifiedDatetime;

		private EntitySet<Part_WebReport_Macro> _Part_WebReport_Macros;

		private EntitySet<Part_WebReportGroup_WebReport> _Part_WebReportGroup_WebReports;

		private EntitySet<Part_AutoDelivery_WebReport> _Part_AutoDelivery_WebReports;

		private EntityRef<Part> _Part;

		public Part_WebReport()
		{
			// Each set gets attach and detach callbacks, so adding a child to the set points the
			// child back at this report and removing it clears that reference.
			this._Part_WebReport_Macros = new EntitySet<Part_WebReport_Macro>(new Action<Part_WebReport_Macro>(this.attach_Part_WebReport_Macros), new Action<Part_WebReport_Macro>(this.detach_Part_WebReport_Macros));
			this._Part_WebReportGroup_WebReports = new EntitySet<Part_WebReportGroup_WebReport>(new Action<Part_WebReportGroup_WebReport>(this.attach_Part_WebReportGroup_WebReports), new Action<Part_WebReportGroup_WebReport>(this.detach_Part_WebReportGroup_WebReports));
			this._Part_AutoDelivery_WebReports = new EntitySet<Part_AutoDelivery_WebReport>(new Action<Part_AutoDelivery_WebReport>(this.attach_Part_AutoDelivery_WebReports), new Action<Part_AutoDelivery_WebReport>(this.detach_Part_AutoDelivery_WebReports));
			this._Part = default(EntityRef<Part>);
		}

		/// <summary>
		/// The database generates SID, and AutoSync.OnInsert reads the new value back into this
		/// field after an insert.
		/// </summary>
		[Column(Storage = "_SID", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
		public int SID
		{
			get
			{
				return this._SID;
			}
			set
			{
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}

		[Column(Storage = "_Part_SID", DbType = "Int NOT NULL")]
		public int Part_SID
		{
			get
			{
				return this._Part_SID;
			}
			set
			{
				if ((this._Part_SID != value))
				{
					// Once the Part reference is loaded or assigned, writing a different raw key
					// throws ForeignKeyReferenceAlreadyHasValueException; to move the report,
					// assign Part instead.
					if (this._Part.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Part_SID = value;
					this.SendPropertyChanged("Part_SID");
				}
			}
		}

		/// <summary>
		/// Load replaces a null or empty name with "WebReport" before it checks for name clashes.
		/// </summary>
		[Column(Storage = "_Name", DbType = "VarChar(80) NOT NULL", CanBeNull = false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Stored as a raw int; ReportTypeEx reads and writes it as the ReportTypes enum.
		/// </summary>
		[Column(Storage = "_ReportType", DbType = "Int NOT NULL")]
		public int ReportType
		{
			get
			{
				return this._ReportType;
			}
			set
			{
				if ((this._ReportType != value))
				{
					this.SendPropertyChanging();
					this._ReportType = value;
					this.SendPropertyChanged("ReportType");
				}
			}
		}

		[Column(Storage = "_CreateDatetime", DbType = "DateTime")]
		public System.Nullable<System.DateTime> CreateDatetime
		{
			get
			{
				return this._CreateDatetime;
			}
			set
			{
				if ((this._CreateDatetime != value))
				{
					this.SendPropertyChanging();
					this._CreateDatetime = value;
					this.SendPropertyChanged("CreateDatetime");
				}
			}
		}

		[Column(Storage = "_LastModifiedDatetime", DbType = "DateTime")]
		public System.Nullable<System.DateTime> LastModifiedDatetime
		{
			get
			{
				return this._LastModifiedDatetime;
			}
			set
			{
				if ((this._LastModifiedDatetime != value))
				{
					this.SendPropertyChanging();
					this._LastModifiedDatetime = value;
					this.SendPropertyChanged("LastModifiedDatetime");
				}
			}
		}

		[Association(Name = "Part_WebReport_Part_WebReport_Macro", Storage = "_Part_WebReport_Macros", ThisKey = "SID", OtherKey = "WebReport_SID")]
		public EntitySet<Part_WebReport_Macro> Part_WebReport_Macros
		{
			get
			{
				return this._Part_WebReport_Macros;
			}
			set
			{
				// Assign swaps the set's contents in place rather than replacing the EntitySet
				// object, so the attach and detach callbacks stay wired.
				this._Part_WebReport_Macros.Assign(value);
			}
		}

		[Association(Name = "Part_WebReport_Part_WebReportGroup_WebReport", Storage = "_Part_WebReportGroup_WebReports", ThisKey = "SID", OtherKey = "WebReport_SID")]
		public EntitySet<Part_WebReportGroup_WebReport> Part_WebReportGroup_WebReports
		{
			get
			{
				return this._Part_WebReportGroup_WebReports;
			}
			set
			{
				this._Part_WebReportGroup_WebReports.Assign(value);
			}
		}

		[Association(Name = "Part_WebReport_Part_AutoDelivery_WebReport", Storage = "_Part_AutoDelivery_WebReports", ThisKey = "SID", OtherKey = "Part_WebReport_SID")]
		public EntitySet<Part_AutoDelivery_WebReport> Part_AutoDelivery_WebReports
		{
			get
			{
				return this._Part_AutoDelivery_WebReports;
			}
			set
			{
				this._Part_AutoDelivery_WebReports.Assign(value);
			}
		}

		/// <summary>
		/// Setting Part updates the old part's list, the new part's list and the Part_SID key
		/// together.
		/// </summary>
		[Association(Name = "Part_Part_WebReport", Storage = "_Part", ThisKey = "Part_SID", OtherKey = "SID", IsForeignKey = true)]
		public Part Part
		{
			get
			{
				return this._Part.Entity;
			}
			set
			{
				Part previousValue = this._Part.Entity;
				// Runs when the entity differs, or when the reference was never loaded, so even
				// assigning null marks it as assigned.
				if ((((object)previousValue != (object)value)
							|| (this._Part.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if (((object)previousValue != null))
					{
						// The old part is unlinked first, then the new one is linked.
						this._Part.Entity = null;
						previousValue.Part_WebReports.Remove(this);
					}
					this._Part.Entity = value;
					if (((object)value != null))
					{
						value.Part_WebReports.Add(this);
						// The key is written straight to the field because the Part_SID setter
						// would throw now that _Part holds an assigned value.
						this._Part_SID = value.SID;
					}
					else
					{
						// A null part leaves the key at 0.
						this._Part_SID = default(int);
					}
					this.SendPropertyChanged("Part");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before each field write so the LINQ to SQL change tracker can capture the
		/// original values.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Called when a macro link is added to the set; it marks this report as changing and
		/// assigns the child's back reference.
		/// </summary>
		private void attach_Part_WebReport_Macros(Part_WebReport_Macro entity)
		{
			this.SendPropertyChanging();
			entity.Part_WebReport = this;
		}

		private void detach_Part_WebReport_Macros(Part_WebReport_Macro entity)
		{
			this.SendPropertyChanging();
			entity.Part_WebReport = null;
		}

		private void attach_Part_WebReportGroup_WebReports(Part_WebReportGroup_WebReport entity)
		{
			this.SendPropertyChanging();
			entity.Part_WebReport = this;
		}

		private void detach_Part_WebReportGroup_WebReports(Part_WebReportGroup_WebReport entity)
		{
			this.SendPropertyChanging();
			entity.Part_WebReport = null;
		}

		private void attach_Part_AutoDelivery_WebReports(Part_AutoDelivery_WebReport entity)
		{
			this.SendPropertyChanging();
			entity.Part_WebReport = this;
		}

		private void detach_Part_AutoDelivery_WebReports(Part_AutoDelivery_WebReport entity)
		{
			this.SendPropertyChanging();
			entity.Part_WebReport = null;
		}

		#region Extra Block Code
		/// <summary>
		/// string.Format turns a null Name into an empty string.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}", Name);
		}

		public ReportTypes ReportTypeEx
		{
			get
			{				
				// Stored ints outside the enum read as Unknown, but the setter writes any cast
				// value without checking it.
				if (Enum.IsDefined(typeof(ReportTypes), ReportType))
					return (ReportTypes)ReportType;
				return ReportTypes.Unknown;
			}
			set
			{				
				ReportType = (int)value;
			}
		}
		#endregion

		#region ISerializableObject Members

		/// <summary>
		/// Has no Column attribute, so it is not persisted in the table.
		/// </summary>
		public string ObjectID
		{
			get;
			set;
		}

		/// <summary>
		/// Serialize the member to 'serializerNode'
		/// </summary>
		public void Save(DPSerializerNode serializerNode)
		{
			// Fields are written with defaults; Part_Name is written only when a Part is attached,
			// and ReportType is written as the enum name rather than its number.
			serializerNode.SaveData_String("Name", Name, "");
			serializerNode.SaveData_Int("Part_SID", Part_SID, 0);	
			if(this.Part != null)
				serializerNode.SaveData_String("Part_Name", this.Part.Part_Name, "");
			serializerNode.SaveData_String("ReportType", ReportTypeEx.ToString(), "");
			// A null date gives an empty string here.
			serializerNode.SaveData_String("CreateDatetime", CreateDatetime.ToString(), "");
			serializerNode.SaveData_String("LastModifiedDatetime", LastModifiedDatetime.ToString(), "");

			//Macros
			using (DPSerializerNode selectMacrosNode = serializerNode.CreateSubSerializeNode("Macros"))
			{ 
				// Only the linked Part_Macro objects are written under the Macros node, not the
				// link rows; the using block disposes the node afterwards.
				var pParts = from p in this.Part_WebReport_Macros select p.Part_Macro;
			
				foreach (var part in pParts)
				{
					selectMacrosNode.Save(part);
				}
			}
		}

		/// <summary>
		/// Deserialize the member from 'serializerNode'
		/// </summary>
		public void Load(DPSerializerNode serializerNode)
		{
			// A missing or empty saved name falls back to "WebReport".
			this.Name = serializerNode.LoadData_String("Name", "WebReport");
			if (string.IsNullOrEmpty(this.Name))
				this.Name = "WebReport";
			string rptName = this.Name;
			int index = 0;
			// Each clash with a report of the same name in the selected part tries the base Name
			// with the next suffix. For example, if "Sales" and "Sales_0" both exist, the result
			// is "Sales_1". The suffix is always added to Name, so suffixes never stack.
			while (DataPageDataContext.Current.Part_WebReports.Where(p => (p.Name == rptName) && (p.Part == DataPageDataContext.Current.SelectedPart)).Count() > 0)
			{
				rptName = string.Format("{0}_{1}", Name, index);
				index++;
			}
			this.Name = rptName;
			// Attaching to the selected part also sets Part_SID from that part's SID.
			this.Part = DataPageDataContext.Current.SelectedPart;
			string tmpReportType = serializerNode.LoadData_String("ReportType", ReportTypes.Unknown.ToString());
			this.ReportTypeEx = (ReportTypes)DPApplication.ParseEnum(typeof(ReportTypes), tmpReportType, ReportTypes.Unknown, true);
			// Missing dates default to the current time, formatted and then parsed back.
			this.CreateDatetime = DateTime.Parse(serializerNode.LoadData_String("CreateDatetime", DateTime.Now.ToString()));
			this.LastModifiedDatetime = DateTime.Parse(serializerNode.LoadData_String("LastModifiedDatetime", DateTime.Now.ToString()));

			// Only the first subnode named "Macros" is read; if there is none, no links are
			// created.
			DPSerializerNode selectMacrosNode = serializerNode.SubSerializerNodes.Find(p => p.NodeName == "Macros");
			if (selectMacrosNode != null)
			{
				foreach (var node in selectMacrosNode.SubSerializerNodes)
				{
					// Nodes that do not load as a Part_Macro are skipped.
					Part_Macro macro = node.Load() as Part_Macro;
					if (macro != null)
					{
						// A new link row is created for each macro and bound by setting both of
						// its references; no other reference to it is kept here.
						Part_WebReport_Macro wrm = new Part_WebReport_Macro();
						wrm.Part_WebReport = this;
						wrm.Part_Macro = macro;
					}
				}
			}			
		}
		#endregion
	}

	/// <summary>
	/// Mapped to dbo.Part_Macro_ExtraPart: one row links a Part_Macro (Macro_SID) to a Part
	/// (Part_SID).
	/// </summary>
	[Table(Name = "dbo.Part_Macro_ExtraPart")]
	public class Part_Macro_ExtraPart : INotifyPropertyChanging, INotifyPropertyChanged, ISerializableObject
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _SID;

		private int _Macro_SID;

		private int _Part_SID;

		private EntityRef<Part_Macro> _Part_Macro;

		private EntityRef<Part> _Part;
		
		public Part_Macro_ExtraPart()
		{
			this._Part_Macro = default(EntityRef<Part_Macro>);
			this._Part = default(EntityRef<Part>);
		}

		[Column(Storage = "_SID", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
		public int SID
		{
			get
			{
				return this._SID;
			}
			set
			{
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}

		[Column(Storage = "_Macro_SID", DbType = "Int NOT NULL")]
		public int Macro_SID
		{
			get
			{
				return this._Macro_SID;
			}
			set
			{
				if ((this._Macro_SID != value))
				{
					// As with Part_SID, the raw key cannot change once the Part_Macro reference
					// has been loaded or assigned.
					if (this._Part_Macro.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Macro_SID = value;
					this.SendPropertyChanged("Macro_SID");
				}
			}
		}

		[Column(Storage = "_Part_SID", DbType = "Int NOT NULL")]
		public int Part_SID
		{
			get
			{
				return this._Part_SID;
			}
			set
			{
				if ((this._Part_SID != value))
				{
					if (this._Part.HasLoadedOrAssignedValue)
					{
						throw new ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Part_SID = value;
					this.SendPropertyChanged("Part_SID");
				}
			}
		}

		[Association(Name = "Part_Macro_Part_Macro_ExtraPart", Storage = "_Part_Macro", ThisKey = "Macro_SID", OtherKey = "SID", IsForeignKey = true)]
		public Part_Macro Part_Macro
		{
			get
			{
				return this._Part_Macro.Entity;
			}
			set
			{
				Part_Macro previousValue = this._Part_Macro.Entity;
				// Follows the same unlink-then-link order as the Part setter, updating
				// Part_Macro_ExtraParts on both macros.
				if (((previousValue != value)
							|| (this._Part_Macro.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_Macro.Entity = null;
						previousValue.Part_Macro_ExtraParts.Remove(this);
					}
					this._Part_Macro.Entity = value;
					if ((value != null))
					{
						value.Part_Macro_ExtraParts.Add(this);
						// Copied to the field directly, bypassing the setter's foreign key check.
						this._Macro_SID = value.SID;
					}
					else
					{
						this._Macro_SID = default(int);
					}
					this.SendPropertyChanged("Part_Macro");
				}
			}
		}

		[Association(Name = "Part_Part_Macro_ExtraPart", Storage = "_Part", ThisKey = "Part_SID", OtherKey = "SID", IsForeignKey = true)]
		public Part Part
		{
			get
			{
				return this._Part.Entity;
			}
			set
			{
				Part previousValue = this._Part.Entity;
				if ((((object)previousValue != (object)value)
							|| (this._Part.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if (((object)previousValue != null))
					{
						this._Part.Entity = null;
						previousValue.Part_Macro_ExtraParts.Remove(this);
					}
					this._Part.Entity = value;
					if (((object)value != null))
					{
						value.Part_Macro_ExtraParts.Add(this);
						this._Part_SID = value.SID;
					}
					else
					{
						this._Part_SID = default(int);
					}
					this.SendPropertyChanged("Part");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#region ISerializableObject Members

		public string ObjectID
		{
			get;
			set;
		}

		/// <summary>
		/// Serialize the member to 'serializerNode'
		/// </summary>
		public void Save(DPSerializerNode serializerNode)
		{
			// Only Part_SID and SID are written; the macro key is not saved.
			serializerNode.SaveData_Int("Part_SID", Part_SID, 0);	
			serializerNode.SaveData_Int("SID", SID, 0);
		}

		/// <summary>
		/// Deserialize the member from 'serializerNode'
		/// </summary>
		public void Load(DPSerializerNode serializerNode)
		{
			// Part_SID is set first, then resolved to a Part; the Part setter then rewrites
			// Part_SID from that part, or to 0 if the lookup yields null.
			this.Part_SID = serializerNode.LoadData_Int("Part_SID", 0);
			this.Part = DataPageDataContext.Current.GetPart(Part_SID);
			// SID is restored last from the saved value, or 0 if it is missing.
			this.SID = serializerNode.LoadData_Int("SID", 0);
		}
		#endregion
	}
}
