#pragma warning disable 1591

namespace DBHandler
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Point3D")]
	public partial class Point3D : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private System.Nullable<double> _X;
		
		private System.Nullable<double> _Y;
		
		private System.Nullable<double> _Z;
		
		private EntitySet<Part_Feature_Hit> _Part_Feature_Hits;
		
		private EntitySet<Part_Feature_Hit> _Part_Feature_Hits1;
		
		private EntitySet<Part_Dim_Feat_Profile> _Part_Dim_Feat_Profiles;
		
		private EntitySet<Part_Dim_Feat_Profile> _Part_Dim_Feat_Profiles1;
		
		private EntitySet<Part_Feature_Ext> _Part_Feature_Exts;
		
		private EntitySet<Part_Feature_Ext> _Part_Feature_Exts1;
		
		private EntitySet<Part_Feature_Ext> _Part_Feature_Exts2;
		
		private EntitySet<Part_Feature_Ext> _Part_Feature_Exts3;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnSIDChanging(int value);
    partial void OnSIDChanged();
    partial void OnXChanging(System.Nullable<double> value);
    partial void OnXChanged();
    partial void OnYChanging(System.Nullable<double> value);
    partial void OnYChanged();
    partial void OnZChanging(System.Nullable<double> value);
    partial void OnZChanged();
    #endregion
		public Point3D()
		{
			this._Part_Feature_Hits = new EntitySet<Part_Feature_Hit>(new Action<Part_Feature_Hit>(this.attach_Part_Feature_Hits), new Action<Part_Feature_Hit>(this.detach_Part_Feature_Hits));
			this._Part_Feature_Hits1 = new EntitySet<Part_Feature_Hit>(new Action<Part_Feature_Hit>(this.attach_Part_Feature_Hits1), new Action<Part_Feature_Hit>(this.detach_Part_Feature_Hits1));
			this._Part_Dim_Feat_Profiles = new EntitySet<Part_Dim_Feat_Profile>(new Action<Part_Dim_Feat_Profile>(this.attach_Part_Dim_Feat_Profiles), new Action<Part_Dim_Feat_Profile>(this.detach_Part_Dim_Feat_Profiles));
			this._Part_Dim_Feat_Profiles1 = new EntitySet<Part_Dim_Feat_Profile>(new Action<Part_Dim_Feat_Profile>(this.attach_Part_Dim_Feat_Profiles1), new Action<Part_Dim_Feat_Profile>(this.detach_Part_Dim_Feat_Profiles1));
			this._Part_Feature_Exts = new EntitySet<Part_Feature_Ext>(new Action<Part_Feature_Ext>(this.attach_Part_Feature_Exts), new Action<Part_Feature_Ext>(this.detach_Part_Feature_Exts));
			this._Part_Feature_Exts1 = new EntitySet<Part_Feature_Ext>(new Action<Part_Feature_Ext>(this.attach_Part_Feature_Exts1), new Action<Part_Feature_Ext>(this.detach_Part_Feature_Exts1));
			this._Part_Feature_Exts2 = new EntitySet<Part_Feature_Ext>(new Action<Part_Feature_Ext>(this.attach_Part_Feature_Exts2), new Action<Part_Feature_Ext>(this.detach_Part_Feature_Exts2));
			this._Part_Feature_Exts3 = new EntitySet<Part_Feature_Ext>(new Action<Part_Feature_Ext>(this.attach_Part_Feature_Exts3), new Action<Part_Feature_Ext>(this.detach_Part_Feature_Exts3));
			this.OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.OnSIDChanging(value);
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
					this.OnSIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_X", DbType="Float")]
		public System.Nullable<double> X
		{
			get
			{
				return this._X;
			}
			set
			{
				if ((this._X != value))
				{
					this.OnXChanging(value);
					this.SendPropertyChanging();
					this._X = value;
					this.SendPropertyChanged("X");
					this.OnXChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Y", DbType="Float")]
		public System.Nullable<double> Y
		{
			get
			{
				return this._Y;
			}
			set
			{
				if ((this._Y != value))
				{
					this.OnYChanging(value);
					this.SendPropertyChanging();
					this._Y = value;
					this.SendPropertyChanged("Y");
					this.OnYChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Z", DbType="Float")]
		public System.Nullable<double> Z
		{
			get
			{
				return this._Z;
			}
			set
			{
				if ((this._Z != value))
				{
					this.OnZChanging(value);
					this.SendPropertyChanging();
					this._Z = value;
					this.SendPropertyChanged("Z");
					this.OnZChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Hit", Storage="_Part_Feature_Hits", ThisKey="SID", OtherKey="TheoPoint_SID")]
		public EntitySet<Part_Feature_Hit> Part_Feature_Hits
		{
			get
			{
				return this._Part_Feature_Hits;
			}
			set
			{
				this._Part_Feature_Hits.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Hit1", Storage="_Part_Feature_Hits1", ThisKey="SID", OtherKey="MeasPoint_SID")]
		public EntitySet<Part_Feature_Hit> Part_Feature_Hits1
		{
			get
			{
				return this._Part_Feature_Hits1;
			}
			set
			{
				this._Part_Feature_Hits1.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Dim_Feat_Profile", Storage="_Part_Dim_Feat_Profiles", ThisKey="SID", OtherKey="TheoPoint_SID")]
		public EntitySet<Part_Dim_Feat_Profile> Part_Dim_Feat_Profiles
		{
			get
			{
				return this._Part_Dim_Feat_Profiles;
			}
			set
			{
				this._Part_Dim_Feat_Profiles.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Dim_Feat_Profile1", Storage="_Part_Dim_Feat_Profiles1", ThisKey="SID", OtherKey="MeasPoint_SID")]
		public EntitySet<Part_Dim_Feat_Profile> Part_Dim_Feat_Profiles1
		{
			get
			{
				return this._Part_Dim_Feat_Profiles1;
			}
			set
			{
				this._Part_Dim_Feat_Profiles1.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Ext", Storage="_Part_Feature_Exts", ThisKey="SID", OtherKey="Centroid_SID")]
		public EntitySet<Part_Feature_Ext> Part_Feature_Exts
		{
			get
			{
				return this._Part_Feature_Exts;
			}
			set
			{
				this._Part_Feature_Exts.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Ext1", Storage="_Part_Feature_Exts1", ThisKey="SID", OtherKey="EndPoint_SID")]
		public EntitySet<Part_Feature_Ext> Part_Feature_Exts1
		{
			get
			{
				return this._Part_Feature_Exts1;
			}
			set
			{
				this._Part_Feature_Exts1.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Ext2", Storage="_Part_Feature_Exts2", ThisKey="SID", OtherKey="StartPoint_SID")]
		public EntitySet<Part_Feature_Ext> Part_Feature_Exts2
		{
			get
			{
				return this._Part_Feature_Exts2;
			}
			set
			{
				this._Part_Feature_Exts2.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Ext3", Storage="_Part_Feature_Exts3", ThisKey="SID", OtherKey="LeaderlineEndPoint_SID")]
		public EntitySet<Part_Feature_Ext> Part_Feature_Exts3
		{
			get
			{
				return this._Part_Feature_Exts3;
			}
			set
			{
				this._Part_Feature_Exts3.Assign(value);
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
		
		private void attach_Part_Feature_Hits(Part_Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Point3D = this;
		}
		
		private void detach_Part_Feature_Hits(Part_Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Point3D = null;
		}
		
		private void attach_Part_Feature_Hits1(Part_Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Point3D1 = this;
		}
		
		private void detach_Part_Feature_Hits1(Part_Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Point3D1 = null;
		}
		
		private void attach_Part_Dim_Feat_Profiles(Part_Dim_Feat_Profile entity)
		{
			this.SendPropertyChanging();
			entity.Point3D = this;
		}
		
		private void detach_Part_Dim_Feat_Profiles(Part_Dim_Feat_Profile entity)
		{
			this.SendPropertyChanging();
			entity.Point3D = null;
		}
		
		private void attach_Part_Dim_Feat_Profiles1(Part_Dim_Feat_Profile entity)
		{
			this.SendPropertyChanging();
			entity.Point3D1 = this;
		}
		
		private void detach_Part_Dim_Feat_Profiles1(Part_Dim_Feat_Profile entity)
		{
			this.SendPropertyChanging();
			entity.Point3D1 = null;
		}
		
		private void attach_Part_Feature_Exts(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Point3D = this;
		}
		
		private void detach_Part_Feature_Exts(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Point3D = null;
		}
		
		private void attach_Part_Feature_Exts1(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Point3D1 = this;
		}
		
		private void detach_Part_Feature_Exts1(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Point3D1 = null;
		}
		
		private void attach_Part_Feature_Exts2(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Point3D2 = this;
		}
		
		private void detach_Part_Feature_Exts2(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Point3D2 = null;
		}
		
		private void attach_Part_Feature_Exts3(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Point3D3 = this;
		}
		
		private void detach_Part_Feature_Exts3(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Point3D3 = null;
		}
		public System.Windows.Media.Media3D.Point3D Convert()
		{
		    return new System.Windows.Media.Media3D.Point3D(this.X??0, this.Y??0, this.Z??0);
		}
		public bool IsZero()
		{
		    return Net.DalbeTor.SOLLETIX.Datapage.HelperLib.DPApplication.IsZero(this.X) 
		        && Net.DalbeTor.SOLLETIX.Datapage.HelperLib.DPApplication.IsZero(this.Y) 
		        && Net.DalbeTor.SOLLETIX.Datapage.HelperLib.DPApplication.IsZero(this.Z);
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_WebReport_Macro")]
	public partial class Part_WebReport_Macro : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _WebReport_SID;
		
		private int _Macro_SID;
		
		private EntityRef<Part_WebReport> _Part_WebReport;
		
		private EntityRef<Part_Macro> _Part_Macro;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnSIDChanging(int value);
    partial void OnSIDChanged();
    partial void OnWebReport_SIDChanging(int value);
    partial void OnWebReport_SIDChanged();
    partial void OnMacro_SIDChanging(int value);
    partial void OnMacro_SIDChanged();
    #endregion
		public Part_WebReport_Macro()
		{
			this._Part_WebReport = default(EntityRef<Part_WebReport>);
			this._Part_Macro = default(EntityRef<Part_Macro>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.OnSIDChanging(value);
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
					this.OnSIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WebReport_SID", DbType="Int NOT NULL")]
		public int WebReport_SID
		{
			get
			{
				return this._WebReport_SID;
			}
			set
			{
				if ((this._WebReport_SID != value))
				{
					if (this._Part_WebReport.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnWebReport_SIDChanging(value);
					this.SendPropertyChanging();
					this._WebReport_SID = value;
					this.SendPropertyChanged("WebReport_SID");
					this.OnWebReport_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Macro_SID", DbType="Int NOT NULL")]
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
					if (this._Part_Macro.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnMacro_SIDChanging(value);
					this.SendPropertyChanging();
					this._Macro_SID = value;
					this.SendPropertyChanged("Macro_SID");
					this.OnMacro_SIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_WebReport_Part_WebReport_Macro", Storage="_Part_WebReport", ThisKey="WebReport_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_WebReport Part_WebReport
		{
			get
			{
				return this._Part_WebReport.Entity;
			}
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
						previousValue.Part_WebReport_Macros.Remove(this);
					}
					this._Part_WebReport.Entity = value;
					if ((value != null))
					{
						value.Part_WebReport_Macros.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Macro_Part_WebReport_Macro", Storage="_Part_Macro", ThisKey="Macro_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Macro Part_Macro
		{
			get
			{
				return this._Part_Macro.Entity;
			}
			set
			{
				Part_Macro previousValue = this._Part_Macro.Entity;
				if (((previousValue != value) 
							|| (this._Part_Macro.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_Macro.Entity = null;
						previousValue.Part_WebReport_Macros.Remove(this);
					}
					this._Part_Macro.Entity = value;
					if ((value != null))
					{
						value.Part_WebReport_Macros.Add(this);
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
#pragma warning restore 1591
