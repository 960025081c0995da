#pragma warning disable 1591

namespace DBHandler
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_WebReportGroup")]
	public partial class Part_WebReportGroup : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name is sent for every change, so
		/// PropertyChanging listeners aren't told which property is changing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Part_SID;
		
		private EntityRef<Part> _Part;
		
		public Part_WebReportGroup()
		{
			this._Part = default(EntityRef<Part>);
		}
		
		/// <summary>
		/// The database generates SID; AutoSync OnInsert reads the new value back into _SID after
		/// the row is inserted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int SID
		{
			get { return this._SID; }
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Part_SID", DbType="Int NOT NULL")]
		public int Part_SID
		{
			get { return this._Part_SID; }
			set
			{
				if ((this._Part_SID != value))
				{
					// Once Part is loaded or assigned, changing the key throws
					// ForeignKeyReferenceAlreadyHasValueException; set Part instead.
					if (this._Part.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Part_SID = value;
					this.SendPropertyChanged("Part_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Part_WebReportGroup", Storage="_Part", ThisKey="Part_SID", OtherKey="SID", IsForeignKey=true)]
		public Part Part
		{
			get { return this._Part.Entity; }
			set
			{
				Part previousValue = this._Part.Entity;
				// The setter also runs when the reference is still neither loaded nor assigned, so
				// an equal value can still be assigned the first time.
				if (((previousValue != value) 
							|| (this._Part.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared first, and then the old Part loses this row
						// from its Part_WebReportGroups.
						this._Part.Entity = null;
						previousValue.Part_WebReportGroups.Remove(this);
					}
					this._Part.Entity = value;
					if ((value != null))
					{
						value.Part_WebReportGroups.Add(this);
						// The field is written directly because the Part_SID setter would throw
						// here: the reference now counts as assigned.
						this._Part_SID = value.SID;
					}
					else
					{
						// Clearing the Part leaves the key at 0.
						this._Part_SID = default(int);
					}
					// Only Part is reported as changed, although Part_SID changed with it.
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
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_WebReportGroup_WebReport")]
	public partial class Part_WebReportGroup_WebReport : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _WebReportGroup_SID;
		
		private int _WebReport_SID;
		
		private EntityRef<Part_WebReport> _Part_WebReport;
		
		public Part_WebReportGroup_WebReport()
		{
			this._Part_WebReport = default(EntityRef<Part_WebReport>);
		}
		
		/// <summary>
		/// This column and WebReport_SID together form the primary key. The database generates
		/// neither, so the values set here are the ones inserted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WebReportGroup_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int WebReportGroup_SID
		{
			get { return this._WebReportGroup_SID; }
			set
			{
				if ((this._WebReportGroup_SID != value))
				{
					this.SendPropertyChanging();
					this._WebReportGroup_SID = value;
					this.SendPropertyChanged("WebReportGroup_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WebReport_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int WebReport_SID
		{
			get { return this._WebReport_SID; }
			set
			{
				if ((this._WebReport_SID != value))
				{
					// As with Part_SID, this key can't change once Part_WebReport is loaded or
					// assigned.
					if (this._Part_WebReport.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._WebReport_SID = value;
					this.SendPropertyChanged("WebReport_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_WebReport_Part_WebReportGroup_WebReport", Storage="_Part_WebReport", ThisKey="WebReport_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_WebReport Part_WebReport
		{
			get { return this._Part_WebReport.Entity; }
			set
			{
				Part_WebReport previousValue = this._Part_WebReport.Entity;
				if (((previousValue != value) 
							|| (this._Part_WebReport.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_WebReport.Entity = null;
						previousValue.Part_WebReportGroup_WebReports.Remove(this);
					}
					this._Part_WebReport.Entity = value;
					if ((value != null))
					{
						value.Part_WebReportGroup_WebReports.Add(this);
						// The report's SID is copied into the key field directly, bypassing the
						// setter, which would now throw.
						this._WebReport_SID = value.SID;
					}
					else
					{
						this._WebReport_SID = default(int);
					}
					this.SendPropertyChanged("Part_WebReport");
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
	}
}
