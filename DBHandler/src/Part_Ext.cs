// This is a generated file.
namespace DBHandler
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	
	
	/// <summary>
	/// Maps one row of dbo.Part_Ext, a one-to-one extension of a Part keyed by Part_SID, holding an
	/// alias and four optional File references. Setters raise PropertyChanging and PropertyChanged
	/// only on a real change, for DataContext change tracking.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_Ext")]
	public class Part_Ext : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared args object with an empty property name serves every PropertyChanging
		/// event, so handlers are not told which property is changing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Part_SID is both the primary key and the foreign key to Part. It is not set by the
		/// database, so it must come from the linked Part or be assigned before insert.
		/// </summary>
		private int _Part_SID;
		
		private string _Alias;
		
		/// <summary>
		/// The four nullable keys pair with the File references below: ThumbImage_SID with _File,
		/// Solid_SID with _File1, Wireframe_SID with _File2, and GaugeHandFile_SID with _File3.
		/// </summary>
		private System.Nullable<int> _ThumbImage_SID;
		
		private System.Nullable<int> _Solid_SID;
		
		private System.Nullable<int> _Wireframe_SID;
		
		private System.Nullable<int> _GaugeHandFile_SID;
		
		private EntityRef<File> _File;
		
		private EntityRef<File> _File1;
		
		private EntityRef<File> _File2;
		
		private EntityRef<File> _File3;
		
		private EntityRef<Part> _Part;
		
		/// <summary>
		/// Leaves every reference unloaded and unassigned, so the raw key setters work until an
		/// entity is loaded or assigned.
		/// </summary>
		public Part_Ext()
		{
			this._File = default(EntityRef<File>);
			this._File1 = default(EntityRef<File>);
			this._File2 = default(EntityRef<File>);
			this._File3 = default(EntityRef<File>);
			this._Part = default(EntityRef<Part>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Part_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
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
					// Once Part is loaded or assigned, the key can only change by assigning the
					// Part property. A direct write throws.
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
		
		/// <summary>
		/// The column holds at most 80 characters, but the setter does not check the length.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Alias", DbType="VarChar(80)")]
		public string Alias
		{
			get
			{
				return this._Alias;
			}
			set
			{
				// String inequality compares by value, so assigning an equal string raises no
				// events.
				if ((this._Alias != value))
				{
					this.SendPropertyChanging();
					this._Alias = value;
					this.SendPropertyChanged("Alias");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ThumbImage_SID", DbType="Int")]
		public System.Nullable<int> ThumbImage_SID
		{
			get
			{
				return this._ThumbImage_SID;
			}
			set
			{
				if ((this._ThumbImage_SID != value))
				{
					// Each File key setter is guarded by its own reference, so locking one key
					// does not affect the other three.
					if (this._File.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ThumbImage_SID = value;
					this.SendPropertyChanged("ThumbImage_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Solid_SID", DbType="Int")]
		public System.Nullable<int> Solid_SID
		{
			get
			{
				return this._Solid_SID;
			}
			set
			{
				if ((this._Solid_SID != value))
				{
					if (this._File1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Solid_SID = value;
					this.SendPropertyChanged("Solid_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Wireframe_SID", DbType="Int")]
		public System.Nullable<int> Wireframe_SID
		{
			get
			{
				return this._Wireframe_SID;
			}
			set
			{
				if ((this._Wireframe_SID != value))
				{
					if (this._File2.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Wireframe_SID = value;
					this.SendPropertyChanged("Wireframe_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GaugeHandFile_SID", DbType="Int")]
		public System.Nullable<int> GaugeHandFile_SID
		{
			get
			{
				return this._GaugeHandFile_SID;
			}
			set
			{
				if ((this._GaugeHandFile_SID != value))
				{
					if (this._File3.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._GaugeHandFile_SID = value;
					this.SendPropertyChanged("GaugeHandFile_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Part_Ext", Storage="_File", ThisKey="ThumbImage_SID", OtherKey="SID", IsForeignKey=true)]
		public File File
		{
			get
			{
				return this._File.Entity;
			}
			set
			{
				File previousValue = this._File.Entity;
				// The setter also runs on an equal value when the reference was never loaded or
				// assigned, so assigning null still marks it assigned.
				if (((previousValue != value) 
							|| (this._File.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The old File's Part_Exts collection drops this row after the reference
						// is cleared. The new File's collection gains it after the new reference
						// is set.
						this._File.Entity = null;
						previousValue.Part_Exts.Remove(this);
					}
					this._File.Entity = value;
					if ((value != null))
					{
						value.Part_Exts.Add(this);
						this._ThumbImage_SID = value.SID;
					}
					else
					{
						// Assigning null clears ThumbImage_SID to null, leaving no thumbnail file
						// linked.
						this._ThumbImage_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("File");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Part_Ext1", Storage="_File1", ThisKey="Solid_SID", OtherKey="SID", IsForeignKey=true)]
		public File File1
		{
			get
			{
				return this._File1.Entity;
			}
			set
			{
				File previousValue = this._File1.Entity;
				if (((previousValue != value) 
							|| (this._File1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._File1.Entity = null;
						// File1 uses the file's Part_Exts1 collection, File2 uses Part_Exts2 and
						// File3 uses Part_Exts3. One File can therefore fill several roles across
						// rows.
						previousValue.Part_Exts1.Remove(this);
					}
					this._File1.Entity = value;
					if ((value != null))
					{
						value.Part_Exts1.Add(this);
						this._Solid_SID = value.SID;
					}
					else
					{
						this._Solid_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("File1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Part_Ext2", Storage="_File2", ThisKey="Wireframe_SID", OtherKey="SID", IsForeignKey=true)]
		public File File2
		{
			get
			{
				return this._File2.Entity;
			}
			set
			{
				File previousValue = this._File2.Entity;
				if (((previousValue != value) 
							|| (this._File2.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._File2.Entity = null;
						previousValue.Part_Exts2.Remove(this);
					}
					this._File2.Entity = value;
					if ((value != null))
					{
						value.Part_Exts2.Add(this);
						this._Wireframe_SID = value.SID;
					}
					else
					{
						this._Wireframe_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("File2");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="File_Part_Ext3", Storage="_File3", ThisKey="GaugeHandFile_SID", OtherKey="SID", IsForeignKey=true)]
		public File File3
		{
			get
			{
				return this._File3.Entity;
			}
			set
			{
				File previousValue = this._File3.Entity;
				if (((previousValue != value) 
							|| (this._File3.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._File3.Entity = null;
						previousValue.Part_Exts3.Remove(this);
					}
					this._File3.Entity = value;
					if ((value != null))
					{
						value.Part_Exts3.Add(this);
						this._GaugeHandFile_SID = value.SID;
					}
					else
					{
						this._GaugeHandFile_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("File3");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Part_Ext", Storage="_Part", ThisKey="Part_SID", OtherKey="SID", IsForeignKey=true)]
		public Part Part
		{
			get
			{
				return this._Part.Entity;
			}
			set
			{
				Part previousValue = this._Part.Entity;
				// Part is one-to-one, so instead of a collection the Part's own Part_Ext property
				// is pointed at this row or cleared.
				if (((previousValue != value) 
							|| (this._Part.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part.Entity = null;
						// The old Part's Part_Ext is set to null after this side's reference is
						// cleared.
						previousValue.Part_Ext = null;
					}
					this._Part.Entity = value;
					if ((value != null))
					{
						value.Part_Ext = this;
						this._Part_SID = value.SID;
					}
					else
					{
						// Clearing Part sets the primary key Part_SID to 0.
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
			// The handler is checked for null, so raising the event with no subscribers does
			// nothing.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// A fresh args object naming the changed property is created for each change
				// notification.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
